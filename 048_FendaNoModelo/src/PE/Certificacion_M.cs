/*
 * Summary of one certification: code, the two state texts, reason, filing number and employee
 * code.
 */
namespace FendaNo.Modelo.PE
{
    public class Certificacion_M
    {
        public decimal CodCertificacion { get; set; }
        public string EstadoSe { get; set; }
        public string EstadoProceso { get; set; }
        public string Motivo { get; set; }
        public string NumRadicado { get; set; }
        public decimal CodEmpleado { get; set; }

    }
}
