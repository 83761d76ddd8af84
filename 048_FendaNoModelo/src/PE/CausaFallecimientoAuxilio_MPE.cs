/*
 * Holds one code with its text, both named in uppercase.
 */
namespace FendaNo.Modelo.PE
{
    public class CausaFallecimientoAuxilio_MPE
    {
        public decimal CODCAUSAFALLECIMIENTO { get; set; }
        public string CAUSAFALLECIMIENTO { get; set; }
    }
}
