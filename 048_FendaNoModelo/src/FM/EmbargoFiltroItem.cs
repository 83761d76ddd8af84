/*
 * Pairs one Embargo_MFM with one Afiliado_MFM for each result row.
 */
namespace FendaNo.Modelo.FM
{
    public class EmbargoFiltroItem
    {
        public Embargo_MFM Embargo_MFM { get; set; }
        public Afiliado_MFM Afiliado_MFM { get; set; }
    }
}
