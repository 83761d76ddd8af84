/*
 * Holds the total scheduled hours of one programación and vinculación detail for a given year,
 * month and week number.
 */
namespace EvbeLio.PP.Modelo
{
    public class HorasProgramacionSemana_VPP
    {
        public decimal CODPROGRAMACION { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public int ANIO { get; set; }
        public int MES { get; set; }
        public int SEMANA { get; set; }
        public int TOTALHORAS { get; set; }
    }
}
