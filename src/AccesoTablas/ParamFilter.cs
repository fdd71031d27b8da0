using System;

namespace WELVAVEX.AccesoTablas
{
    /// <summary>Filtros de Listar: 0, null o "" no filtran; Fecha 1900-01-01 es "sin fecha".</summary>
    public class ParamFilter
    {
        public Int32 Id { get; set; }
        public Int32 Empresa { get; set; }
        public String Nombre { get; set; }
        public String Cedula { get; set; }
        public String Numero { get; set; }
        public String Tipo { get; set; }
        public DateTime Fecha { get; set; } = new DateTime(1900, 1, 1);
    }
}
