namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Pairs a garnishment with its affiliate for one filter result. Same shape as
    /// FendaNo.Modelo.FM.EmbargoFiltroItem, over this side's Afiliado_MFM (the one FMContexto maps).
    /// </summary>
    public class EmbargoFiltroItem
    {
        public FendaNo.Modelo.FM.Embargo_MFM Embargo_MFM { get; set; }
        public Afiliado_MFM Afiliado_MFM { get; set; }
    }
}
