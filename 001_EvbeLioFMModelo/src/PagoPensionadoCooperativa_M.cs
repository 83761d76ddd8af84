namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// One cooperative's total in a pension payroll, as read by CronogramaPensionadoBD's
    /// query before it becomes a PagoPensionadoCooperativa_MFM.
    /// </summary>
    public class PagoPensionadoCooperativa_M
    {
        public string CODNOMINA { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal NUMERODOCUMENTO { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public string CODTIPOCUENTA { get; set; }
        public string NUMEROCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public decimal? CODBANCOSUCURSAL { get; set; }
        public decimal VALOR { get; set; }
    }
}
