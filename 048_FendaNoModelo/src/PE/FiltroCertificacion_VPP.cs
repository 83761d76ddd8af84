/*
 * Flat, logic-free holder that carries the reason and both states as a decimal code next to a text
 * field. Every date except FECHANURF is required.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class FiltroCertificacion_VPP
    {
        public decimal CODCERTIFICACION { get; set; }
        public DateTime FECHACREACION { get; set; }
        /// <summary>
        /// FECHAFIN is non-nullable, so a missing end date shows up as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime FECHAFIN { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string MOTIVOCERTIFICACION { get; set; }
        public decimal CODMOTIVOCERTIFICACION { get; set; }
        public string ESTADOCERTIFICACION { get; set; }
        public string ESTADOINTERNOCERTIFICACION { get; set; }
        public decimal CODESTADOCERTIFICACION { get; set; }
        public decimal CODESTADOINTERNO { get; set; }
        public string CODCONEXION { get; set; }
        public string NUMERONURF { get; set; }
        public DateTime? FECHANURF { get; set; }
        public string TERMINOS { get; set; }
        public string RADICADOPOROFICIO { get; set; }

    }
}
