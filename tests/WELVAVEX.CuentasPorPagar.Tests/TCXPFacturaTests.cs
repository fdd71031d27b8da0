/*
 * Runs TCXPFactura against the shared database, checking how Guardar numbers invoices from the
 * company's FACTURA counter. Base.Empresa inserts the FACTURA and NOTA counters at a chosen value
 * and returns the connection to save with. Each test uses its own company numbers, from 20 to 28,
 * so the counters and rows of one test don't reach another. The reads use new connections, so they
 * see what was committed to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.CuentasPorPagar.Tests
{
    public class TCXPFacturaTests
    {
        /// <summary>
        /// Sample amounts agree with each other: SubTotal 110 - Descuento 10 + ImpVentas 15 = 115,
        /// which is both Monto and Saldo.
        /// </summary>
        private static TCXPFactura Guardar(Acceso_Generico pConexion, Int32 pEmpresa, String pNumero)
        {
            TCXPFactura _tabla = new TCXPFactura(pConexion);
            _tabla.Cols.Empresa = pEmpresa;
            _tabla.Cols.NumFactura = pNumero;
            _tabla.Cols.Proveedor = 5;
            _tabla.Cols.Fecha = new DateTime(2026, 12, 1);
            _tabla.Cols.Monto = 115m;
            _tabla.Cols.Saldo = 115m;
            _tabla.Cols.Concepto = "Compra de materiales";
            _tabla.Cols.SubTotal = 110m;
            _tabla.Cols.Descuento = 10m;
            _tabla.Cols.ImpVentas = 15m;
            _tabla.Cols.Orden = 3;
            Assert.True(_tabla.Guardar(), _tabla.MsgError);
            return _tabla;
        }

        private static TCXPFactura ListKey(Int32 pEmpresa, Int32 pId)
        {
            TCXPFactura _tabla = new TCXPFactura(new Acceso_Generico());
            _tabla.Cols.Empresa = pEmpresa;
            _tabla.Cols.ID = pId;
            return _tabla.ListKey() ? _tabla : null;
        }

        private static List<TRegCXPFactura> Listar(ParamFilter pFiltro)
        {
            TCXPFactura _tabla = new TCXPFactura(new Acceso_Generico());
            return _tabla.Listar(pFiltro) ? _tabla.ColsList : null;
        }

        [Fact]
        public void Guardar_toma_el_ID_del_contador_FACTURA_que_avanza()
        {
            Acceso_Generico _conexion = Base.Empresa(20, 2000);
            // With the counter at 2000, the first invoice gets 2000 and the next gets 2001, so
            // Guardar uses the counter's current value and then advances it.
            Assert.Equal(2000, Guardar(_conexion, 20, "F-20-1").Cols.ID);
            Assert.Equal(2001, Guardar(_conexion, 20, "F-20-2").Cols.ID);
            Assert.Equal(new[] { 2000, 2001 }, Listar(new ParamFilter { Empresa = 20 }).Select(pReg => pReg.ID).OrderBy(pId => pId));
        }

        [Fact]
        public void Guardar_con_el_contador_en_cero_o_sin_contador_empieza_en_uno()
        {
            Acceso_Generico _conexion = Base.Empresa(21, 0);
            // A counter at 0 still gives 1 as the first ID.
            Assert.Equal(1, Guardar(_conexion, 21, "F-21-1").Cols.ID);
            Assert.Equal(2, Guardar(_conexion, 21, "F-21-2").Cols.ID);
            Assert.Equal(new[] { 1, 2 }, Listar(new ParamFilter { Empresa = 21 }).Select(pReg => pReg.ID).OrderBy(pId => pId));

            // Company 26 has no counter row at all, and each save uses a new connection, yet the
            // IDs are still 1 and then 2.
            Assert.Equal(1, Guardar(new Acceso_Generico(), 26, "F-26-1").Cols.ID);
            Assert.Equal(2, Guardar(new Acceso_Generico(), 26, "F-26-2").Cols.ID);
            Assert.Equal(new[] { 1, 2 }, Listar(new ParamFilter { Empresa = 26 }).Select(pReg => pReg.ID).OrderBy(pId => pId));
        }

        [Fact]
        public void Listar_filtra_por_Numero_y_Empresa()
        {
            Acceso_Generico _conexion = Base.Empresa(22, 2200);
            Guardar(_conexion, 22, "F-22-1");
            Guardar(_conexion, 22, "F-22-2");

            TRegCXPFactura _factura = Assert.Single(Listar(new ParamFilter { Numero = "F-22-1", Empresa = 22 }));
            Assert.Equal(2200, _factura.ID);
            Assert.Equal(115m, _factura.Saldo);
            Assert.Equal(110m, _factura.SubTotal);
            Assert.Equal(10m, _factura.Descuento);
            Assert.Equal(15m, _factura.ImpVentas);
            TCXPFactura _tabla = new TCXPFactura(new Acceso_Generico());
            // Listar is called twice on the same object and 2 rows are still expected, so the list
            // is rebuilt and not added to.
            Assert.True(_tabla.Listar(new ParamFilter { Empresa = 22 }) && _tabla.Listar(new ParamFilter { Empresa = 22 }));
            Assert.Equal(2, _tabla.ColsList.Count);
            // The number exists, but only in company 22, so filtering by company 99 finds no row
            // and the helper returns null.
            Assert.Null(Listar(new ParamFilter { Numero = "F-22-1", Empresa = 99 }));
        }

        [Fact]
        public void ListKey_lee_la_factura_por_ID()
        {
            Guardar(Base.Empresa(23, 2300), 23, "F-23-1");

            TRegCXPFactura _factura = ListKey(23, 2300).Cols;
            Assert.Equal("F-23-1", _factura.NumFactura);
            Assert.Equal(23, _factura.Empresa);
            Assert.Equal(3, _factura.Orden);
            Assert.Equal(115m, _factura.Saldo);
            Assert.Null(ListKey(23, 999999));
        }

        [Fact]
        public void Modificar_cambia_la_factura_de_su_empresa()
        {
            Guardar(Base.Empresa(24, 2400), 24, "F-24-1");
            // Both companies' counters start at 2400, so both invoices get ID 2400, and changing
            // one must not touch the other.
            TCXPFactura _tabla = Guardar(Base.Empresa(28, 2400), 28, "F-28-1");
            _tabla.Cols.Saldo = 40m;
            _tabla.Cols.Concepto = "Corregida";
            Assert.True(_tabla.Modificar(), _tabla.MsgError);

            TRegCXPFactura _factura = ListKey(28, 2400).Cols;
            Assert.Equal(40m, _factura.Saldo);
            Assert.Equal("Corregida", _factura.Concepto);
            // Company 24's invoice with the same ID keeps its original Saldo of 115.
            Assert.Equal(115m, ListKey(24, 2400).Cols.Saldo);
        }

        [Fact]
        public void Eliminar_borra_la_factura_de_su_empresa()
        {
            TCXPFactura _tabla = Guardar(Base.Empresa(25, 2500), 25, "F-25-1");
            // A second invoice with the same ID, 2500, in company 27 must survive the delete in
            // company 25.
            Guardar(Base.Empresa(27, 2500), 27, "F-27-1");
            Assert.True(_tabla.Eliminar(), _tabla.MsgError);
            Assert.Null(ListKey(25, 2500));
            Assert.NotNull(ListKey(27, 2500));
        }
    }
}
