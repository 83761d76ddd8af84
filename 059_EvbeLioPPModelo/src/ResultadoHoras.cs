/*
 * Hour totals for one year, month and week number, split into day and night hours.
 */
namespace EvbeLio.PP.Modelo
{
    public class ResultadoHoras
    {
        public int Anio { get; set; }
        public int Mes { get; set; }
        public int NumeroSemana { get; set; }
        public double HorasDiurnas { get; set; }
        public double HorasNocturnas { get; set; }
    }
}
