/*
 * Two forms of a conduct rating: the upper-case record holds only codes and a nullable rating,
 * while EvaCalEmpRolConducta adds the Conducta text and makes its link codes nullable as well.
 */
namespace EvbeLio.ED.Modelo
{
    public class EvaCalEmpRolConducta_MED
    {
        public decimal CODEVACALEMPROLCONDUCTA { get; set; }
        public decimal CODEVACALEMPLEADOROL { get; set; }
        public decimal CODCONDUCTA { get; set; }
        public decimal? CALIFICACION1 { get; set; }
    }

    public class EvaCalEmpRolConducta
    {
        public decimal CodConducta { get; set; }
        public string Conducta { get; set; }
        public decimal? CodEvaCalEmpRolConducta { get; set; }
        public decimal? CodEvaCalEmpleadoRol { get; set; }
        public decimal? Calificacion1 { get; set; }
    }
}
