/*
 * Pairs a dependency code with the code of the dependency that governs it.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class DependenciaGobiernaXTipo_TO
    {
        public string CODDEPENDENCIA { get; set; }
        public string CODDEPENDENCIAGOBIERNA { get; set; }
    }
}
