/*
 * One report record with its code, name and text ACTIVO flag.
 */
namespace FendaNo.Modelo.AH
{
    public class Reporte_MFM
    {
        public decimal CODREPORTE { get; set; }
        public string REPORTE { get; set; }
        public string ACTIVO { get; set; }
    }
}
