/*
 * Holds a factor code and name with a Modo text field.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionFactor_M
    {
        public string CodFactor { get; set; }
        public string Factor { get; set; }
        public string Modo { get; set; }
    }
}
