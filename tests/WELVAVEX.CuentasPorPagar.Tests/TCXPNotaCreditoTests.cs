/*
 * Checks that saving a TCXPNotaCredito applies a credit note to the invoice named by
 * FacturaNumero, and that a debit note is only stored. Each test first saves an invoice "F-" +
 * company with Monto and Saldo 500. It then saves a note whose FacturaNumero points to that
 * invoice, and reads the results back on new connections.
 */
using System;
using System.Data;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.CuentasPorPagar.Tests
{
    public class TCXPNotaCreditoTests
    {
        private static readonly DateTime Fecha = new DateTime(2026, 12, 5);

        private static TCXPFactura Factura(Acceso_Generico pConexion, Int32 pEmpresa)
        {
            TCXPFactura _factura = new TCXPFactura(pConexion);
            _factura.Cols.Empresa = pEmpresa;
            _factura.Cols.NumFactura = "F-" + pEmpresa;
            _factura.Cols.Proveedor = 7;
            _factura.Cols.Fecha = Fecha;
            _factura.Cols.Monto = 500m;
            _factura.Cols.Saldo = 500m;
            Assert.True(_factura.Guardar(), _factura.MsgError);
            return _factura;
        }

        /// <summary>
        /// Debito chooses the kind of note: false is a credit note and true is a debit note. Monto
        /// and Saldo both start as the full amount.
        /// </summary>
        private static TCXPNotaCredito Guardar(Acceso_Generico pConexion, Int32 pEmpresa, Boolean pDebito, Decimal pMonto)
        {
            TCXPNotaCredito _nota = new TCXPNotaCredito(pConexion);
            _nota.Cols.Empresa = pEmpresa;
            _nota.Cols.Debito = pDebito;
            _nota.Cols.NumNota = "N-" + pEmpresa;
            _nota.Cols.Proveedor = 7;
            _nota.Cols.Fecha = Fecha;
            _nota.Cols.FechaVencimiento = Fecha;
            _nota.Cols.Monto = pMonto;
            _nota.Cols.Saldo = pMonto;
            _nota.Cols.FacturaNumero = "F-" + pEmpresa;
            Assert.True(_nota.Guardar(), _nota.MsgError);
            return _nota;
        }

        private static Decimal SaldoFactura(Int32 pEmpresa, Int32 pId)
        {
            TCXPFactura _factura = new TCXPFactura(new Acceso_Generico());
            _factura.Cols.Empresa = pEmpresa;
            _factura.Cols.ID = pId;
            Assert.True(_factura.ListKey(), _factura.MsgError);
            return _factura.Cols.Saldo;
        }

        /// <summary>
        /// Builds a TQuery that reads one column of pTabla for a single company. The company goes
        /// in as a parameter through TValue, and Open must succeed before Data is returned.
        /// </summary>
        private static DataTable Leer(String pTabla, String pColumna, Int32 pEmpresa)
        {
            TQuery _consulta = new TQuery(new Acceso_Generico().Conexion);
            _consulta.Selected(new TField("A", pColumna));
            _consulta.From(new TFrom(pTabla, "A", true));
            _consulta.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pEmpresa));
            Assert.True(_consulta.Open(), _consulta.MSG_Error);
            return _consulta.Data;
        }

        [Fact]
        public void Guardar_una_nota_de_credito_la_aplica_a_su_factura()
        {
            Acceso_Generico _conexion = Base.Empresa(40, 4000);
            TCXPFactura _factura = Factura(_conexion, 40);

            // The note takes its ID from the NOTA counter, which also starts at 4000. That counter
            // is separate from FACTURA, which already gave 4000 to the invoice.
            Assert.Equal(4000, Guardar(_conexion, 40, false, 120m).Cols.ID);

            // The credit note reduces the invoice Saldo: 500 - 120 = 380. The note's own Saldo
            // drops to 0, and an application row records the invoice number.
            Assert.Equal(380m, SaldoFactura(40, _factura.Cols.ID));
            Assert.Equal(0m, Leer("cxp_Notas", "Saldo", 40).Rows[0].Field<Decimal>("Saldo"));
            Assert.Equal("F-40", Leer("Cxp_Deta_Doc_Aplicar", "NumeroDoc", 40).Rows[0].Field<String>("NumeroDoc"));
        }

        [Fact]
        public void Guardar_una_nota_de_debito_la_guarda_sin_aplicarla()
        {
            Acceso_Generico _conexion = Base.Empresa(41, 4100);
            TCXPFactura _factura = Factura(_conexion, 41);

            Assert.Equal(4100, Guardar(_conexion, 41, true, 80m).Cols.ID);

            // A debit note leaves the invoice at 500 and its own Saldo at 80, and it writes no
            // application row.
            Assert.Equal(500m, SaldoFactura(41, _factura.Cols.ID));
            DataRow _nota = Leer("cxp_Notas", "Saldo", 41).Rows[0];
            Assert.Equal(80m, _nota.Field<Decimal>("Saldo"));
            Assert.Equal(0, Leer("Cxp_Deta_Doc_Aplicar", "NumeroDoc", 41).Rows.Count);

            // Company 42 has no counter and no invoice, yet the debit notes are still numbered 1
            // and then 2.
            Assert.Equal(1, Guardar(new Acceso_Generico(), 42, true, 80m).Cols.ID);
            Assert.Equal(2, Guardar(new Acceso_Generico(), 42, true, 80m).Cols.ID);
        }
    }
}
