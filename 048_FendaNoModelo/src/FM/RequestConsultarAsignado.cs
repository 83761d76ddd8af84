/*
 * Holds entity and asignado codes with a Conexion_MH that is created up front, so it starts
 * non-null.
 */
using FendaNo.Modelo.PE;

namespace FendaNo.Modelo.FM
{
    public class RequestConsultarAsignado
    {
        public decimal CodEntidad { get; set; }
        public decimal CodAsignado { get; set; }
        public Conexion_MH Conexion { get; set; } = new Conexion_MH();
    }
}
