/*
 * Reads and writes rows of the CXP_Proveedores table through the data-access query builders, and
 * maps each row to a TRegCXPProveedores record. Guardar, Modificar and Eliminar take their values
 * from Cols, and update and delete use Cols.ID as the key. ListKey loads one row by Cols.ID back
 * into Cols, and Listar loads every row matching a ParamFilter into ColsList. Both readers put
 * their result table into the base class's _Data DataSet and convert its first table through
 * Record_Col. Failure is reported by returning false (or -1 from Next_Identity), with the reason
 * left in MsgError, and every public data method except Next_Identity also catches exceptions.
 */
using System;
using System.Collections.Generic;
using WELVAVEX.AccesoDatos;
using WELVAVEX.AccesoTablas;
using WELVAVEX.Mensajes;
using System.Data;

namespace WELVAVEX.CuentasPorPagar
{
    public class TCXPProveedores : TManagerTable
    {
        /// <summary>
        /// Working record shared by every operation: the writers read all their columns from it,
        /// Eliminar and ListKey read only its ID, and ListKey, Listar and Record_Col replace it
        /// with a fresh instance.
        /// </summary>
        public TRegCXPProveedores Cols { get; set; }
        /// <summary>
        /// Filled only by Listar through Record_Load_List, which clears it first, so a Listar that
        /// finds no rows or fails to open leaves the previous list in place.
        /// </summary>
        public List<TRegCXPProveedores> ColsList { get; set; }
        /// <summary>
        /// The connection is handed to the base class, and the methods below build their statements
        /// on _Transaccion.Conexion rather than keeping pConexion.
        /// </summary>
        public TCXPProveedores(Acceso_Generico pConexion) : base(pConexion)
        {
            this.Cols = new TRegCXPProveedores();
            this.ColsList = new List<TRegCXPProveedores>();
            // MsgError starts empty and is only written by failure paths; no success path resets
            // it, so a caller should test the Boolean result first and read MsgError only after a
            // false.
            this.MsgError = "";
        }

