namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Archivo generado para un cronograma, por petición (tabla CRONOGRAMAARCHIVODET_TFM).
    /// </summary>
    public class CronogramaArchivoDet_MFM
    {
        public decimal CODCRONOGRAMA { get; set; }

        public decimal CODPETICIONPADRE { get; set; }

        public decimal CODPETICIONHIJO { get; set; }
    }
}
