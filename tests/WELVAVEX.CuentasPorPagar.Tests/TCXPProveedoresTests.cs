/*
 * Runs TCXPProveedores against the shared database. Here the caller chooses the ID and passes it
 * in Cols, and Guardar does not take it from a counter. Each test uses its own IDs and company
 * numbers so the tests don't collide. The reading helpers use new connections, and they return
 * null when the table call returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.CuentasPorPagar.Tests
{
    public class TCXPProveedoresTests
    {
        /// <summary>
        /// Sets only some columns: Cuenta_CobrarP and Usuario_Fecha_Actualiza are left unset, so
        /// the read-back checks show what the save writes for them.
        /// </summary>
        private static TCXPProveedores Guardar(Int32 pId, Int32 pEmpresa, String pNombre, String pCedula)
        {
            TCXPProveedores _tabla = new TCXPProveedores(new Acceso_Generico());
            _tabla.Cols.ID = pId;
            _tabla.Cols.Empresa = pEmpresa;
            _tabla.Cols.Nombre = pNombre;
            _tabla.Cols.Cedula = pCedula;
            _tabla.Cols.Cuenta_Cobrar = 7;
            _tabla.Cols.Transferencia = true;
            _tabla.Cols.Tipo_Pago = 2;
            Assert.True(_tabla.Guardar(), _tabla.MsgError);
            return _tabla;
        }

        private static TCXPProveedores ListKey(Int32 pId)
        {
            TCXPProveedores _tabla = new TCXPProveedores(new Acceso_Generico());
            _tabla.Cols.ID = pId;
            return _tabla.ListKey() ? _tabla : null;
        }

        private static List<TRegCXPProveedores> Listar(ParamFilter pFiltro)
        {
            TCXPProveedores _tabla = new TCXPProveedores(new Acceso_Generico());
            return _tabla.Listar(pFiltro) ? _tabla.ColsList : null;
        }

        [Fact]
        public void Guardar_y_ListKey_leen_el_proveedor()
        {
            Guardar(101, 10, "Ferretería Sol", "3-101-1");

            TRegCXPProveedores _leido = ListKey(101).Cols;
            Assert.Equal("Ferretería Sol", _leido.Nombre);
            Assert.Equal(7, _leido.Cuenta_Cobrar);
            // Stays null because it was never set, so the record keeps it as a nullable value.
            Assert.Null(_leido.Cuenta_CobrarP);
            Assert.True(_leido.Transferencia);
            Assert.Equal(2, _leido.Tipo_Pago);
            // The helper never sets this date, yet a year after 2000 is expected, so the save must
            // fill it in.
            Assert.True(_leido.Usuario_Fecha_Actualiza.Year > 2000);
        }

        [Fact]
        public void ListKey_de_un_ID_que_no_existe_devuelve_false_y_lo_registra()
        {
            StringWriter _errores = new StringWriter();
            TextWriter _anterior = Console.Error;
            // Console.Error is shared by the whole process, and the table reports errors through
            // Save_Msg as "Class.Method: message". Sending that output to a StringWriter lets the
            // test read it, and the tests run one at a time for this reason.
            Console.SetError(_errores);
            try
            {
                Assert.Null(ListKey(999999));
            }
            finally
            {
                // Restores the previous writer even when the assertion throws, so later tests
                // still write to the real error output.
                Console.SetError(_anterior);
            }
            Assert.Contains("TCXPProveedores.ListKey: No se encontró el registro", _errores.ToString());
        }

        [Fact]
        public void Guardar_de_un_ID_repetido_devuelve_false_con_el_error()
        {
            Guardar(131, 10, "Uno", "1");
            TCXPProveedores _tabla = new TCXPProveedores(new Acceso_Generico());
            _tabla.Cols.ID = 131;
            // A second save with the same ID must fail, and MsgError must carry the database's
            // "Duplicate" error text.
            Assert.False(_tabla.Guardar());
            Assert.Contains("Duplicate", _tabla.MsgError);
        }

        [Fact]
        public void Modificar_cambia_el_proveedor()
        {
            TCXPProveedores _tabla = Guardar(102, 10, "Antes", "3-102");
            _tabla.Cols.Nombre = "Después";
            // Sets a column to null so the test can check that Modificar writes NULL and does not
            // keep the old 7.
            _tabla.Cols.Cuenta_Cobrar = null;
            Assert.True(_tabla.Modificar(), _tabla.MsgError);

            TRegCXPProveedores _leido = ListKey(102).Cols;
            Assert.Equal("Después", _leido.Nombre);
            Assert.Null(_leido.Cuenta_Cobrar);
        }

        [Fact]
        public void Eliminar_borra_el_proveedor()
        {
            TCXPProveedores _tabla = Guardar(103, 10, "Borrar", "3-103");
            Assert.True(_tabla.Eliminar(), _tabla.MsgError);
            Assert.Null(ListKey(103));
        }

        [Fact]
        public void Listar_filtra_por_Id_Empresa_Nombre_y_Cedula()
        {
            Guardar(111, 11, "Alfa", "1-1");
            Guardar(112, 11, "Beta", "1-2");
            Guardar(113, 12, "Alfa", "1-3");

            TCXPProveedores _tabla = new TCXPProveedores(new Acceso_Generico());
            Assert.True(_tabla.Listar(new ParamFilter { Empresa = 11 }) && _tabla.Listar(new ParamFilter { Empresa = 11 }));
            Assert.Equal(2, _tabla.ColsList.Count);
            Assert.Equal(111, Assert.Single(Listar(new ParamFilter { Empresa = 11, Nombre = "Alfa" })).ID);
            // A Cedula filter with no company still finds the one matching provider, here in
            // company 12.
            Assert.Equal(113, Assert.Single(Listar(new ParamFilter { Cedula = "1-3" })).ID);
            Assert.Equal("Beta", Assert.Single(Listar(new ParamFilter { Id = 112 })).Nombre);

            // Company 12 has Alfa but not Beta, so the filter matches no row: Listar returns false
            // and sets the message shown.
            Assert.False(_tabla.Listar(new ParamFilter { Empresa = 12, Nombre = "Beta" }));
            Assert.Equal("No hay datos por mostrar", _tabla.MsgError);
        }

        [Fact]
        public void Next_Identity_es_la_identidad_mas_alta_de_la_tabla_mas_uno()
        {
            Guardar(121, 10, "Primero", "2-1");
            TCXPProveedores _nuevo = new TCXPProveedores(new Acceso_Generico());
            // An ID far above the others is set in Cols. The second assertion could not pass if
            // the result were simply Cols.ID + 1, because that would be the same value both times.
            _nuevo.Cols.ID = 999999;

            Int64 _siguiente = _nuevo.Next_Identity();
            Assert.True(_siguiente > 1);
            Guardar(122, 10, "Segundo", "2-2");
            // After another provider is saved, the value must be larger than before.
            Assert.True(_nuevo.Next_Identity() > _siguiente);
        }
    }
}
