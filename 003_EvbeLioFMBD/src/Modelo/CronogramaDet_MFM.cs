namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Detalle de un cronograma (tabla CRONOGRAMADET_TFM).
    /// </summary>
    public class CronogramaDet_MFM
    {
        public decimal CODCRONOGRAMA { get; set; }

        public decimal CONSECUTIVO { get; set; }
    }
}
