/*
 * Same members as PresOTActoEL_M_TO minus Prestacion. PresOTActoLista has no initializer, so it
 * reads null until set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTActo_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public string Empleado { get; set; }
        public List<PresOTActoItem_M_TO> PresOTActoLista { get; set; }
    }
}
