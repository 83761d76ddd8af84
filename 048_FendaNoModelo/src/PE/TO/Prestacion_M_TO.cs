/*
 * Identifies a benefit by its code, its process code and its employee code.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Prestacion_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
    }
}
