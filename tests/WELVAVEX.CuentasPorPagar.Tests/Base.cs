using System;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using Xunit;

// Las pruebas comparten la base de scripts/mariadb.sh (y la salida de errores): una a la vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELVAVEX.CuentasPorPagar.Tests
{
    internal static class Base
    {
        /// <summary>Configura una empresa: sus contadores FACTURA y NOTA empiezan en pValor.</summary>
        public static Acceso_Generico Empresa(Int32 pEmpresa, Int32 pValor)
        {
            Acceso_Generico _conexion = new Acceso_Generico();
            foreach (String _nombre in new[] { "FACTURA", "NOTA" })
            {
                TInsert _contador = new TInsert(_conexion.Conexion);
                _contador.Table = "cxp_Contadores";
                _contador.Into("Empresa", new TValue(pEmpresa));
                _contador.Into("Nombre", new TValue(_nombre));
                _contador.Into("Valor", new TValue(pValor));
                Assert.True(_contador.Execute(), _contador.MSG_Error);
            }
            // The connection is returned so callers save their invoices and notes on the same
            // connection that inserted these counter rows.
            return _conexion;
        }
    }
}
