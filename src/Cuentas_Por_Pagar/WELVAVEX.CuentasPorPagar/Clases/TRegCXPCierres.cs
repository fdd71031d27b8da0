using System;

namespace WELVAVEX.CuentasPorPagar
{
    /// <summary>Un registro de CXP_Cierres; su llave es Empresa + Fecha + Tipo.</summary>
    public class TRegCXPCierres
    {
        public Int32 Empresa { get; set; }
        public DateTime Fecha { get; set; } = new DateTime(1900, 1, 1);
        public String Tipo { get; set; } = "";
        public String Usuario { get; set; } = "";
        public Boolean activo { get; set; }
        public DateTime Fecha_Actualizacion { get; set; } = new DateTime(1900, 1, 1);
    }
}
