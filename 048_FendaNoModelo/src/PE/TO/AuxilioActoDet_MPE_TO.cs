/*
 * Holds one CODAUXILIOACTODET record tying a CODAUXILIOACTO to a CODAUXILIOACTOFLUJO, with ESTADO,
 * assigned and acting users, OBSERVACIONES and a UTILIZARAAALTER string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioActoDet_MPE_TO
    {
        public decimal CODAUXILIOACTODET { get; set; }
        public decimal CODAUXILIOACTO { get; set; }
        public decimal CODAUXILIOACTOFLUJO { get; set; }
        public string ESTADO { get; set; }
        public string USUARIOASIGNADO { get; set; }
        /// <summary>
        /// Nullable, so a record can exist with no date.
        /// </summary>
        public DateTime? FECHA { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string UTILIZARAAALTER { get; set; }
    }
}
