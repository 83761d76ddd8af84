/*
 * Row shape for one free-text observation on a novedad, keyed by CODNOVEDAD and CODOBSERVACION,
 * with user and timestamp.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadObservacion_MFM
    {
        public decimal CODNOVEDAD { get; set; }
        public decimal CODOBSERVACION { get; set; }
        public string OBSERVACION { get; set; }
        public string USUARIO { get; set; }
        public System.DateTime FECHA { get; set; }
    }
}
