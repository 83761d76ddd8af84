/*
 * Dependency type given as a decimal code and a name, with a decimal OPCIONES value.
 */
namespace EvbeLio.EO.Modelo
{
    public class DependenciaTipo_MEO
    {
        public decimal CODDEPENDENCIATIPO { get; set; }
        public string DEPENDENCIATIPO { get; set; }
        public decimal OPCIONES { get; set; }
    }
}
