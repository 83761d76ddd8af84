/*
 * Edit payload wrapping one NovPeriodica_MFM with string mode and filter context fields, an
 * EsPensionados flag and the UsuarioConfirmar name.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadEditar
    {
        public NovPeriodica_MFM NovPeriodica { get; set; }
        public string Modo { get; set; }
        public string VieneDeFiltro { get; set; }
        public string Valor { get; set; }
        public string AfiliadoFiltro { get; set; }
        public string EsBDFOMAG { get; set; }
        public bool EsPensionados { get; set; }
        public string UsuarioConfirmar { get; set; }
    }
}
