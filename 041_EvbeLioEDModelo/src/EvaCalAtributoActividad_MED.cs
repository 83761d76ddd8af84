/*
 * Upper-case record linking one ACTIVIDAD text to a CODATRIBUTO within an evaluation, employee and
 * sequence, under its own CODEVACALATRIBUTOACTIVIDAD key.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaCalAtributoActividad_MED
    {
        public decimal CODEVACALATRIBUTOACTIVIDAD { get; set; }
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }

        public decimal SECUENCIA { get; set; }
        public decimal CODATRIBUTO { get; set; }
        public string ACTIVIDAD { get; set; }
    }
}
