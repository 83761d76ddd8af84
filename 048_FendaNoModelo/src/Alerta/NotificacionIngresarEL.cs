/*
 * Holds a decimal CODEMPLEADO and four string fields; nothing in the class validates or links
 * them.
 */
namespace FendaNo.Modelo.Alerta
{
    public class NotificacionIngresarEL
    {
        public decimal CODEMPLEADO { get; set; }
        public string DETORIGEN { get; set; }
        public string DESCRIPCION { get; set; }
        public string ENLACE { get; set; }
        public string ENTIDAD { get; set; }
    }
}
