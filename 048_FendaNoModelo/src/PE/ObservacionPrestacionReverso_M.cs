/*
 * Flat record keyed by CODREVERSO and CODPRESTACION holding an observation text, a state code,
 * FECHAREVERSION, the user, a module and ESTADOOBS.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ObservacionPrestacionReverso_M
    {
        public decimal CODREVERSO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public DateTime FECHAREVERSION { get; set; }
        public string USUARIOREVERSO { get; set; }
        public string MODULO { get; set; }
        public decimal ESTADOOBS { get; set; }
    }
}
