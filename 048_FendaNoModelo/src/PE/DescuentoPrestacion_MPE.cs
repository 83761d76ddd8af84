/*
 * Records one discount on a prestación: its type code, an optional date, a VALOR with a TIPOVALOR
 * string, and optional links to an administrative act, by code and number, and to a bank.
 */
namespace FendaNo.Modelo.PE
{
    public class DescuentoPrestacion_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODTIPODESCUENTO { get; set; }
        public DateTime? FECHA { get; set; }
        public string TIPOVALOR { get; set; }
        public decimal VALOR { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODBANCO { get; set; }
    }
}
