/*
 * Pascal-cased counterpart of NotificacionIngresarEL that adds decimal codes and a Parametros
 * string. Only Enlace is marked nullable, yet every string starts null until set.
 */
namespace FendaNo.Modelo.Alerta
{
    public class NotificacionIngresarELMD
    {        
        public decimal CodNotificacion { get; set; }
        public string Descripcion { get; set; }
        public string? Enlace { get; set; }
        public decimal CodNotificacionOrigen { get; set; }
        public string DetOrigen { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodEmpleadoEmisor { get; set; }
        public string Parametros { get; set; }
    }
}
