/*
 * Reads and writes rows of the CXP_Cierres table. Rows are keyed by Empresa, Fecha and Tipo, and
 * every query uses the WELVAVEX.AccesoTablas builders on the connection of the inherited
 * _Transaccion. The caller fills Cols before calling Guardar, Modificar, Eliminar, ListKey or
 * ObtenerUltimaFechaCierre, while Listar takes its filters from a ParamFilter and fills ColsList.
 * Read results go into the inherited _Data set and are mapped by Record_Col, which also replaces
 * Cols, so any read overwrites the key values the caller had set. Every public method traps
 * exceptions and reports failure by returning false (or -1), with the reason in MsgError.
 */
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static WELVAVEX.AccesoTablas.TMySqlFuntions;

namespace WELVAVEX.CuentasPorPagar
{
    public class TCXPCierres:TManagerTable
    {
        /// <summary>
        /// Current record: the key source for writes and key lookups, and the target of single-row
        /// reads.
        /// </summary>
        public TRegCXPCierres Cols { get; set; }
        /// <summary>
        /// Filled only by Listar; each successful Listar clears it and then refills it.
        /// </summary>
        public List<TRegCXPCierres> ColsList { get; set; }

        public TCXPCierres(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegCXPCierres();
            ColsList = new List<TRegCXPCierres>();
            // MsgError starts empty, so reading it before any call gives no stale text.
            MsgError = "";
        }

        /// <summary>
        /// Updates only Usuario, activo and Fecha_Actualizacion on the row matching the three key
        /// fields in Cols. The key columns themselves cannot be changed this way. Both a failed
        /// execution and an exception are logged under "Modificar" and copied to MsgError.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool Result = true;

                TUpdate Query = new TUpdate(_Transaccion.Conexion);
                Query.Table = "CXP_Cierres";
                Query.SetValue("Usuario", new TValue(Cols.Usuario));
                Query.SetValue("activo", new TValue(Cols.activo));
                Query.SetValue("Fecha_Actualizacion", new TValue(Cols.Fecha_Actualizacion));
                Query.Where(new TField("Empresa"), TCondition.EQ, new TValue(Cols.Empresa));
                Query.Where(new TField("Fecha"), TCondition.EQ, new TValue(Cols.Fecha));
                Query.Where(new TField("Tipo"), TCondition.EQ, new TValue(Cols.Tipo));

                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Modificar");
                    this.MsgError = Query.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes by the same three-part key as Modificar. All three conditions are always added,
        /// so a key field left at its default is matched as that value and is never skipped.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool Result = true;

                TDelete Query = new TDelete(_Transaccion.Conexion);
                Query.Table = "CXP_Cierres";
                Query.Where(new TField("Empresa"), TCondition.EQ, new TValue(Cols.Empresa));
                Query.Where(new TField("Fecha"), TCondition.EQ, new TValue(Cols.Fecha));
                Query.Where(new TField("Tipo"), TCondition.EQ, new TValue(Cols.Tipo));

                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Eliminar");
                    this.MsgError = Query.MSG_Error;
                    Result = false;
                }
                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks up the closing for Cols' key and, when it finds one, replaces Cols with the
        /// database row. Finding nothing returns false after logging a not-found message.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery MyQuery = new TQuery(_Transaccion.Conexion);
                MyQuery.Selected(new TField("A", "Empresa"));
                MyQuery.Selected(new TField("A", "Fecha"));
                MyQuery.Selected(new TField("A", "Tipo"));
                MyQuery.Selected(new TField("A", "Usuario"));
                MyQuery.Selected(new TField("A", "activo"));
                MyQuery.Selected(new TField("A", "Fecha_Actualizacion"));

                MyQuery.From(new TFrom("CXP_Cierres", "A", true));
                MyQuery.Where(new TField("A", "Empresa"), TCondition.EQ, new TValue(Cols.Empresa));
                MyQuery.Where(new TField("A", "Fecha"), TCondition.EQ, new TValue(Cols.Fecha));
                MyQuery.Where(new TField("A", "Tipo"), TCondition.EQ, new TValue(Cols.Tipo));

