/*
 * Holds an account type as a string code and its description.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CuentaTipo_MPE_TO
    {
        public string CODCUENTATIPO { get; set; }
        public string CUENTATIPO { get; set; }
    }
}
