/*
 * Links one CODDEPENDENCIA to another, CODDEPENDENCIAGOBIERNA, both held as strings.
 */
namespace FendaNo.Modelo.PE
{
    public class DependenciaGobiernaXTipo
    {
        public string CODDEPENDENCIA { get; set; }
        public string CODDEPENDENCIAGOBIERNA { get; set; }
    }
}
