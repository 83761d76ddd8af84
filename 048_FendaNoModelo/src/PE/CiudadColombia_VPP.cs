/*
 * Holds a decimal city code with two name strings, CIUDAD and CIUDADEXT.
 */
namespace FendaNo.Modelo.PE
{
    public class CiudadColombia_VPP
    {
        public decimal CODCIUDAD { get; set; }
        public string CIUDAD { get; set; }
        public string CIUDADEXT { get; set; }
    }
}
