/*
 * Holds one CODPENSIONACTODET record tying a CODPENSIONACTO to a CODPENSIONACTOFLUJO, with state,
 * assigned and acting users, an optional date and observations; same members as
 * AuxilioActoDet_MPE_TO.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionActoDet_MPE_TO
    {
        public decimal CODPENSIONACTODET { get; set; }
        public decimal CODPENSIONACTO { get; set; }
        public decimal CODPENSIONACTOFLUJO { get; set; }
        public string ESTADO { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public DateTime? FECHA { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string UTILIZARAAALTER { get; set; }
    }
}
