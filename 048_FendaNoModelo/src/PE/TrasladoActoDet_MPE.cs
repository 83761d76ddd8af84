/*
 * One detail entry linking a CODTRASLADOACTO to a CODTRASLADOACTOFLUJO step, with state text,
 * users, remarks and a FECHA that may be null.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class TrasladoActoDet_MPE
    {
        public decimal CODTRASLADOACTODET { get; set; }
        public decimal CODTRASLADOACTO { get; set; }
        public decimal CODTRASLADOACTOFLUJO { get; set; }
        public string ESTADO { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public DateTime? FECHA { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
