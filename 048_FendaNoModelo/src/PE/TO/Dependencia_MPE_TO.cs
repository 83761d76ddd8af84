/*
 * Holds a dependency with a string code, a name and an alternate code.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class Dependencia_MPE_TO
    {
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODALTERNO { get; set; }
    }
}
