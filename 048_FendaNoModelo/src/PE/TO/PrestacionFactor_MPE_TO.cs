/*
 * Pairs a factor code with its display text, both strings.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionFactor_MPE_TO
    {
        public string CODFACTOR { get; set; }
        public string FACTOR { get; set; }
    }
}
