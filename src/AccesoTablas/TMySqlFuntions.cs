using System;
using System.Collections.Generic;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>El texto que MySQL da a cada condición de un filtro.</summary>
    public class TMySqlFuntions
    {
        public enum TCondition { EQ }

        private static readonly Dictionary<TCondition, String> Operadores = new Dictionary<TCondition, String>
        {
            { TCondition.EQ, "=" }
        };

        public static String Operador(TCondition pCondicion)
        {
            return Operadores[pCondicion];
        }
    }

    /// <summary>Los mismos operadores de TMySqlFuntions.TCondition, con su nombre en español.</summary>
    public static class OperadoresFiltros
    {
        public const TMySqlFuntions.TCondition Igual = TMySqlFuntions.TCondition.EQ;
    }
}
