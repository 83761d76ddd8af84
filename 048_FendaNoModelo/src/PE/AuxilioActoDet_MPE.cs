/*
 * Holds one step entry in an auxilio act's workflow. It links the act and flow step codes with a
 * state, an assigned user, the acting user and observations.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class AuxilioActoDet_MPE
    {
        public decimal CODAUXILIOACTODET { get; set; }
        public decimal CODAUXILIOACTO { get; set; }
        public decimal CODAUXILIOACTOFLUJO { get; set; }
        public string ESTADO { get; set; }
        public string USUARIOASIGNADO { get; set; }
        /// <summary>
        /// FECHA is nullable, so an entry can exist before any date is recorded.
        /// </summary>
        public DateTime? FECHA { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string UTILIZARAAALTER { get; set; }
    }
}
