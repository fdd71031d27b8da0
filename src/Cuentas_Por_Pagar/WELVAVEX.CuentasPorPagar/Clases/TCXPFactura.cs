/*
 * Reads and writes supplier invoices in cxp_Facturas, keyed by ID and Empresa, through the
 * WELVAVEX.AccesoTablas builders on the inherited transaction's connection. Guardar first draws a
 * new ID from the per-company FACTURA counter in cxp_Contadores through Next_Identity, then
 * inserts the record from Cols with fixed values for several flag columns. ListKey and Listar load
 * rows into the inherited _Data set and map them through Record_Col, which replaces Cols and reads
 * only some of the columns that Guardar writes. Failures and exceptions end as false or -1, with
 * the reason in MsgError and, in most paths, logged through Metodos.Save_Msg.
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
    public class TCXPFactura:TManagerTable
    {
        /// <summary>
        /// Current invoice: the source of values and key for writes and the target of single-row
        /// reads. Next_Identity also writes the newly drawn ID into it.
        /// </summary>
        public TRegCXPFactura Cols { get; set; }
        public List<TRegCXPFactura> ColsList { get; set; }

        public TCXPFactura(Acceso_Generico pConexion) : base(pConexion)
        {
            Cols = new TRegCXPFactura();
            ColsList = new List<TRegCXPFactura>();
            MsgError = "";
        }

        /// <summary>
        /// Rewrites every listed column from Cols on the row matching Cols.ID and Cols.Empresa.
        /// Record_Col does not load Fecha, Monto, Moneda, Serie or Resolucion. A Cols filled only
        /// by ListKey therefore holds new-instance defaults for those fields, and this update
        /// writes those defaults.
        /// </summary>
        public bool Modificar()
        {
            try
            {
                bool Result = true;

                TUpdate Query = new TUpdate(_Transaccion.Conexion);
                Query.Table = "cxp_Facturas";
                Query.SetValue("Empresa", new TValue(Cols.Empresa));
                Query.SetValue("Num_Factura", new TValue(Cols.NumFactura));
                Query.SetValue("Proveedor", new TValue(Cols.Proveedor));
                Query.SetValue("Fecha", new TValue(Cols.Fecha));
                Query.SetValue("Fecha_Vencimiento", new TValue(Cols.Fecha));
                Query.SetValue("Monto", new TValue(Cols.Monto));
                Query.SetValue("Saldo", new TValue(Cols.Saldo));
                Query.SetValue("Moneda", new TValue(Cols.Moneda));
                Query.SetValue("Concepto", new TValue(Cols.Concepto));
                Query.SetValue("Sucursal", new TValue(Cols.Sucursal));
                Query.SetValue("SubTotal", new TValue(Cols.SubTotal));
                Query.SetValue("Descuento", new TValue(Cols.Descuento));
                Query.SetValue("ImpuestoV", new TValue(Cols.ImpVentas));
                Query.SetValue("Orden_id", new TValue(Cols.Orden));
                Query.SetValue("Boleta_id", new TValue(Cols.Boleta));
                Query.SetValue("Prov_Numero_Serie", new TValue(Cols.Serie));
                Query.SetValue("Prov_Numero_Resolucion", new TValue(Cols.Resolucion));
                // Both ID and Empresa are required in the condition, so the same ID under another
                // company is never touched.
                Query.Where(new TField("ID"), TCondition.EQ, new TValue(Cols.ID));
                Query.Where(new TField("Empresa"), TCondition.EQ, new TValue(Cols.Empresa));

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
        /// Deletes by the same ID and Empresa pair that Modificar and ListKey use. Both values come
        /// straight from Cols.
        /// </summary>
        public bool Eliminar()
        {
            try
            {
                bool Result = true;

                TDelete Query = new TDelete(_Transaccion.Conexion);
                Query.Table = "cxp_Facturas";
                Query.Where(new TField("ID"), TCondition.EQ, new TValue(Cols.ID));
                Query.Where(new TField("Empresa"), TCondition.EQ, new TValue(Cols.Empresa));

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
        /// Selects exactly the columns Record_Col reads. Record_Col has no presence checks, so
        /// dropping any of these columns makes the mapping throw and the call return false.
        /// </summary>
        public bool ListKey()
        {
            try
            {
                TQuery MyQuery = new TQuery(_Transaccion.Conexion);
                MyQuery.Selected(new TField("A", "ID"));
                MyQuery.Selected(new TField("A", "Empresa"));
                MyQuery.Selected(new TField("A", "Num_Factura"));
                MyQuery.Selected(new TField("A", "Proveedor"));
                MyQuery.Selected(new TField("A", "Orden_id"));
                MyQuery.Selected(new TField("A", "Boleta_id"));
                MyQuery.Selected(new TField("A", "Sucursal"));
                MyQuery.Selected(new TField("A", "Concepto"));
                MyQuery.Selected(new TField("A", "SubTotal"));
                MyQuery.Selected(new TField("A", "Descuento"));
                MyQuery.Selected(new TField("A", "ImpuestoV"));
                MyQuery.Selected(new TField("A", "Saldo"));

                MyQuery.From(new TFrom("cxp_Facturas", "A", true));
                MyQuery.Where(new TField("A", "ID"), TCondition.EQ, new TValue(Cols.ID));
                MyQuery.Where(new TField("A", "Empresa"), TCondition.EQ, new TValue(Cols.Empresa));

                if (MyQuery.Open())
                {
                    if (MyQuery.RowCount > 0)
                    {
                        _Eof = false;
                        Clear();
                        _Data.Tables.Add(MyQuery.Data);
                        // On a match, Cols is replaced by the mapped row. Fields this select does
                        // not cover keep the defaults of the new instance.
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
        /// Draws a new ID, then inserts the invoice using that ID and Cols.Empresa. Cols.ID is
        /// ignored as input, because Next_Identity overwrites it.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool Result = true;

                TInsert Query = new TInsert(_Transaccion.Conexion);
                Query.Table = "cxp_Facturas";

                // The counter in cxp_Contadores is advanced before the insert runs. A later insert
                // failure does not undo that update within this method.
                long Identity = Next_Identity();
                if (Identity == -1)
                    return false;

                Query.Into("ID", new TValue(Identity));
                Query.Into("Empresa", new TValue(Cols.Empresa));
                Query.Into("Num_Factura", new TValue(Cols.NumFactura));
                Query.Into("Proveedor", new TValue(Cols.Proveedor));
                Query.Into("Fecha", new TValue(Cols.Fecha));
                // Fecha_Vencimiento takes its value from Cols.Fecha, the same field as Fecha.
                Query.Into("Fecha_Vencimiento", new TValue(Cols.Fecha));
                Query.Into("Monto", new TValue(Cols.Monto));
                Query.Into("Saldo", new TValue(Cols.Saldo));
                Query.Into("Moneda", new TValue(Cols.Moneda));
                Query.Into("Concepto", new TValue(Cols.Concepto));
                // These columns get fixed values that do not depend on Cols: the flags and
                // references are 0, and Estado is 1.
                Query.Into("compralocal", new TValue(0));
                Query.Into("Creacionlocal", new TValue(0));
                Query.Into("Consignacion", new TValue(0));
                Query.Into("OrdenCompra", new TValue(0));
                Query.Into("Estado", new TValue(1));
                Query.Into("Sucursal", new TValue(Cols.Sucursal));
                Query.Into("SubTotal", new TValue(Cols.SubTotal));
                Query.Into("Descuento", new TValue(Cols.Descuento));
                Query.Into("ImpuestoV", new TValue(Cols.ImpVentas));
                Query.Into("ImpuestoC", new TValue(0));
                Query.Into("Id_TipoDoc", new TValue(0));
                Query.Into("Factura_Id", new TValue(0));
                Query.Into("Orden_id", new TValue(Cols.Orden));
                Query.Into("Boleta_id", new TValue(Cols.Boleta));
                // fecha_cierre takes a TGetDate expression instead of a value supplied from Cols.
                Query.Into("fecha_cierre", new TGetDate());
                Query.Into("Prov_Numero_Serie", new TValue(Cols.Serie));
                Query.Into("Prov_Numero_Resolucion", new TValue(Cols.Resolucion));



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
        /// The filters are optional: Num_Factura applies when pParam.Numero is non-empty, and
        /// Empresa when pParam.Empresa is above 0. With neither filter, every invoice of every
        /// company is read into ColsList.
        /// </summary>
        public bool Listar(ParamFilter pParam)
        {
            try
            {
                TQuery MyQuery = new TQuery(_Transaccion.Conexion);
                MyQuery.Selected(new TField("A", "ID"));
                MyQuery.Selected(new TField("A", "Empresa"));
                MyQuery.Selected(new TField("A", "Num_Factura"));
                MyQuery.Selected(new TField("A", "Proveedor"));
                MyQuery.Selected(new TField("A", "Orden_id"));
                MyQuery.Selected(new TField("A", "Boleta_id"));
                // Fecha_Actualizacion is selected but Record_Col does not map it, so it reaches no
                // record field.
                MyQuery.Selected(new TField("A", "Fecha_Actualizacion"));
                MyQuery.Selected(new TField("A", "Sucursal"));
                MyQuery.Selected(new TField("A", "Concepto"));
                MyQuery.Selected(new TField("A", "SubTotal"));
                MyQuery.Selected(new TField("A", "Descuento"));
                MyQuery.Selected(new TField("A", "ImpuestoV"));
                MyQuery.Selected(new TField("A", "Saldo"));

                MyQuery.From(new TFrom("cxp_Facturas", "A", true));


                if (!string.IsNullOrEmpty(pParam.Numero))
                {
                    MyQuery.Where(new TField("A", "Num_Factura"), TCondition.EQ, new TValue(pParam.Numero));
                }
                
                if (pParam.Empresa > 0)
                {
                    MyQuery.Where(new TField("A", "Empresa"), TCondition.EQ, new TValue(pParam.Empresa));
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

        #region Metodos Privados

        /// <summary>
        /// Record_Col reassigns Cols for each row, so after the loop Cols holds the last invoice
        /// listed. ColsList is cleared first, so earlier results do not accumulate.
        /// </summary>
        private void Record_Load_List()
        {
            ColsList.Clear();
            foreach (DataRow Row in _Data.Tables[0].Rows)
            {
                TRegCXPFactura Reg = Record_Col(Row);

                ColsList.Add(Reg);
            }
        }

        private void Record_Load()
        {
            Cols = Record_Col(_Data.Tables[0].Rows[0]);
        }

        /// <summary>
        /// Reads values without checking that the column exists, so each column must be present in
        /// the result. "Subtotal" still finds SubTotal because DataRow name lookups ignore case. A
        /// NULL int column makes Field&lt;int&gt; throw, a NULL string column becomes null, and a
        /// NULL amount makes Convert.ToDecimal throw on DBNull.
        /// </summary>
        private TRegCXPFactura Record_Col(DataRow pItem)
        {
            Cols = new TRegCXPFactura();

            Cols.ID = pItem.Field<int>("ID");
            Cols.Empresa = pItem.Field<int>("Empresa");
            Cols.NumFactura = pItem.Field<string>("Num_Factura");
            Cols.Proveedor = pItem.Field<int>("Proveedor");
            Cols.Orden = pItem.Field<int>("Orden_id");
            Cols.Boleta = pItem.Field<int>("Boleta_id");
            Cols.Sucursal = pItem.Field<int>("Sucursal");
            Cols.Concepto = pItem.Field<string>("Concepto");
            Cols.SubTotal = Convert.ToDecimal(pItem["Subtotal"]);
            Cols.Descuento = Convert.ToDecimal(pItem["Descuento"]);
            Cols.ImpVentas = Convert.ToDecimal(pItem["ImpuestoV"]);
            Cols.Saldo = Convert.ToDecimal(pItem["Saldo"]);

            return Cols;
        }

        /// <summary>
        /// Hands out the next invoice ID for Cols.Empresa from the cxp_Contadores row named
        /// FACTURA, which stores the next ID to give. For example, with no counter row: Result
        /// stays 0, the update matches nothing, a row with Valor 2 is inserted, and ID 1 is
        /// returned. The next call reads 2, stores 3 and returns 2. Any failure returns -1.
        /// </summary>
        private long Next_Identity()
        {
            try
            {
                int Result = 0;

                TQuery MyQuery = new TQuery(_Transaccion.Conexion);
                MyQuery.Selected(new TField("A", "Valor"));

                MyQuery.From(new TFrom("cxp_Contadores", "A", true));
                MyQuery.Where(new TField("A", "Empresa"), TCondition.EQ, new TValue(Cols.Empresa));
                MyQuery.Where(new TField("A", "Nombre"), TCondition.EQ, new TValue("FACTURA"));

                if (MyQuery.Open())
                {
                    // No counter row leaves Result at 0, which is later turned into ID 1.
                    if (MyQuery.RowCount > 0)
                        Result = MyQuery.Data.Rows[0].Field<int>("Valor");

                    TUpdate Query = new TUpdate(_Transaccion.Conexion);
                    Query.Table = "cxp_Contadores";
                    // Result is written into the SQL expression as text. The counter grows by 1,
                    // plus 1 more when the value read was 0, so it stays one ahead of the ID
                    // returned. For example, Valor 0 becomes 2 with ID 1, and Valor 7 becomes 8
                    // with ID 7.
                    Query.SetValue("Valor", new TField($"Valor + 1 + case when {Result} = 0 then 1 else 0 end"));
                    Query.Where(new TField("Empresa"), TCondition.EQ, new TValue(Cols.Empresa));
                    Query.Where(new TField("Nombre"), TCondition.EQ, new TValue("FACTURA"));

                    if (!Query.Execute())
                    {
                        Metodos.Save_Msg(this, Query.MSG_Error, "Modificar");
                        this.MsgError = Query.MSG_Error;
                        return -1;
                    }
                    else if(Query.RowAfected == 0)
                    {
                        TInsert Insert = new TInsert(_Transaccion.Conexion);
                        Insert.Table = "cxp_Contadores";

                        Insert.Into("Empresa", new TValue(Cols.Empresa));
                        Insert.Into("Nombre", new TValue("FACTURA"));
                        Insert.Into("Valor", new TValue(2));


                        if (!Insert.Execute())
                        {
                            Metodos.Save_Msg(this, Insert.MSG_Error, "Guardar");
                            this.MsgError = Insert.MSG_Error;
                            return -1;
                        }

                    }

                    // A value of 0 maps to 1 so that no invoice gets ID 0. The ID is stored in
                    // Cols as well as returned.
                    Cols.ID = (Result == 0 ? 1 : Result);

                    return Cols.ID;
                }
                else
                {
                    // A failed read of the counter is logged under the "ListKey" label, and the
                    // counter is left untouched.
                    Metodos.Save_Msg(this, MyQuery.MSG_Error, "ListKey");
                    this.MsgError = MyQuery.MSG_Error;
                    return -1;
                }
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
