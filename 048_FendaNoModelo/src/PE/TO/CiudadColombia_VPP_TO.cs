/*
 * Holds a city code with two name strings, CIUDAD and CIUDADEXT.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CiudadColombia_VPP_TO
    {
        public decimal CODCIUDAD { get; set; }
        public string CIUDAD { get; set; }
        public string CIUDADEXT { get; set; }
    }
}
