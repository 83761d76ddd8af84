/*
 * Shows a fund by code and name, with its support file's stored name, original name and path.
 */
namespace FendaNo.Modelo.PE
{
    public class CuotasPartes_M
    {
        public decimal CODFONDO { get; set; }
        public string FONDO { get; set; }
        public string SOPORTENOMBRE { get; set; }
        public string SOPORTENOMBREORIGINAL { get; set; }
        public string SOPORTERUTA { get; set; }
    }
}
