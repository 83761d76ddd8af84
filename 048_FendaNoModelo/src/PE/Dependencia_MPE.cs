/*
 * Holds a string code with its DEPENDENCIA name and a CODALTERNO string.
 */
namespace FendaNo.Modelo.PE
{
    public class Dependencia_MPE
    {
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODALTERNO { get; set; }
    }
}
