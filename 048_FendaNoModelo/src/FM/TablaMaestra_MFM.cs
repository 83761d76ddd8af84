/*
 * Pairs a string CODTABLA with a TABLA name; both start null.
 */
namespace FendaNo.Modelo.FM
{
    public class TablaMaestra_MFM
    {
        public string CODTABLA { get; set; }
        public string TABLA { get; set; }
    }
}
