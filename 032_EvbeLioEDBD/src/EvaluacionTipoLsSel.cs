/*
 * Builds LsSel lists of evaluation types in three ways: from a text list of codes turned into an
 * IN filter on EvaluacionTipo_TED, from that same filter with one code excluded, or from one class
 * code through the EVALUACIONCLASETIPO_VED view.
 */
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
   public class EvaluacionTipoLsSel : LsSel
    {
       public EvaluacionTipoLsSel(Motor MotorBD, bool AgregarItemTodo, string CodigoClase)
                : base(MotorBD, "EvaluacionTipo_TED", "CodEvaluacionTipo", "EvaluacionTipo", " CodEvaluacionTipo in (" + SoloCodigos(CodigoClase.ToString()) + ")", "", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }

        public EvaluacionTipoLsSel(Motor MotorBD, bool AgregarItemTodo, string CodigoClase,decimal CodTipo)
                : base(MotorBD, "EvaluacionTipo_TED", "CodEvaluacionTipo", "EvaluacionTipo", " CodEvaluacionTipo in (" + SoloCodigos(CodigoClase.ToString()) + ")", "", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Appends an exclusion to the inherited condition, so CodTipo 7 adds " and
            // codevaluaciontipo <>7", while a fractional value such as 7.5 makes int.Parse throw.
            this.Condicion = this.Condicion + " and codevaluaciontipo <>"+ int.Parse(CodTipo.ToString()).ToString();
        }

        public EvaluacionTipoLsSel(Motor MotorBD, bool AgregarItemTodo, int CodigoClase)
                : base(MotorBD, "EVALUACIONCLASETIPO_VED", "CODEVALUACIONTIPO", "EVALUACIONTIPO", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Assigns the condition outright, replacing whatever the base constructor left there.
            this.Condicion = "CODEVALUACIONCLASE = " + CodigoClase.ToString();
        }

        // Deja solo los caracteres validos de una lista de codigos numericos
        private static string SoloCodigos(string codigos)
        {
            // Keeps only digits, commas, spaces, dots and minus signs, so "1, 2;x" becomes "1, 2"
            // inside the IN list.
            return new string(codigos.Where(c => char.IsDigit(c) || c == ',' || c == ' ' || c == '.' || c == '-').ToArray());
        }
    }
}
