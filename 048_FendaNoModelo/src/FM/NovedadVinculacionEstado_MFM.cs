/*
 * Lookup pair of a vinculación state code and its text.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadVinculacionEstado_MFM
    {
        public decimal CODNOVEDADVINCULACIONESTADO { get; set; }
        public string NOVEDADVINCULACIONESTADO { get; set; }
    }
}
