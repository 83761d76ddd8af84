/*
 * Reads one description column from any table by building a SELECT on a code column and value,
 * optionally narrowed by an extra condition, and returns the scalar as text.
 */
using EVROLIN.HG.BD;
using System;

namespace EvbeLio.PE.BD
{
    public class ClasesGeneralesBD : BaseBD
    {
        public ClasesGeneralesBD(Motor MotorBD) : base(MotorBD) { }

        public string ObtenerDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, string condicionAdicional = "")
        {
            // Parts are inserted verbatim, so a text valor must arrive already quoted; for
            // example, tabla X, campoCodigo C and valor 5 give SELECT D FROM X WHERE C = 5.
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2} = {3}", campoDescripcion, tabla, campoCodigo, valor);
            if (!string.IsNullOrEmpty(condicionAdicional)) sql += " AND " + condicionAdicional;
            return Motor.LeerEscalar(sql, String.Empty).ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }
    }
}
