/*
 * Holds one supplier row, one property per column, for TCXPProveedores to save and list. Strings
 * default to empty, and dates default to 1900-01-01, the same value ParamFilter treats as no date.
 */
using System;

namespace WELVAVEX.CuentasPorPagar
{
    /// <summary>Un registro de CXP_Proveedores.</summary>
    public class TRegCXPProveedores
    {
        /// <summary>
        /// Set by the caller before saving; the example gives suppliers IDs 1 and 2 itself.
        /// </summary>
        public Int32 ID { get; set; }
        public Int32 Empresa { get; set; }
        public String Codigo { get; set; } = "";
        public String Nombre { get; set; } = "";
        public String Cedula { get; set; } = "";
        public String Contacto { get; set; } = "";
        public String Telefono { get; set; } = "";
        public String Fax { get; set; } = "";
        public String Apartado { get; set; } = "";
        public String EMail { get; set; } = "";
        public String Direccion { get; set; } = "";
        public Int32 Dias_Credito { get; set; }
        public Int32 Grupo { get; set; }
        public Int32 Categoria { get; set; }
        public Int32 Cuenta_Pagar { get; set; }
        /// <summary>
        /// One of only two nullable account fields; null means no value here, while the other
        /// account fields default to 0.
        /// </summary>
        public Int32? Cuenta_Cobrar { get; set; }
        public Int32 Cuenta_DifCambiario { get; set; }
        public Int32 Cuenta_Bancaria { get; set; }
        public Int32? Cuenta_CobrarP { get; set; }
        public DateTime Fecha_Actualizacion { get; set; } = new DateTime(1900, 1, 1);
        public Boolean Transferencia { get; set; }
        public String CuentaTransferencia { get; set; } = "";
        /// <summary>
        /// This and Tipo_Pago are Int16, unlike the other numeric codes, so values must fit in 16
        /// bits.
        /// </summary>
        public Int16 ChequeANombreDe { get; set; }
        public Int32 Centro_Costo_Pagar { get; set; }
        public Int32 Centro_Costo_DifCambiario { get; set; }
        public Int16 Tipo_Pago { get; set; }
        public String Codigo_Cuenta { get; set; } = "";
        public String Codigo_Banco { get; set; } = "";
        public Boolean Requiere_Orden { get; set; }
        public Int32 Retencion_Id { get; set; }
        public String Usuario_Modifica { get; set; } = "";
        public DateTime Usuario_Fecha_Actualiza { get; set; } = new DateTime(1900, 1, 1);
        public String Nombre_Corto { get; set; } = "";
        public String Apellido { get; set; } = "";
        public Int32 Tipo_Persona { get; set; }
    }
}
