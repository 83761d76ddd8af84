using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Evento causal de una entidad (AS_CAUSAL_EVENTO); el evento 3 da la fecha de la pensión.
    /// </summary>
    public class CausalEvento_MPE
    {
        public decimal CODENTIDADEVENTO { get; set; }
        public decimal CODEVENTO { get; set; }
        public DateTime? FECHAEVENTO { get; set; }
    }
}
