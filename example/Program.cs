/*
 * Runs one accounts-payable pass for company 1: it seeds the FACTURA and NOTA counters, saves and
 * lists two suppliers, saves an invoice and reads back its ID, saves a credit note against that
 * invoice and re-reads the invoice, then saves a month-end close and reads the latest close date.
 * Every table class works through the single Acceso_Generico connection and keeps its own last
 * error, MsgError, or MSG_Error for the raw insert. The first failing step prints that error and
 * Main returns 1; reaching the end returns 0.
 */
using System;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using WELVAVEX.CuentasPorPagar;

namespace WELVAVEX.Ejemplo
{
    /// <summary>Cuentas por pagar de la empresa 1: proveedores, una factura, una nota de crédito y un cierre.</summary>
    public static class Program
    {
        /// <summary>
        /// Stamped on every row written and every filter, so everything here belongs to company 1.
        /// </summary>
        private const Int32 Empresa = 1;

        public static Int32 Main()
        {
            // La conexión de la variable CXP_CONEXION, o la del MariaDB de scripts/mariadb.sh.
            Acceso_Generico _conexion = new Acceso_Generico();

            foreach (String _nombre in new[] { "FACTURA", "NOTA" })
            {
                // A new TInsert per counter, because a TInsert only accumulates columns and
                // parameters; reusing one would send both rows' values in one statement.
                TInsert _contador = new TInsert(_conexion.Conexion);
                _contador.Table = "cxp_Contadores";
                _contador.Into("Empresa", new TValue(Empresa));
                _contador.Into("Nombre", new TValue(_nombre));
                _contador.Into("Valor", new TValue(1));
                if (!_contador.Execute())
                {
                    return Fallo(_contador.MSG_Error);
                }
            }

            TCXPProveedores _proveedores = new TCXPProveedores(_conexion);
            foreach ((Int32 pId, String pNombre) in new[] { (1, "Ferretería El Sol"), (2, "Papelería La Luna") })
            {
                // Cols is replaced each turn, so each Guardar sends only the current supplier; IDs
                // are given explicitly and codes become P1 and P2.
                _proveedores.Cols = new TRegCXPProveedores { ID = pId, Empresa = Empresa, Codigo = "P" + pId, Nombre = pNombre, Dias_Credito = 30 };
                if (!_proveedores.Guardar())
                {
                    return Fallo(_proveedores.MsgError);
                }
            }
            // Filters by company only, so ColsList holds every company-1 supplier in the database,
            // not just the two just saved.
            if (!_proveedores.Listar(new ParamFilter { Empresa = Empresa }))
            {
                return Fallo(_proveedores.MsgError);
            }
            foreach (TRegCXPProveedores _proveedor in _proveedores.ColsList)
            {
                Console.WriteLine($"Proveedor {_proveedor.ID}: {_proveedor.Nombre}, {_proveedor.Dias_Credito} días de crédito");
            }

            TCXPFactura _factura = new TCXPFactura(_conexion);
            // Monto is SubTotal plus ImpVentas, 1000 + 130 = 1130, and Saldo starts equal to it;
            // no ID is set before saving.
            _factura.Cols = new TRegCXPFactura { Empresa = Empresa, NumFactura = "F-1001", Proveedor = 1, Fecha = DateTime.Today, Monto = 1130m, Saldo = 1130m, SubTotal = 1000m, ImpVentas = 130m, Concepto = "Herramientas" };
            // The short-circuit runs Listar only after a successful Guardar, and either failure
            // reports through the same MsgError.
            if (!_factura.Guardar() || !_factura.Listar(new ParamFilter { Empresa = Empresa, Numero = "F-1001" }))
            {
                return Fallo(_factura.MsgError);
            }
            // The ID comes from the first row matching company and number F-1001.
            Int32 _idFactura = _factura.ColsList[0].ID;
            Console.WriteLine($"Factura {_factura.ColsList[0].NumFactura} (ID {_idFactura}): saldo {_factura.ColsList[0].Saldo}");

            TCXPNotaCredito _nota = new TCXPNotaCredito(_conexion);
            // The note is tied to the invoice by its number text, not its ID, and its 130 matches
            // the invoice tax.
            _nota.Cols = new TRegCXPNota { Empresa = Empresa, NumNota = "NC-1", Proveedor = 1, Fecha = DateTime.Today, FechaVencimiento = DateTime.Today, Monto = 130m, Saldo = 130m, FacturaNumero = "F-1001" };
            if (!_nota.Guardar())
            {
                return Fallo(_nota.MsgError);
            }
            // Cols.ID is set before ListKey, and the balance printed next is read from Cols after
            // that call.
            _factura.Cols.ID = _idFactura;
            if (!_factura.ListKey())
            {
                return Fallo(_factura.MsgError);
            }
            Console.WriteLine($"Nota de crédito {_nota.Cols.NumNota} por {_nota.Cols.Monto}: saldo de la factura {_factura.Cols.Saldo}");

            TCXPCierres _cierre = new TCXPCierres(_conexion);
            // The first day of the current month minus one day: any day in March gives the last
            // day of February.
            _cierre.Cols = new TRegCXPCierres { Empresa = Empresa, Fecha = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1), Tipo = "CXP", Usuario = "ejemplo", activo = true, Fecha_Actualizacion = DateTime.Now };
            // The date printed next is read from Cols after ObtenerUltimaFechaCierre, not from the
            // value just saved.
            if (!_cierre.Guardar() || !_cierre.ObtenerUltimaFechaCierre())
            {
                return Fallo(_cierre.MsgError);
            }
            Console.WriteLine($"Último cierre CXP: {_cierre.Cols.Fecha:yyyy-MM-dd}");
            return 0;
        }

        /// <summary>
        /// Prints the message and yields exit code 1, which Main returns at once.
        /// </summary>
        private static Int32 Fallo(String pMensaje)
        {
            Console.WriteLine("Error: " + pMensaje);
            return 1;
        }
    }
}
