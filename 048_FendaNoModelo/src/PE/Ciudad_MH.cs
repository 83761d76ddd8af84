/*
 * Holds a city code and name, linked to Departamento_MH through CODDEPARTAMENTO.
 */
namespace FendaNo.Modelo.PE
{
    public class Ciudad_MH
    {
        public decimal CODCIUDAD { get; set; }
        public string CIUDAD { get; set; }
        public decimal CODDEPARTAMENTO { get; set; }
    }
}
