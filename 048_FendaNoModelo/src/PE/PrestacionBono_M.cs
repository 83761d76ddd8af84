/*
 * Holds the three keys of a prestación; the = 0 initializers only restate the decimal default.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionBono_M
    {
        public decimal CodPrestacion { get; set; }  = 0;
        public decimal CodProcesoPrestacion { get; set; } = 0;
        public decimal CodEmpleado { get; set; } = 0;
    }
}
