/*
 * Holds one result row of the severance-payment filter, pairing each numeric code with its display
 * text, plus the period and the amount.
 */
namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Fila del filtro de pagos de cesantías.
    /// </summary>
    public class PagoCesantiaFiltroItem
    {
        public decimal CODPAGOCESANTIA { get; set; }
        /// <summary>
        /// Unlike the other codes this one is text, so it compares as a string, not a number.
        /// </summary>
        public string CODCRONOGRAMA { get; set; }
        public decimal PERIODO { get; set; }
        public decimal VALOR { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOVALORCESANTIA { get; set; }
        public string EMPLEADO { get; set; }
        public string CRONOGRAMA { get; set; }
        public string TIPOVALORCESANTIA { get; set; }
    }
}
