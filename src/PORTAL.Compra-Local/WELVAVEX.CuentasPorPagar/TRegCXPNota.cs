/*
 * Holds one debit or credit note row, with its amounts, dates and the number of the invoice it
 * refers to, for TCXPNotaCredito to save.
 */
using System;

namespace WELVAVEX.CuentasPorPagar
{
    /// <summary>Un registro de cxp_Notas: nota de débito (Debito true) o de crédito.</summary>
    public class TRegCXPNota
    {
        public Int32 ID { get; set; }
        public Int32 Empresa { get; set; }
        public Boolean Debito { get; set; }
        public String NumNota { get; set; } = "";
        public Int32 Proveedor { get; set; }
        public DateTime Fecha { get; set; } = new DateTime(1900, 1, 1);
        public DateTime FechaVencimiento { get; set; } = new DateTime(1900, 1, 1);
        /// <summary>
        /// The example creates a note with Saldo equal to Monto.
        /// </summary>
        public Decimal Monto { get; set; }
        public Decimal Saldo { get; set; }
        public Int32 Moneda { get; set; }
        public Int32 Sucursal { get; set; }
        /// <summary>
        /// Links the note to an invoice by its number as text, such as F-1001, not by the invoice
        /// ID.
        /// </summary>
        public String FacturaNumero { get; set; } = "";
        public Decimal SubTotal { get; set; }
        public Decimal Descuento { get; set; }
        public Decimal ImpVentas { get; set; }
        public String Serie { get; set; } = "";
        public String Resolucion { get; set; } = "";
    }
}
