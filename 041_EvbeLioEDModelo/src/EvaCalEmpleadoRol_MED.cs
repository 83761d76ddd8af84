/*
 * Upper-case record tying a CODATRIBUTO to CODEVALUACIONEMPLEADOROL, with three nullable ratings
 * that stay null until set.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaCalEmpleadoRol_MED
    {
        public decimal CODEVACALEMPLEADOROL { get; set; }
        public decimal CODEVALUACIONEMPLEADOROL { get; set; }
        public decimal CODATRIBUTO { get; set; }
        public decimal? CALIFICACION1 { get; set; }
        public decimal? CALIFICACION2 { get; set; }
        public decimal? CALIFICACION3 { get; set; }

    }
}