                if (MyQuery.Open())
                {
                    if (MyQuery.RowCount > 0)
                    {
                        // Record_Load reads _Data.Tables[0], so the new result is added only after
                        // Clear() for that read.
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(MyQuery.Data);
                        Record_Load();

                        return true;
                    }
                    else
                    {
                        Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        this.MsgError = MyQuery.MSG_Error;
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, MyQuery.MSG_Error, "ListKey");
                    this.MsgError = MyQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ListKey");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts all six columns from Cols exactly as set. No existence check is made before the
        /// insert.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool Result = true;

                TInsert Query = new TInsert(_Transaccion.Conexion);
                Query.Table = "CXP_Cierres";

                Query.Into("Empresa", new TValue(Cols.Empresa));
                Query.Into("Fecha", new TValue(Cols.Fecha));
                Query.Into("Tipo", new TValue(Cols.Tipo));
                Query.Into("Usuario", new TValue(Cols.Usuario));
                Query.Into("activo", new TValue(Cols.activo));
                Query.Into("Fecha_Actualizacion", new TValue(Cols.Fecha_Actualizacion));


                if (!Query.Execute())
                {
                    Metodos.Save_Msg(this, Query.MSG_Error, "Guardar");
                    this.MsgError = Query.MSG_Error;
                    Result = false;
                }

                return Result;


            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Each filter is optional: Empresa is applied when above 0, Fecha when it is not
        /// 1900-01-01, and Tipo when it is neither null nor empty. For example, Empresa 3 with the
        /// sentinel date and an empty Tipo yields only the Empresa = 3 condition. With no filter
        /// set, the whole table is read.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery MyQuery = new TQuery(_Transaccion.Conexion);
                MyQuery.Selected(new TField("A", "Empresa"));
                MyQuery.Selected(new TField("A", "Fecha"));
                MyQuery.Selected(new TField("A", "Tipo"));
                MyQuery.Selected(new TField("A", "Usuario"));
                MyQuery.Selected(new TField("A", "activo"));
                MyQuery.Selected(new TField("A", "Fecha_Actualizacion"));
                MyQuery.From(new TFrom("CXP_Cierres", "A", true));


                if (pParam.Empresa > 0)
                {
                    MyQuery.Where(new TField("A", "Empresa"), TCondition.EQ, new TValue(pParam.Empresa));
                }

                // 1900-01-01 is the "no date" value, the same default Record_Col gives a missing
                // Fecha. The date is sent as an eight-digit yyyyMMdd string, not as the DateTime
                // that ListKey passes.
                if (pParam.Fecha != new DateTime(1900, 1, 1))
                {
                    MyQuery.Where(new TField("A", "Fecha"), TCondition.EQ, new TValue($"{pParam.Fecha:yyyyMMdd}"));
                }

                if (pParam.Tipo != null && pParam.Tipo != "")
                {
                    MyQuery.Where(new TField("A", "Tipo"), TCondition.EQ, new TValue(pParam.Tipo));
                }

                if (MyQuery.Open())
                {
                    if (MyQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(MyQuery.Data);
                        Record_Load_List();

                        return true;
                    }
                    else
                    {
                        // An empty result only sets MsgError and is not logged through
                        // Metodos.Save_Msg.
                        this.MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, MyQuery.MSG_Error, "Listar");
                    this.MsgError = MyQuery.MSG_Error;
                    return false;
                }

            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Listar");
                this.MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the latest closing Fecha for Cols.Empresa and Cols.Tipo in Cols.Fecha.
        /// Record_Col resets the other fields, so afterwards Cols.Empresa is 0 and Cols.Tipo is "".
        /// The caller must set them again before any key-based call.
        /// </summary>
        public bool ObtenerUltimaFechaCierre()
        {
            try
            {
                TQuery MyQuery = new TQuery(_Transaccion.Conexion);
                // MAX is aliased "fecha", and DataColumnCollection name lookups ignore case, so
                // Record_Col maps it into Cols.Fecha and gives every other field its default.
                MyQuery.Selected(new TMax(new TField("A", "fecha"), "fecha"));

                MyQuery.From(new TFrom("cxp_Cierres", "A", true));
                MyQuery.Where(new TField("A", "Empresa"), TCondition.EQ, new TValue(Cols.Empresa));
                MyQuery.Where(new TField("A", "Tipo"), TCondition.EQ, new TValue(Cols.Tipo));


                if (MyQuery.Open())
                {
                    // MAX always returns one row, even when nothing matches. A NULL maximum makes
                    // Field<DateTime> throw, so that case ends in the catch with false rather than
                    // in the not-found branch.
                    if (MyQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(MyQuery.Data);
                        Record_Load();

                        return true;
                    }
                    else
                    {
                        Metodos.Save_Msg(this, "No se encontró el registro", "ObtenerUltimaFechaCierre");
                        this.MsgError = MyQuery.MSG_Error;
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, MyQuery.MSG_Error, "ObtenerUltimaFechaCierre");
                    this.MsgError = MyQuery.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "ObtenerUltimaFechaCierre");
                this.MsgError = ex.Message;
                return false;
            }
        }

        #region Metodos Privados

        /// <summary>
        /// Record_Col assigns Cols on every call, so after the loop Cols equals the last row's
        /// record. Each ColsList entry is still a separate instance because Record_Col creates a
        /// new one each time.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList.Clear();
            foreach (DataRow Row in _Data.Tables[0].Rows)
            {
                TRegCXPCierres Reg = Record_Col(Row);

                ColsList.Add(Reg);
            }
        }

