/*
 * Carries one assignment detail row: the benefit, assignment and state codes, the USUARIO, a FECHA
 * timestamp and a QUIEN string, with no logic.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioAsignacionDet_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }

        public decimal CODAUXILIOASIGNACION { get; set; }

        public decimal CODESTADOPRESTACION { get; set; }

        public string USUARIO { get; set; }

        public DateTime FECHA { get; set; }

        public string QUIEN { get; set; }
    }
}
