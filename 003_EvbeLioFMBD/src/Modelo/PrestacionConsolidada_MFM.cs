namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Prestación consolidada (tabla PRESTACIONCONSOLIDADA_TFM).
    /// </summary>
    public class PrestacionConsolidada_MFM
    {
        public decimal CODPRESTACIONCONSOLIDADA { get; set; }
    }
}
