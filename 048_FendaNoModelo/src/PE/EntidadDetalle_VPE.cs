using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Vista del detalle de la entidad con la fecha del evento, de la que ConciliacionBD lee los
    /// auxilios del empleado.
    /// </summary>
    public class EntidadDetalle_VPE
    {
        public decimal CODENTIDADDETALLE { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal? CODCOMPONENTE { get; set; }
        public DateTime? FECHAEVENTO { get; set; }
    }
}
