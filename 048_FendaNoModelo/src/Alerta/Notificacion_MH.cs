/*
 * Holds codes, text and two DateTime stamps. Both dates are non-nullable, so an unset one reads
 * DateTime.MinValue rather than null.
 */
using System;

namespace FendaNo.Modelo.Alerta
{
    public class Notificacion_MH
    {
        public decimal CODNOTIFICACION { get; set; }
        public string DESCRIPCION { get; set; }
        public string ENLACE { get; set; }
        public decimal CODNOTIFICACIONORIGEN { get; set; }
        public string DETORIGEN { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
    }
}
