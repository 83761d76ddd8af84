namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Maps a CODTIPOPRESTACION and CODTIPOTRAMITE pair to a result code, with NUMERACIONAUTOMATICA
    /// stored as a string.
    /// </summary>
    public class PresOTResultadoEntidad_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
    }
}
