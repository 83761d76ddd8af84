/*
 * Decimal code with its name and an ACTIVO flag held as a string, not a bool.
 */
namespace FendaNo.Modelo.PE
{
    public class JuzgadoTutela_MPE
    {
        public decimal CODJUZGADO { get; set; }
        public string JUZGADO { get; set; }
        public string ACTIVO { get; set; }
    }
}
