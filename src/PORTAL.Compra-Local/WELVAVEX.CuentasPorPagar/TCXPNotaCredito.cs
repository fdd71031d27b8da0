/*
 * Saves a supplier note (debit or credit) into cxp_Notas on the inherited _Transaccion connection,
 * taking its ID from a per-company counter row in cxp_Contadores. Guardar first reserves the ID
 * through Next_Identity and then inserts the note with several fixed values. For a credit note it
 * then adds a row to Cxp_Deta_Doc_Aplicar and runs the CXP_AplicarADocumentos stored procedure.
 * Every step reads the shared Cols record. Failures are logged through Metodos.Save_Msg and
 * returned as false or -1 instead of being thrown.
 */
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace WELVAVEX.CuentasPorPagar
{
    public class TCXPNotaCredito: TManagerTable
    {
        /// <summary>
        /// The single note record that Guardar and its helpers read from; Next_Identity also writes
        /// the reserved ID back into Cols.ID.
        /// </summary>
        public TRegCXPNota Cols { get; set; }
        public List<TRegCXPNota> ColsList { get; set; }

        /// <summary>
        /// Starts with an empty record and list and a cleared MsgError, so callers must fill Cols
        /// before calling Guardar.
        /// </summary>
        public TCXPNotaCredito(Acceso_Generico pConexion): base(pConexion)
        {
            Cols = new TRegCXPNota();
            ColsList = new List<TRegCXPNota>();
            MsgError = "";
        }

        /// <summary>
        /// Returns true as soon as a debit note is inserted. A credit note returns true only if the
        /// insert, the queue row and the stored procedure all succeed; any exception is caught,
        /// logged and turned into false.
        /// </summary>
        public bool Guardar()
        {
            try
            {
                bool result = true;
                TInsert oIns = new TInsert(_Transaccion.Conexion);
                oIns.Table = "cxp_Notas";

                // The ID is reserved before the insert is attempted; -1 means Next_Identity failed
                // and has already logged the error and set MsgError.
                long id = Next_Identity();
                if (id == -1)
                    return false;

                oIns.Into("ID", new TValue(id));
                oIns.Into("Empresa"    , new TValue(Cols.Empresa));
                oIns.Into("Debito"     , new TValue(Cols.Debito));
                oIns.Into("Num_Nota"   , new TValue(Cols.NumNota));
                oIns.Into("Proveedor"  , new TValue(Cols.Proveedor));
                oIns.Into("Fecha"      , new TValue(Cols.Fecha));
                oIns.Into("Fecha_Vencimiento", new TValue(Cols.FechaVencimiento));
                oIns.Into("Monto"      , new TValue(Cols.Monto));
                oIns.Into("Saldo"      , new TValue(Cols.Saldo));
                oIns.Into("Moneda"     , new TValue(Cols.Moneda));
                // Concepto, Estado, creacionlocal, Id_TipoDoc, impuestoC and Devolucion are fixed
                // here and are not taken from Cols.
                oIns.Into("Concepto"   , new TValue("Nota creada mediante API"));
                oIns.Into("Estado"     , new TValue(2));
                oIns.Into("creacionlocal", new TValue(0));
                oIns.Into("Id_TipoDoc", new TValue(0));               
                oIns.Into("Sucursal", new TValue(Cols.Sucursal));
                oIns.Into("Factura_Numero", new TValue(Cols.FacturaNumero));
                oIns.Into("Subtotal", new TValue(Cols.SubTotal));
                oIns.Into("Descuento", new TValue(Cols.Descuento));
                oIns.Into("impuestov", new TValue(Cols.ImpVentas));
                oIns.Into("impuestoC", new TValue(0));
                oIns.Into("Devolucion", new TValue(0));
                // fecha_cierre receives a TGetDate expression instead of a value from Cols.
                oIns.Into("fecha_cierre", new TGetDate());
                oIns.Into("Prov_Numero_Serie", new TValue(Cols.Serie));
                oIns.Into("Prov_Numero_Resolucion", new TValue(Cols.Resolucion));

                if (oIns.Execute())
                {
                    // Only credit notes (Debito false) go through the queue and apply steps; a
                    // debit note ends after its own insert.
                    if (!Cols.Debito)
                    {
                        if (InsertColaAplicar())
                        {
                            if (!AplicarDocumento())
                            {
                                Metodos.Save_Msg(this, oIns.MSG_Error, "Guardar->AplicarDocumento");
                                result = false;
                            }
                            else
                                return true;                              
                        }   
                        else
                        {
                            Metodos.Save_Msg(this, oIns.MSG_Error, "Guardar->InsertColaAplicar");                            
                            result = false;
                        }                        
                    }
                    else
                        return true;
                }
                else
                {
                    Metodos.Save_Msg(this, oIns.MSG_Error, "Guardar");
                    MsgError = oIns.MSG_Error;
                    result = false;
                }

                return result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Adds one row to Cxp_Deta_Doc_Aplicar linking the note to the invoice in
        /// Cols.FacturaNumero, with the full Monto as the abono. It runs before AplicarDocumento in
        /// Guardar.
        /// </summary>
        private bool InsertColaAplicar()
        {
            try
            {
                bool result = true;
                TInsert oIns = new TInsert(_Transaccion.Conexion);
                oIns.Table = "Cxp_Deta_Doc_Aplicar";
                oIns.Into("Empresa", new TValue(Cols.Empresa));
                // Maps Debito true to 3 and false to 4, the same mapping AplicarDocumento uses;
                // since Guardar only calls this for credit notes, the value written here is 4.
                oIns.Into("TipoNota", new TValue((Cols.Debito)?3:4));
                oIns.Into("NumNota", new TValue(Cols.NumNota));
                oIns.Into("TipoDoc", new TValue(1));
                oIns.Into("NumeroDoc", new TValue(Cols.FacturaNumero));
                oIns.Into("Fecha", new TValue(Cols.Fecha));
                oIns.Into("Abono", new TValue(Cols.Monto));
                oIns.Into("MonedaDoc", new TValue(Cols.Moneda));

                if (oIns.Execute())
                {
                    return true;
                }
                else
                {
                    Metodos.Save_Msg(this, oIns.MSG_Error, "Guardar");
                    MsgError = oIns.MSG_Error;
                    result = false;
                }

                return result;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the company's "NOTA" counter, advances it and returns the value read as the new
        /// ID, or 1 when no row exists or the row holds 0. Example: Valor 5 gives ID 5 and leaves
        /// the counter at 6. Any failure returns -1.
        /// </summary>
        private long Next_Identity()
        {
            try
            {
                int id = 0;
                TQuery oQry = new TQuery(_Transaccion.Conexion);
                oQry.Selected(new TField("A", "Valor"));
                oQry.From(new TFrom("cxp_Contadores", "A", true));
                oQry.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                oQry.Where(new TField("A", "Nombre"), OperadoresFiltros.Igual, new TValue("NOTA"));

                if (oQry.Open())
                {
                    // With no counter row, id stays 0, which the later steps treat as "first note
                    // for this company".
                    if (oQry.RowCount > 0)
                        id = oQry.Data.Rows[0].Field<int>("Valor");

                    //Modificar el valor del contador
                    TUpdate oUpd = new TUpdate(_Transaccion.Conexion);
                    oUpd.Table = "cxp_Contadores";
                    // The id just read is formatted into the SQL expression. When it was 0, the
                    // case adds an extra 1, so Valor 0 becomes 2, because ID 1 is being handed out
                    // now.
                    oUpd.SetValue("Valor", new TField(string.Format("Valor + 1 + case when {0} = 0 then 1 else 0 end", id)));
                    oUpd.Where(new TField("Empresa"), OperadoresFiltros.Igual, new TValue(Cols.Empresa));
                    oUpd.Where(new TField("Nombre"), OperadoresFiltros.Igual, new TValue("NOTA"));

                    if (!oUpd.Execute())
                    {
                        Metodos.Save_Msg(this, oUpd.MSG_Error, "Modificar");
                        MsgError = oUpd.MSG_Error;
                        return -1;
                    }

                    // Zero affected rows means the company had no "NOTA" counter row; one is
                    // created at 2, so the next call reads 2 and this call keeps ID 1.
                    if (oUpd.RowAfected == 0)
                    {
                        TInsert oIns = new TInsert(_Transaccion.Conexion);
                        oIns.Table = "cxp_Contadores";
                        oIns.Into("Empresa", new TValue(Cols.Empresa));
                        oIns.Into("Nombre", new TValue("NOTA"));
                        oIns.Into("Valor", new TValue(2));

                        if (!oIns.Execute())
                        {
                            Metodos.Save_Msg(this, oIns.MSG_Error, "Guardar");
                            MsgError = oIns.MSG_Error;
                            return -1;
                        }
                    }

                    // Stores the ID in Cols as a side effect so Guardar's insert and later steps
                    // use the same value.
                    Cols.ID = (id == 0) ? 1 : id;
                    return Cols.ID;
                }
                else
                {
                    Metodos.Save_Msg(this, oQry.MSG_Error, "ListKey");
                    MsgError = oQry.MSG_Error;
                    return -1;
                }

            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Next_Identity");
                MsgError = ex.Message;
                return -1;
            }
        }
        /// <summary>
        /// Runs CXP_AplicarADocumentos with company, note type (3 debit, 4 credit), note number,
        /// date and supplier, passing Saldo as an output parameter. In Guardar it runs after
        /// InsertColaAplicar has added the queue row.
        /// </summary>
        private bool AplicarDocumento()
        {
            try
            {
                TStoreProcedure oSP = new TStoreProcedure(_Transaccion.Conexion);
                oSP.SpName = "CXP_AplicarADocumentos";
                oSP.Param(new TValue(Cols.Empresa));
                oSP.Param(new TValue((Cols.Debito) ? 3 : 4));
                oSP.Param(new TValue(Cols.NumNota));
                oSP.Param(new TValue(Cols.Fecha));
                oSP.Param(new TValue(Cols.Proveedor));
                oSP.Param(new TValue(Cols.Saldo), TTipoParamSP.Output);

                if (oSP.Execute())
                {
                    return true;
                }
                else
                {
                    Metodos.Save_Msg(this, oSP.MSG_Error, "AplicarDocumento");
                    MsgError = oSP.MSG_Error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under the "Guardar" label, the same one its caller uses.
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                MsgError = ex.Message;
                return false;
            }
        }
    }
}
