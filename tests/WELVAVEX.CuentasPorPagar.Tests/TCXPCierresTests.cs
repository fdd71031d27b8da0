/*
 * Runs TCXPCierres against the shared database, where a closure's key is Empresa + Fecha + Tipo.
 * Each test uses its own company number, from 30 to 34, so rows left by the other tests don't
 * change its counts. Every helper builds a new TCXPCierres on a new connection, so each read goes
 * back to the database and not to the object that wrote the row. The reading helpers return null
 * when the table call returns false, which lets a test assert "not found" with Assert.Null.
 */
using System;
using System.Collections.Generic;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using Xunit;

namespace WELVAVEX.CuentasPorPagar.Tests
{
    public class TCXPCierresTests
    {
        /// <summary>
        /// Both dates are month ends with no time part, so an equality check on the Fecha read back
        /// is exact.
        /// </summary>
        private static readonly DateTime Octubre = new DateTime(2026, 10, 31);
        private static readonly DateTime Noviembre = new DateTime(2026, 11, 30);

        /// <summary>
        /// Fills every column and asserts success, with MsgError as the failure text. It returns
        /// the object that saved the row, so a test can then call Modificar or Eliminar on the same
        /// key.
        /// </summary>
        private static TCXPCierres Guardar(Int32 pEmpresa, DateTime pFecha, String pTipo)
        {
            TCXPCierres _tabla = new TCXPCierres(new Acceso_Generico());
            _tabla.Cols.Empresa = pEmpresa;
            _tabla.Cols.Fecha = pFecha;
            _tabla.Cols.Tipo = pTipo;
            _tabla.Cols.Usuario = "ana";
            _tabla.Cols.activo = true;
            // Has a time part, 08:30, so the read-back check also shows that the time survives the
            // round trip.
            _tabla.Cols.Fecha_Actualizacion = new DateTime(2026, 12, 1, 8, 30, 0);
            Assert.True(_tabla.Guardar(), _tabla.MsgError);
            return _tabla;
        }

        private static TCXPCierres ListKey(Int32 pEmpresa, DateTime pFecha, String pTipo)
        {
            TCXPCierres _tabla = new TCXPCierres(new Acceso_Generico());
            _tabla.Cols.Empresa = pEmpresa;
            _tabla.Cols.Fecha = pFecha;
            _tabla.Cols.Tipo = pTipo;
            // Cols keep the key that was set, and on success they hold the columns that were read.
            return _tabla.ListKey() ? _tabla : null;
        }

        private static List<TRegCXPCierres> Listar(ParamFilter pFiltro)
        {
            TCXPCierres _tabla = new TCXPCierres(new Acceso_Generico());
            return _tabla.Listar(pFiltro) ? _tabla.ColsList : null;
        }

        [Fact]
        public void Guardar_y_ListKey_leen_el_cierre()
        {
            Guardar(30, Noviembre, "CXP");

            TRegCXPCierres _cierre = ListKey(30, Noviembre, "CXP").Cols;
            Assert.Equal("ana", _cierre.Usuario);
            Assert.True(_cierre.activo);
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 0), _cierre.Fecha_Actualizacion);
            // Same company and date but a different Tipo finds nothing, which shows that Tipo is
            // part of the key.
            Assert.Null(ListKey(30, Noviembre, "BAN"));
        }

        [Fact]
        public void Modificar_cambia_Usuario_activo_y_Fecha_Actualizacion()
        {
            TCXPCierres _tabla = Guardar(31, Noviembre, "CXP");
            _tabla.Cols.Usuario = "luis";
            _tabla.Cols.activo = false;
            _tabla.Cols.Fecha_Actualizacion = new DateTime(2026, 12, 2, 9, 0, 0);
            // Only the non-key columns change, so Modificar must find the row through the Empresa,
            // Fecha and Tipo it still holds in Cols.
            Assert.True(_tabla.Modificar(), _tabla.MsgError);

            TRegCXPCierres _cierre = ListKey(31, Noviembre, "CXP").Cols;
            Assert.Equal("luis", _cierre.Usuario);
            Assert.False(_cierre.activo);
            Assert.Equal(new DateTime(2026, 12, 2, 9, 0, 0), _cierre.Fecha_Actualizacion);
        }

        [Fact]
        public void Eliminar_borra_el_cierre()
        {
            TCXPCierres _tabla = Guardar(32, Noviembre, "CXP");
            Assert.True(_tabla.Eliminar(), _tabla.MsgError);
            Assert.Null(ListKey(32, Noviembre, "CXP"));
        }

        [Fact]
        public void Listar_filtra_por_Empresa_Fecha_y_Tipo()
        {
            Guardar(33, Octubre, "CXP");
            Guardar(33, Noviembre, "CXP");
            Guardar(33, Noviembre, "BAN");

            TCXPCierres _tabla = new TCXPCierres(new Acceso_Generico());
            // Calls Listar twice on one object and still expects 3 rows, so a second call must
            // replace ColsList and not add to it.
            Assert.True(_tabla.Listar(new ParamFilter { Empresa = 33 }) && _tabla.Listar(new ParamFilter { Empresa = 33 }));
            Assert.Equal(3, _tabla.ColsList.Count);
            // The November filter matches both CXP and BAN for company 33: 2 rows.
            Assert.Equal(2, Listar(new ParamFilter { Empresa = 33, Fecha = Noviembre }).Count);
            // Tipo CXP plus the October date leaves exactly one of the three rows.
            Assert.Equal(Octubre, Assert.Single(Listar(new ParamFilter { Empresa = 33, Tipo = "CXP", Fecha = Octubre })).Fecha);
            Assert.Equal("BAN", Assert.Single(Listar(new ParamFilter { Empresa = 33, Tipo = "BAN" })).Tipo);
        }

        [Fact]
        public void ObtenerUltimaFechaCierre_da_la_ultima_fecha_de_la_empresa_y_el_tipo()
        {
            Guardar(34, Octubre, "CXP");
            Guardar(34, Noviembre, "CXP");
            // This BAN closure is later than November but has another Tipo, so the expected last
            // CXP date is still November.
            Guardar(34, new DateTime(2026, 12, 31), "BAN");

            TCXPCierres _tabla = new TCXPCierres(new Acceso_Generico());
            _tabla.Cols.Empresa = 34;
            _tabla.Cols.Tipo = "CXP";
            Assert.True(_tabla.ObtenerUltimaFechaCierre(), _tabla.MsgError);
            Assert.Equal(Noviembre, _tabla.Cols.Fecha);

            TCXPCierres _sinCierre = new TCXPCierres(new Acceso_Generico());
            _sinCierre.Cols.Empresa = 34;
            _sinCierre.Cols.Tipo = "INV";
            // Tipo INV has no closures for company 34: the call must return false and leave a
            // message.
            Assert.False(_sinCierre.ObtenerUltimaFechaCierre());
            Assert.NotEqual("", _sinCierre.MsgError);
        }

        [Fact]
        public void Next_Identity_da_consecutivos_seguidos()
        {
            TCXPCierres _tabla = new TCXPCierres(new Acceso_Generico());
            Int32 _primero = _tabla.Next_Identity();
            Int32 _segundo = _tabla.Next_Identity();
            // Only checks that the value is positive and that two calls give values one apart; the
            // starting number depends on what the database already holds.
            Assert.True(_primero > 0);
            Assert.Equal(_primero + 1, _segundo);
        }
    }
}
