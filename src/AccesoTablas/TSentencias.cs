/*
 * Builds and runs SELECT, INSERT, UPDATE, DELETE and CALL statements on a MySqlConnection. Each
 * builder method turns its expressions into text at once, and each TValue among them adds a
 * numbered parameter to the instance's one MySqlCommand, so text and parameters grow together in
 * call order. Execute or Open then joins the pieces, and Ejecutar runs the command and turns any
 * exception into false plus MSG_Error. Lists and parameters are never cleared, so reusing an
 * instance for a second statement carries the earlier pieces along.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;
using static WELVAVEX.AccesoTablas.TMySqlFuntions;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>Base de las sentencias: arma el comando y lo ejecuta; si falla, deja el error en MSG_Error.</summary>
    public abstract class TSentencia
    {
        public String MSG_Error { get; set; } = "";
        protected readonly MySqlConnection Conexion;
        protected readonly MySqlCommand Comando = new MySqlCommand();

        protected TSentencia(MySqlConnection pConexion)
        {
            this.Conexion = pConexion;
        }

        protected Boolean Ejecutar(String pSql, Action pAccion)
        {
            // Opens the connection only when it is not already open and closes only what it opened
            // here, so a caller that keeps it open finds it still open afterward.
            Boolean _abrir = this.Conexion.State != ConnectionState.Open;
            try
            {
                if (_abrir)
                {
                    this.Conexion.Open();
                }
                this.Comando.Connection = this.Conexion;
                this.Comando.CommandText = pSql;
                pAccion();
                return true;
            }
            catch (Exception ex)
            {
                // Only set on failure and never cleared on success, so it is meaningful only after
                // a false result.
                this.MSG_Error = ex.Message;
                return false;
            }
            finally
            {
                if (_abrir)
                {
                    this.Conexion.Close();
                }
            }
        }
    }

    /// <summary>Sentencia con filtro: cada Where se une a los anteriores con AND.</summary>
    public abstract class TSentenciaFiltrada : TSentencia
    {
        private readonly List<String> Condiciones = new List<String>();

        protected TSentenciaFiltrada(MySqlConnection pConexion) : base(pConexion)
        {
        }

        public void Where(TExpresion pCampo, TCondition pCondicion, TExpresion pValor)
        {
            // The field text goes in as given, the value as a parameter: with no earlier
            // parameters, Where(new TField("t", "Empresa"), Igual, new TValue(1)) adds "t.Empresa
            // = @p0".
            this.Condiciones.Add(pCampo.Sql(this.Comando) + " " + Operador(pCondicion) + " " + pValor.Sql(this.Comando));
        }

        protected String SqlWhere()
        {
            // With no conditions there is no WHERE clause at all, so TUpdate and TDelete then
            // touch every row of the table.
            return this.Condiciones.Count == 0 ? "" : " WHERE " + String.Join(" AND ", this.Condiciones);
        }
    }

    public class TQuery : TSentenciaFiltrada
    {
        private readonly List<String> Campos = new List<String>();
        private String Origen = "";
        public DataTable Data { get; private set; } = new DataTable();
        public Int32 RowCount { get { return this.Data.Rows.Count; } }

        public TQuery(MySqlConnection pConexion) : base(pConexion)
        {
        }

        public void Selected(TExpresion pCampo)
        {
            this.Campos.Add(pCampo.Sql(this.Comando));
        }

        public void From(TFrom pTabla)
        {
            this.Origen = pTabla.Sql();
        }

        public Boolean Open()
        {
            // A fresh table on each Open keeps rows from an earlier run out of the result.
            this.Data = new DataTable();
            // For example, Selected(new TField("t", "ID")), From(new TFrom("T", "t", true)) and
            // one Where give "SELECT t.ID FROM T t WHERE t.Empresa = @p0".
            String _sql = "SELECT " + String.Join(", ", this.Campos) + " FROM " + this.Origen + SqlWhere();
            return Ejecutar(_sql, () => new MySqlDataAdapter(this.Comando).Fill(this.Data));
        }
    }

    public class TInsert : TSentencia
    {
        private readonly List<String> Columnas = new List<String>();
        private readonly List<String> Valores = new List<String>();
        public String Table { get; set; } = "";

        public TInsert(MySqlConnection pConexion) : base(pConexion)
        {
        }

        public void Into(String pColumna, TExpresion pValor)
        {
            this.Columnas.Add(pColumna);
            this.Valores.Add(pValor.Sql(this.Comando));
        }

        public Boolean Execute()
        {
            // Columns and values pair up in the order Into was called: three calls give "INSERT
            // INTO cxp_Contadores (Empresa, Nombre, Valor) VALUES (@p0, @p1, @p2)".
            String _sql = "INSERT INTO " + this.Table + " (" + String.Join(", ", this.Columnas) + ") VALUES (" + String.Join(", ", this.Valores) + ")";
            return Ejecutar(_sql, () => this.Comando.ExecuteNonQuery());
        }
    }

    public class TUpdate : TSentenciaFiltrada
    {
        private readonly List<String> Asignaciones = new List<String>();
        public String Table { get; set; } = "";
        public Int32 RowAfected { get; private set; }

        public TUpdate(MySqlConnection pConexion) : base(pConexion)
        {
        }

        public void SetValue(String pColumna, TExpresion pValor)
        {
            this.Asignaciones.Add(pColumna + " = " + pValor.Sql(this.Comando));
        }

        public Boolean Execute()
        {
            String _sql = "UPDATE " + this.Table + " SET " + String.Join(", ", this.Asignaciones) + SqlWhere();
            // RowAfected is assigned only when the command succeeds; after a failure it keeps its
            // earlier value.
            return Ejecutar(_sql, () => this.RowAfected = this.Comando.ExecuteNonQuery());
        }
    }

    public class TDelete : TSentenciaFiltrada
    {
        public String Table { get; set; } = "";

        public TDelete(MySqlConnection pConexion) : base(pConexion)
        {
        }

        public Boolean Execute()
        {
            return Ejecutar("DELETE FROM " + this.Table + SqlWhere(), () => this.Comando.ExecuteNonQuery());
        }
    }

    public enum TTipoParamSP { Input, Output }

    public class TStoreProcedure : TSentencia
    {
        private readonly List<String> Argumentos = new List<String>();
        public String SpName { get; set; } = "";
        /// <summary>true: Execute llena Data con el resultado del procedimiento.</summary>
        public Boolean ResultData { get; set; }
        public DataTable Data { get; private set; } = new DataTable();

        public TStoreProcedure(MySqlConnection pConexion) : base(pConexion)
        {
        }

        public void Param(TValue pValor, TTipoParamSP pTipo = TTipoParamSP.Input)
        {
            // MySQL recibe un argumento OUT solo en una variable de la sesión; nadie la lee después.
            this.Argumentos.Add(pTipo == TTipoParamSP.Output ? "@salida" + this.Argumentos.Count : pValor.Sql(this.Comando));
        }

        public Boolean Execute()
        {
            this.Data = new DataTable();
            String _sql = "CALL " + this.SpName + "(" + String.Join(", ", this.Argumentos) + ")";
            // Chooses between filling Data from the procedure's result set and a plain execution
            // that leaves Data as the empty table just created.
            if (this.ResultData)
            {
                return Ejecutar(_sql, () => new MySqlDataAdapter(this.Comando).Fill(this.Data));
            }
            return Ejecutar(_sql, () => this.Comando.ExecuteNonQuery());
        }
    }
}
