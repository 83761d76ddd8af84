/*
 * One detail entry of an act keyed by CODPRESOTACTO, pointing to a flow step, with state, assigned
 * user, optional date, user and observations.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PresOTActoDet_MPE
    {
        public decimal CODPRESOTACTODET { get; set; }
        public decimal CODPRESOTACTO { get; set; }
        public decimal CODPRESOTACTOFLUJO { get; set; }
        public string ESTADO { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public DateTime? FECHA { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
