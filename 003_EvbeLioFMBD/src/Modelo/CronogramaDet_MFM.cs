namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Detalle de un cronograma (tabla CRONOGRAMADET_TFM): one batch of a schedule's payment report, with the
    /// NUMVINCULACION range it covers and its state (T terminado, E error).
    /// </summary>
    public class CronogramaDet_MFM
    {
        public decimal CODCRONOGRAMA { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public decimal CANTIDAD { get; set; }

        public decimal NUMVINCULACIONINI { get; set; }

        public decimal NUMVINCULACIONFIN { get; set; }

        public string ESTADO { get; set; }

        public string MENSAJE { get; set; }

        public System.DateTime? FECHA { get; set; }
    }
}
