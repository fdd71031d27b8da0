using System;
using System.Data;
using WELVAVEX.AccesoDatos;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>Base de las clases que administran una tabla: la conexión, los datos leídos y el último error.</summary>
    public class TManagerTable
    {
        public String MsgError { get; set; } = "";
        protected Acceso_Generico _Transaccion;
        protected Boolean _Eof = true;
        protected DataSet _Data = new DataSet();

        public TManagerTable(Acceso_Generico pConexion)
        {
            this._Transaccion = pConexion;
        }

        public void Clear()
        {
            this._Data.Tables.Clear();
        }
    }
}
