/*
 * Code-and-name pair for a calendar, with no behavior.
 */
namespace EvbeLio.PP.Modelo
{
    public class Calendario_MPP
    {
        public decimal CODCALENDARIO { get; set; }
        public string CALENDARIO { get; set; }
    }
}
