using System;
using MySqlConnector;

namespace WELVAVEX.AccesoDatos
{
    /// <summary>La conexión a la base de datos que el llamador entrega a cada tabla.</summary>
    public class Acceso_Generico
    {
        private const String CadenaPorOmision = "Server=127.0.0.1;Port=3307;Database=cuentas_por_pagar;User ID=cxp;Password=cxp";

        public MySqlConnection Conexion { get; }

        /// <summary>Conexión tomada de la variable de entorno CXP_CONEXION, o la de scripts/mariadb.sh.</summary>
        public Acceso_Generico() : this(Environment.GetEnvironmentVariable("CXP_CONEXION") ?? CadenaPorOmision)
        {
        }

        public Acceso_Generico(String pCadenaConexion)
        {
            // Un argumento OUT de un procedimiento solo se recibe en una variable de la sesión (@nombre).
            MySqlConnectionStringBuilder _cadena = new MySqlConnectionStringBuilder(pCadenaConexion);
            _cadena.AllowUserVariables = true;
            this.Conexion = new MySqlConnection(_cadena.ConnectionString);
        }
    }
}
