namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Own key, with CODSUBTIPOPRESTACION, CODTIPOTRAMITE and CODTIPODOCUMENTOPRE codes and
    /// ESOBLIGATORIO kept as a string.
    /// </summary>
    public class TdocumentoXTauxilio_MPE
    {
        public decimal CODTDOCUMENTOXTAUXILIO { get; set; }
        public decimal CODSUBTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
