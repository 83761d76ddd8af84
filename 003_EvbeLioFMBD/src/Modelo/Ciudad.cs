/*
 * Holds a city's code and name together with its department's code and name.
 */
namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Ciudad con su departamento.
    /// </summary>
    public class Ciudad
    {
        public decimal CODCIUDAD { get; set; }

        public string CIUDAD { get; set; }

        public decimal CODDEPARTAMENTO { get; set; }

        public string DEPARTAMENTO { get; set; }
    }
}
