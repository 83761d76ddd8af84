/*
 * Screen model with the act's header fields, an Observaciones text and a list of
 * PresOTRecurso_MPE_TO rows. The list has no initializer and reads null until set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTRecurso_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodPresOTActo { get; set; }
        public string Prestacion { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string Empleado { get; set; }
        public string Observaciones { get; set; }
        public List<PresOTRecurso_MPE_TO> PresOTRecursoLista { get; set; }
    }
}
