/*
 * Row shape for one observation on a novedad's document type, with its own key, text, timestamp,
 * user and PeriodoPago string.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadDocumentoObs_MFM
    {
        public decimal CODNOVEDADDOCUMENTOOBS { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public System.DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public string PERIODOPAGO { get; set; }
    }
}
