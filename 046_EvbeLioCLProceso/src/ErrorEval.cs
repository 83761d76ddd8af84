/*
 * Carries one error entry as six public mutable fields: a type, employee, concept, scheme and
 * formula-group codes, and a message.
 */
namespace EvbeLio.CL.Proceso
{
    public class ErrorEval
    {
        public string Tipo;
        public decimal CodEmpleado;
        public string CodConcepto;
        public decimal CodEsquema;
        public decimal CodFormulaGrupo;
        public string Error;


        /// <summary>
        /// Copies each argument into its matching field unchecked, so null strings stay null.
        /// </summary>
        public ErrorEval(string Tipo, decimal CodEmpleado, string CodConcepto, decimal CodEsquema, decimal CodFormulaGrupo, string Error)
        {
            this.Tipo = Tipo;
            this.CodEmpleado = CodEmpleado;
            this.CodConcepto = CodConcepto;
            this.CodEsquema = CodEsquema;
            this.CodFormulaGrupo = CodFormulaGrupo;
            this.Error = Error;

        }
    }
}
