/*
 * Row shape for one error message logged against a novedad, with its own key, timestamp and user.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadError_MFM
    {
        public decimal CODNOVEDADERROR { get; set; }
        public decimal CODNOVEDAD { get; set; }
        public string MENSAJE { get; set; }
        public System.DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
