namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Prestacion economica (PRESTACIONECONOMICA_TPE) bajo el nombre _TO; las columnas son las de PrestacionEconomica_MPE.
    /// </summary>
    public class PrestacionEconomica_MPE_TO : PrestacionEconomica_MPE
    {
        public string ESHISLABCONSOLIDADA { get; set; }
    }

    /// <summary>
    /// Prestacion economica externa (PRESTACIONECONOMICAEXT_TPE); las columnas son las de PrestacionEconomicaExt_MPE.
    /// </summary>
    public class PrestacionEconomicaExt_MPE_TO : PrestacionEconomicaExt_MPE
    {
        public string ESHISLABCONSOLIDADA { get; set; }
    }
}