        /// <summary>
        /// Updates the row whose ID equals Cols.ID with every other column taken from Cols. ID
        /// itself is not in the SET list, so the key cannot be changed through this method. Any
        /// exception is caught and turned into false with its message in MsgError.
        /// </summary>
        public Boolean Modificar()
        {
            try
            {
                Boolean _execute = true;
                TUpdate _Tabla = new TUpdate(this._Transaccion.Conexion);
                _Tabla.Table = "CXP_Proveedores";
                _Tabla.SetValue("Empresa", new TValue(this.Cols.Empresa));
                _Tabla.SetValue("Codigo", new TValue(this.Cols.Codigo));
                _Tabla.SetValue("Nombre", new TValue(this.Cols.Nombre));
                _Tabla.SetValue("Cedula", new TValue(this.Cols.Cedula));
                _Tabla.SetValue("Contacto", new TValue(this.Cols.Contacto));
                _Tabla.SetValue("Telefono", new TValue(this.Cols.Telefono));
                _Tabla.SetValue("Fax", new TValue(this.Cols.Fax));
                _Tabla.SetValue("Apartado", new TValue(this.Cols.Apartado));
                _Tabla.SetValue("EMail", new TValue(this.Cols.EMail));
                _Tabla.SetValue("Direccion", new TValue(this.Cols.Direccion));
                _Tabla.SetValue("Dias_Credito", new TValue(this.Cols.Dias_Credito));
                _Tabla.SetValue("Grupo", new TValue(this.Cols.Grupo));
                _Tabla.SetValue("Categoria", new TValue(this.Cols.Categoria));
                _Tabla.SetValue("Cuenta_Pagar", new TValue(this.Cols.Cuenta_Pagar));
                _Tabla.SetValue("Cuenta_Cobrar", new TValue(this.Cols.Cuenta_Cobrar));
                _Tabla.SetValue("Cuenta_DifCambiario", new TValue(this.Cols.Cuenta_DifCambiario));
                _Tabla.SetValue("Cuenta_Bancaria", new TValue(this.Cols.Cuenta_Bancaria));
                _Tabla.SetValue("Cuenta_CobrarP", new TValue(this.Cols.Cuenta_CobrarP));
                _Tabla.SetValue("Fecha_Actualizacion", new TValue(this.Cols.Fecha_Actualizacion));
                _Tabla.SetValue("Transferencia", new TValue(this.Cols.Transferencia));
                _Tabla.SetValue("CuentaTransferencia", new TValue(this.Cols.CuentaTransferencia));
                _Tabla.SetValue("ChequeANombreDe", new TValue(this.Cols.ChequeANombreDe));
                _Tabla.SetValue("Centro_Costo_Pagar", new TValue(this.Cols.Centro_Costo_Pagar));
                _Tabla.SetValue("Centro_Costo_DifCambiario", new TValue(this.Cols.Centro_Costo_DifCambiario));
                _Tabla.SetValue("Tipo_Pago", new TValue(this.Cols.Tipo_Pago));
                _Tabla.SetValue("Codigo_Cuenta", new TValue(this.Cols.Codigo_Cuenta));
                _Tabla.SetValue("Codigo_Banco", new TValue(this.Cols.Codigo_Banco));
                _Tabla.SetValue("Requiere_Orden", new TValue(this.Cols.Requiere_Orden));
                _Tabla.SetValue("Retencion_Id", new TValue(this.Cols.Retencion_Id));
                _Tabla.SetValue("Usuario_Modifica", new TValue(this.Cols.Usuario_Modifica));
                // The update stamp comes from TGetDate, not from Cols.Usuario_Fecha_Actualiza, so
                // whatever the caller placed in that property is never written.
                _Tabla.SetValue("Usuario_Fecha_Actualiza", new TGetDate());
                _Tabla.SetValue("Nombre_Corto", new TValue(this.Cols.Nombre_Corto));
                _Tabla.SetValue("Apellido", new TValue(this.Cols.Apellido));
                _Tabla.SetValue("Tipo_Persona", new TValue(this.Cols.Tipo_Persona));
                // This is the only Where condition, so Cols.ID must hold the key of an existing
                // provider, as ListKey or Listar leave it, before calling.
                _Tabla.Where(new TField("ID"), OperadoresFiltros.Igual, new TValue(this.Cols.ID));
                // On failure the builder's message is both recorded through Save_Msg under the
                // method name and copied into MsgError for the caller.
                if (!_Tabla.Execute())
                {
                    Metodos.Save_Msg(this, _Tabla.MSG_Error, "Modificar");
                    this.MsgError = _Tabla.MSG_Error;
                    _execute = false;
                }
                return _execute;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Modificar");
                this.MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Deletes by Cols.ID alone; no other column of Cols is read, so only the key needs to be
        /// set beforehand.
        /// </summary>
        public Boolean Eliminar()
        {
            try
            {
                Boolean _execute = true;
                TDelete _Tabla = new TDelete(this._Transaccion.Conexion);
                _Tabla.Table = "CXP_Proveedores";
                _Tabla.Where(new TField("ID"), OperadoresFiltros.Igual, new TValue(this.Cols.ID));
                if (!_Tabla.Execute())
                {
                    Metodos.Save_Msg(this, _Tabla.MSG_Error, "Eliminar");
                    this.MsgError = _Tabla.MSG_Error;
                    _execute = false;
                }
                return _execute;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Eliminar");
                this.MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Loads the single row whose ID equals Cols.ID and replaces Cols with it; a query that
        /// returns no row counts as a failure.
        /// </summary>
        public Boolean ListKey()
        {
            try
            {
                TQuery _Tabla = new TQuery(this._Transaccion.Conexion);
                _Tabla.Selected(new TField("A", "ID"));
                _Tabla.Selected(new TField("A", "Empresa"));
                _Tabla.Selected(new TField("A", "Codigo"));
                _Tabla.Selected(new TField("A", "Nombre"));
                _Tabla.Selected(new TField("A", "Cedula"));
                _Tabla.Selected(new TField("A", "Contacto"));
                _Tabla.Selected(new TField("A", "Telefono"));
                _Tabla.Selected(new TField("A", "Fax"));
                _Tabla.Selected(new TField("A", "Apartado"));
                _Tabla.Selected(new TField("A", "EMail"));
                _Tabla.Selected(new TField("A", "Direccion"));
                _Tabla.Selected(new TField("A", "Dias_Credito"));
                _Tabla.Selected(new TField("A", "Grupo"));
                _Tabla.Selected(new TField("A", "Categoria"));
                _Tabla.Selected(new TField("A", "Cuenta_Pagar"));
                _Tabla.Selected(new TField("A", "Cuenta_Cobrar"));
                _Tabla.Selected(new TField("A", "Cuenta_DifCambiario"));
                _Tabla.Selected(new TField("A", "Cuenta_Bancaria"));
                _Tabla.Selected(new TField("A", "Cuenta_CobrarP"));
                _Tabla.Selected(new TField("A", "Fecha_Actualizacion"));
                _Tabla.Selected(new TField("A", "Transferencia"));
                _Tabla.Selected(new TField("A", "CuentaTransferencia"));
                _Tabla.Selected(new TField("A", "ChequeANombreDe"));
                _Tabla.Selected(new TField("A", "Centro_Costo_Pagar"));
                _Tabla.Selected(new TField("A", "Centro_Costo_DifCambiario"));
                _Tabla.Selected(new TField("A", "Tipo_Pago"));
                _Tabla.Selected(new TField("A", "Codigo_Cuenta"));
                _Tabla.Selected(new TField("A", "Codigo_Banco"));
                _Tabla.Selected(new TField("A", "Requiere_Orden"));
                _Tabla.Selected(new TField("A", "Retencion_Id"));
                _Tabla.Selected(new TField("A", "Usuario_Modifica"));
                _Tabla.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                _Tabla.Selected(new TField("A", "Nombre_Corto"));
                _Tabla.Selected(new TField("A", "Apellido"));
                _Tabla.Selected(new TField("A", "Tipo_Persona"));
                _Tabla.From(new TFrom("CXP_Proveedores", "A", true));
                _Tabla.Where(new TField("A", "ID"), OperadoresFiltros.Igual, new TValue(this.Cols.ID));
                if (_Tabla.Open())
                {
                    // An Open that succeeds with zero rows is treated as a missing record: it
                    // returns false and is logged under ListKey.
                    if (_Tabla.RowCount > 0)
                    {
                        this._Eof = false;
                        // Clear runs before the new table is added because Record_Load reads
                        // Tables[0], which must be this query's result.
                        this.Clear();
                        this._Data.Tables.Add(_Tabla.Data);
                        // Record_Load reads the non-nullable columns with Field<T>, so a DBNull in
                        // one of them throws, lands in the catch below and turns a found row into
                        // a false result.
                        Record_Load();
                        return true;
                    }
                    else
                    {
                        Metodos.Save_Msg(this, "No se encontró el registro", "ListKey");
                        this.MsgError = _Tabla.MSG_Error;
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, _Tabla.MSG_Error, "ListKey");
                    this.MsgError = _Tabla.MSG_Error;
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
        /// Inserts a new row from Cols, including its ID, so the caller must assign Cols.ID before
        /// calling; no key is generated inside this method.
        /// </summary>
        public Boolean Guardar()
        {
            try
            {
                Boolean _execute = true;
                TInsert _Tabla = new TInsert(this._Transaccion.Conexion);
                _Tabla.Table = "CXP_Proveedores";
                _Tabla.Into("ID", new TValue(this.Cols.ID));
                _Tabla.Into("Empresa", new TValue(this.Cols.Empresa));
                _Tabla.Into("Codigo", new TValue(this.Cols.Codigo));
                _Tabla.Into("Nombre", new TValue(this.Cols.Nombre));
                _Tabla.Into("Cedula", new TValue(this.Cols.Cedula));
                _Tabla.Into("Contacto", new TValue(this.Cols.Contacto));
                _Tabla.Into("Telefono", new TValue(this.Cols.Telefono));
                _Tabla.Into("Fax", new TValue(this.Cols.Fax));
                _Tabla.Into("Apartado", new TValue(this.Cols.Apartado));
                _Tabla.Into("EMail", new TValue(this.Cols.EMail));
                _Tabla.Into("Direccion", new TValue(this.Cols.Direccion));
                _Tabla.Into("Dias_Credito", new TValue(this.Cols.Dias_Credito));
                _Tabla.Into("Grupo", new TValue(this.Cols.Grupo));
                _Tabla.Into("Categoria", new TValue(this.Cols.Categoria));
                _Tabla.Into("Cuenta_Pagar", new TValue(this.Cols.Cuenta_Pagar));
                _Tabla.Into("Cuenta_Cobrar", new TValue(this.Cols.Cuenta_Cobrar));
                _Tabla.Into("Cuenta_DifCambiario", new TValue(this.Cols.Cuenta_DifCambiario));
                _Tabla.Into("Cuenta_Bancaria", new TValue(this.Cols.Cuenta_Bancaria));
                _Tabla.Into("Cuenta_CobrarP", new TValue(this.Cols.Cuenta_CobrarP));
                _Tabla.Into("Fecha_Actualizacion", new TValue(this.Cols.Fecha_Actualizacion));
                _Tabla.Into("Transferencia", new TValue(this.Cols.Transferencia));
                _Tabla.Into("CuentaTransferencia", new TValue(this.Cols.CuentaTransferencia));
                _Tabla.Into("ChequeANombreDe", new TValue(this.Cols.ChequeANombreDe));
                _Tabla.Into("Centro_Costo_Pagar", new TValue(this.Cols.Centro_Costo_Pagar));
                _Tabla.Into("Centro_Costo_DifCambiario", new TValue(this.Cols.Centro_Costo_DifCambiario));
                _Tabla.Into("Tipo_Pago", new TValue(this.Cols.Tipo_Pago));
                _Tabla.Into("Codigo_Cuenta", new TValue(this.Cols.Codigo_Cuenta));
                _Tabla.Into("Codigo_Banco", new TValue(this.Cols.Codigo_Banco));
                _Tabla.Into("Requiere_Orden", new TValue(this.Cols.Requiere_Orden));
                _Tabla.Into("Retencion_Id", new TValue(this.Cols.Retencion_Id));
                _Tabla.Into("Usuario_Modifica", new TValue(this.Cols.Usuario_Modifica));
                // As in Modificar, the stamp comes from TGetDate and the value in Cols is ignored.
                _Tabla.Into("Usuario_Fecha_Actualiza", new TGetDate());
                _Tabla.Into("Nombre_Corto", new TValue(this.Cols.Nombre_Corto));
                _Tabla.Into("Apellido", new TValue(this.Cols.Apellido));
                _Tabla.Into("Tipo_Persona", new TValue(this.Cols.Tipo_Persona));
                if (!_Tabla.Execute())
                {
                    Metodos.Save_Msg(this, _Tabla.MSG_Error, "Guardar");
                    this.MsgError = _Tabla.MSG_Error;
                    _execute = false;
                }
                return _execute;
            }
            catch (Exception ex)
            {
                Metodos.Save_Msg(this, ex.Message, "Guardar");
                this.MsgError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Reads all rows matching the filters in pParam into ColsList, and returns true only when
        /// at least one row comes back.
        /// </summary>
        public Boolean Listar(ParamFilter pParam)
        {
            try
            {
                TQuery _Tabla = new TQuery(this._Transaccion.Conexion);
                _Tabla.Selected(new TField("A", "ID"));
                _Tabla.Selected(new TField("A", "Empresa"));
                _Tabla.Selected(new TField("A", "Codigo"));
                _Tabla.Selected(new TField("A", "Nombre"));
                _Tabla.Selected(new TField("A", "Cedula"));
                _Tabla.Selected(new TField("A", "Contacto"));
                _Tabla.Selected(new TField("A", "Telefono"));
                _Tabla.Selected(new TField("A", "Fax"));
                _Tabla.Selected(new TField("A", "Apartado"));
                _Tabla.Selected(new TField("A", "EMail"));
                _Tabla.Selected(new TField("A", "Direccion"));
                _Tabla.Selected(new TField("A", "Dias_Credito"));
                _Tabla.Selected(new TField("A", "Grupo"));
                _Tabla.Selected(new TField("A", "Categoria"));
                _Tabla.Selected(new TField("A", "Cuenta_Pagar"));
                _Tabla.Selected(new TField("A", "Cuenta_Cobrar"));
                _Tabla.Selected(new TField("A", "Cuenta_DifCambiario"));
                _Tabla.Selected(new TField("A", "Cuenta_Bancaria"));
                _Tabla.Selected(new TField("A", "Cuenta_CobrarP"));
                _Tabla.Selected(new TField("A", "Fecha_Actualizacion"));
                _Tabla.Selected(new TField("A", "Transferencia"));
                _Tabla.Selected(new TField("A", "CuentaTransferencia"));
                _Tabla.Selected(new TField("A", "ChequeANombreDe"));
                _Tabla.Selected(new TField("A", "Centro_Costo_Pagar"));
                _Tabla.Selected(new TField("A", "Centro_Costo_DifCambiario"));
                _Tabla.Selected(new TField("A", "Tipo_Pago"));
                _Tabla.Selected(new TField("A", "Codigo_Cuenta"));
                _Tabla.Selected(new TField("A", "Codigo_Banco"));
                _Tabla.Selected(new TField("A", "Requiere_Orden"));
                _Tabla.Selected(new TField("A", "Retencion_Id"));
                _Tabla.Selected(new TField("A", "Usuario_Modifica"));
                _Tabla.Selected(new TField("A", "Usuario_Fecha_Actualiza"));
                _Tabla.Selected(new TField("A", "Nombre_Corto"));
                _Tabla.Selected(new TField("A", "Apellido"));
                _Tabla.Selected(new TField("A", "Tipo_Persona"));
                _Tabla.From(new TFrom("CXP_Proveedores", "A", true));
                // Each filter is added only when set: Id and Empresa must be greater than zero,
                // Nombre and Cedula non-null and non-empty. For Id 0, Empresa 3, Nombre "" and
                // Cedula null, only the Empresa condition is added. With all four unset, no Where
                // call is made and the query covers the whole table.
                if (pParam.Id > 0)
                {
                    _Tabla.Where(new TField("A", "ID"), OperadoresFiltros.Igual, new TValue(pParam.Id));
                }
                if (pParam.Empresa > 0)
                {
                    _Tabla.Where(new TField("A", "Empresa"), OperadoresFiltros.Igual, new TValue(pParam.Empresa));
                }
                if (pParam.Nombre != null && pParam.Nombre != "")
                {
                    _Tabla.Where(new TField("A", "Nombre"), OperadoresFiltros.Igual, new TValue(pParam.Nombre));
                }
                if (pParam.Cedula != null && pParam.Cedula != "")
                {
                    _Tabla.Where(new TField("A", "Cedula"), OperadoresFiltros.Igual, new TValue(pParam.Cedula));
                }

                if (_Tabla.Open())
                {
                    if (_Tabla.RowCount > 0)
                    {
                        this._Eof = false;
                        this.Clear();
                        this._Data.Tables.Add(_Tabla.Data);
                        // Record_Load_List converts every returned row, replacing both ColsList
                        // and Cols.
                        Record_Load_List();
                        return true;
                    }
                    else
                    {
                        // An empty result is reported only through MsgError: unlike ListKey,
                        // nothing is passed to Save_Msg, and ColsList and Cols keep their earlier
                        // contents.
                        this.MsgError = "No hay datos por mostrar";
                        return false;
                    }
                }
                else
                {
                    Metodos.Save_Msg(this, _Tabla.MSG_Error, "Listar");
                    this.MsgError = _Tabla.MSG_Error;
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
        /// Converts every row of the first table in _Data into a new record and appends it to
        /// ColsList after clearing it. Because Record_Col also assigns this.Cols, Cols refers to
        /// the same object as the last list entry once the loop ends; for three rows, Cols is
        /// ColsList[2].
        /// </summary>
        private void Record_Load_List()
        {
            this.ColsList.Clear();
            foreach (DataRow row in this._Data.Tables[0].Rows)
            {
                TRegCXPProveedores Reg = Record_Col(row);
                this.ColsList.Add(Reg);
            }
        }
        /// <summary>
        /// Takes only the first row. ListKey filters by ID, so at most one row is expected.
        /// </summary>
        private void Record_Load()
        {
            this.Cols = Record_Col(this._Data.Tables[0].Rows[0]);
        }
        /// <summary>
        /// Builds a new record from one DataRow, stores it in this.Cols and then returns it, so
        /// every call replaces Cols. Columns read as Int32, Int16, Boolean or DateTime must be
        /// non-null, because Field&lt;T&gt; throws on DBNull for non-nullable value types. String
        /// columns yield null for DBNull, and only Cuenta_Cobrar and Cuenta_CobrarP are read as
        /// Int32? and so accept a null.
        /// </summary>
        private TRegCXPProveedores Record_Col(DataRow pItem)
        {
            this.Cols = new TRegCXPProveedores();
            Cols.ID = pItem.Field<Int32>("ID");
            Cols.Empresa = pItem.Field<Int32>("Empresa");
            Cols.Codigo = pItem.Field<String>("Codigo");
            Cols.Nombre = pItem.Field<String>("Nombre");
            Cols.Cedula = pItem.Field<String>("Cedula");
            Cols.Contacto = pItem.Field<String>("Contacto");
            Cols.Telefono = pItem.Field<String>("Telefono");
            Cols.Fax = pItem.Field<String>("Fax");
            Cols.Apartado = pItem.Field<String>("Apartado");
            Cols.EMail = pItem.Field<String>("EMail");
            Cols.Direccion = pItem.Field<String>("Direccion");
            Cols.Dias_Credito = pItem.Field<Int32>("Dias_Credito");
            Cols.Grupo = pItem.Field<Int32>("Grupo");
            Cols.Categoria = pItem.Field<Int32>("Categoria");
            Cols.Cuenta_Pagar = pItem.Field<Int32>("Cuenta_Pagar");
            // This is a nullable read, so a null Cuenta_Cobrar stays null in the record instead of
            // throwing.
            Cols.Cuenta_Cobrar = pItem.Field<Int32?>("Cuenta_Cobrar");
            Cols.Cuenta_DifCambiario = pItem.Field<Int32>("Cuenta_DifCambiario");
            Cols.Cuenta_Bancaria = pItem.Field<Int32>("Cuenta_Bancaria");
            Cols.Cuenta_CobrarP = pItem.Field<Int32?>("Cuenta_CobrarP");
            Cols.Fecha_Actualizacion = pItem.Field<DateTime>("Fecha_Actualizacion");
            Cols.Transferencia = pItem.Field<Boolean>("Transferencia");
            Cols.CuentaTransferencia = pItem.Field<String>("CuentaTransferencia");
            // ChequeANombreDe and Tipo_Pago are read as Int16. Field<T> unboxes rather than
            // converts, so the column must arrive as Int16; an Int32 value here raises
            // InvalidCastException.
            Cols.ChequeANombreDe = pItem.Field<Int16>("ChequeANombreDe");
            Cols.Centro_Costo_Pagar = pItem.Field<Int32>("Centro_Costo_Pagar");
            Cols.Centro_Costo_DifCambiario = pItem.Field<Int32>("Centro_Costo_DifCambiario");
            Cols.Tipo_Pago = pItem.Field<Int16>("Tipo_Pago");
            Cols.Codigo_Cuenta = pItem.Field<String>("Codigo_Cuenta");
            Cols.Codigo_Banco = pItem.Field<String>("Codigo_Banco");
            Cols.Requiere_Orden = pItem.Field<Boolean>("Requiere_Orden");
            Cols.Retencion_Id = pItem.Field<Int32>("Retencion_Id");
            Cols.Usuario_Modifica = pItem.Field<String>("Usuario_Modifica");
            Cols.Usuario_Fecha_Actualiza = pItem.Field<DateTime>("Usuario_Fecha_Actualiza");
            Cols.Nombre_Corto = pItem.Field<String>("Nombre_Corto");
            Cols.Apellido = pItem.Field<String>("Apellido");
            Cols.Tipo_Persona = pItem.Field<Int32>("Tipo_Persona");
            return Cols;
        }
        /// <summary>
        /// Returns the largest Identidad in CXP_Proveedores plus one: for a maximum of 41 the
        /// result is 42. It returns 1 when the table has no rows and -1 when the query fails to
        /// open.
        /// </summary>
        public Int64 Next_Identity()
        {
            Int64 _identity_value = -1;
            TQuery _Tabla = new TQuery(this._Transaccion.Conexion);
            // The aggregate has no Where clause, so it spans the rows of every Empresa.
            _Tabla.Selected(new TMax(new TField("A", "Identidad"), "Maximo"));
            _Tabla.From(new TFrom("CXP_Proveedores", "A", true));
            // This method has no try/catch. An exception from the query, or from Field<Int64> when
            // the column does not arrive as Int64, therefore reaches the caller instead of
            // becoming a return value.
            if (_Tabla.Open())
            {
                // MAX over an empty table still yields one row holding NULL. That is why Rows[0]
                // exists and is tested with IsNull before the Int64 read.
                if (_Tabla.Data.Rows[0].IsNull("Maximo"))
                {
                    _identity_value = 1;
                }
                else
                {
                    _identity_value = _Tabla.Data.Rows[0].Field<Int64>("Maximo") + 1;
                }
            }
            else
            {
                // Failure is logged under the label "List" and copied into MsgError, and the
                // initial -1 is what the caller receives.
                Metodos.Save_Msg(this, _Tabla.MSG_Error, "List");
                this.MsgError = _Tabla.MSG_Error;
            }
            return _identity_value;
        }
    }
}
