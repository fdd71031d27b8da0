using System;
using MySqlConnector;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>Parte de una sentencia: da su texto SQL y deja en el comando los parámetros que usa.</summary>
    public abstract class TExpresion
    {
        internal abstract String Sql(MySqlCommand pComando);
    }

    /// <summary>Un valor, enviado como parámetro y nunca pegado al texto.</summary>
    public class TValue : TExpresion
    {
        private readonly Object Valor;

        public TValue(Object pValor)
        {
            this.Valor = pValor;
        }

        internal override String Sql(MySqlCommand pComando)
        {
            String _nombre = "@p" + pComando.Parameters.Count;
            pComando.Parameters.AddWithValue(_nombre, this.Valor ?? DBNull.Value);
            return _nombre;
        }
    }

    /// <summary>Una columna, o una expresión, escrita tal como se da.</summary>
    public class TField : TExpresion
    {
        private readonly String Campo;

        public TField(String pCampo)
        {
            this.Campo = pCampo;
        }

        public TField(String pAlias, String pCampo) : this(pAlias + "." + pCampo)
        {
        }

        internal override String Sql(MySqlCommand pComando)
        {
            return this.Campo;
        }
    }

    /// <summary>La fecha y hora del servidor.</summary>
    public class TGetDate : TExpresion
    {
        internal override String Sql(MySqlCommand pComando)
        {
            return "NOW()";
        }
    }

    public class TMax : TExpresion
    {
        private readonly TField Campo;
        private readonly String Alias;

        public TMax(TField pCampo, String pAlias)
        {
            this.Campo = pCampo;
            this.Alias = pAlias;
        }

        internal override String Sql(MySqlCommand pComando)
        {
            return "MAX(" + this.Campo.Sql(pComando) + ") AS " + this.Alias;
        }
    }

    public class TFrom
    {
        private readonly String Tabla;
        private readonly String Alias;

        /// <summary>pSinBloqueo: en MySQL una lectura no bloquea la tabla, así que no cambia el texto.</summary>
        public TFrom(String pTabla, String pAlias, Boolean pSinBloqueo)
        {
            this.Tabla = pTabla;
            this.Alias = pAlias;
        }

        internal String Sql()
        {
            return this.Tabla + " " + this.Alias;
        }
    }
}
