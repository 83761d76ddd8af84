/*
 * One log record: a type, a message and a description, the area, controller and action where it
 * arose, a time and a user.
 */
using System;

namespace FendaNo.Modelo.AH
{
    public enum EnumTipoLog
    {
        Error,
        Informacion
    }

    public class Log_MFM
    {
        public decimal ID { get; set; }
        public string TIPO { get; set; }
        public string MENSAJE { get; set; }
        public string DESCRIPCION { get; set; }
        public string AREA { get; set; }
        public string CONTROLADOR { get; set; }
        public string ACCION { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
