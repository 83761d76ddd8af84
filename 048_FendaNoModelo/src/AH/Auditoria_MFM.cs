/*
 * One audit record: an action on an object, its new and previous values as text, when it happened
 * and by whom.
 */
using System;

namespace FendaNo.Modelo.AH
{
    public class Auditoria_MFM
    {
        public decimal ID { get; set; }
        public string ACCION { get; set; }
        public string OBJETO { get; set; }
        public string VALOR { get; set; }
        public string VALORANTERIOR { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
