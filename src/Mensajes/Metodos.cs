using System;

namespace WELVAVEX.Mensajes
{
    public static class Metodos
    {
        /// <summary>Escribe en la salida de errores una línea con la clase, el método y el mensaje.</summary>
        public static void Save_Msg(Object pObjeto, String pMensaje, String pMetodo)
        {
            Console.Error.WriteLine($"{pObjeto.GetType().Name}.{pMetodo}: {pMensaje}");
        }
    }
}