        private void Record_Load()
        {
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// A column is read only if the result contains it; otherwise its default is used (0, "",
        /// false or 1900-01-01). This lets partial selects, such as the single MAX column, map
        /// without errors. A present int, bool or DateTime column holding NULL still throws.
        /// </summary>
        private TRegCXPCierres Record_Col(DataRow pItem)
        {
            Cols = new TRegCXPCierres();

            Cols.Empresa = (pItem.Table.Columns.Contains("Empresa") ? pItem.Field<int>("Empresa") : 0);
            Cols.Fecha = (pItem.Table.Columns.Contains("Fecha") ? pItem.Field<DateTime>("Fecha") : new DateTime(1900, 1, 1));
            Cols.Tipo = (pItem.Table.Columns.Contains("Tipo") ? pItem.Field<string>("Tipo") : "");
            Cols.Usuario = (pItem.Table.Columns.Contains("Usuario") ? pItem.Field<string>("Usuario") : "");
            Cols.activo = (pItem.Table.Columns.Contains("activo") ? pItem.Field<bool>("activo") : false);
            Cols.Fecha_Actualizacion = (pItem.Table.Columns.Contains("Fecha_Actualizacion") ? pItem.Field<DateTime>("Fecha_Actualizacion") : new DateTime(1900, 1, 1));
            return Cols;
        }




        /// <summary>
        /// Gets a number from the PL_Consecutivo stored procedure and reads the first column of its
        /// first row as an int. The result table replaces the _Data content under the name
        /// "Consecutivo". It returns -1 on failure, with the reason in MsgError.
        /// </summary>
        public int Next_Identity()
        {
            try
            {

                int Result = -1;
                TStoreProcedure Query = new TStoreProcedure(_Transaccion.Conexion);

                Query.ResultData = true;
                Query.SpName = "PL_Consecutivo";

                if (Query.Execute())
                {
                    Clear();
                    Query.Data.TableName = "Consecutivo";
                    _Data.Tables.Add(Query.Data);
                    // An empty result makes Rows[0] throw, so the catch logs the error and returns
                    // -1. A non-int first column fails the same way.
                    Result = Query.Data.Rows[0].Field<int>(0);
                }
                else
                {
                    this.MsgError = Query.MSG_Error;
                    Result = -1;
                }

                return Result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Next_Identity");
                this.MsgError = ex.Message;
                return -1;
            }
        }

        #endregion
    }
}
