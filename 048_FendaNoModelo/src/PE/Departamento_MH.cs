/*
 * Pairs a department code with its name; Ciudad_MH refers to it through CODDEPARTAMENTO.
 */
namespace FendaNo.Modelo.PE
{
    public class Departamento_MH
    {
        public decimal CODDEPARTAMENTO { get; set; }
        public string DEPARTAMENTO { get; set; }
    }
}
