/*
 * Pairs an account type code, held as a string, with its name.
 */
namespace FendaNo.Modelo.PE
{
    public class CuentaTipo_MPP
    {
        public string CODCUENTATIPO { get; set; }
        public string CUENTATIPO { get; set; }
    }
}
