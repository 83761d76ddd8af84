/*
 * Finds the pension type of a person by document type and number. It joins the pensioner rows to
 * the employee rows and keeps only the one with the highest link number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionBD
    {
        /// <summary>Tipo de pensión del pensionado más reciente del documento (solo CODPENSIONTIPO); null si no es pensionado</summary>
        public Pensionado_MPP ObtenerPensionPensionado(decimal codTipoDocumento, string numDocumento)
        {
            var parametros = new List<object>();
            // Both values go in as EF parameters, and ORDER BY NUMVINCULACION DESC puts the newest
            // link first. When the person has several links, only that one counts.
            string consulta = "SELECT PE.CODPENSIONTIPO FROM PENSIONADO_TPP PE INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = PE.CODEMPLEADO WHERE E.CODTIPODOCUMENTO = "
                + Motor.CrearParamEF(parametros, codTipoDocumento) + " AND E.NUMDOCUMENTO = " + Motor.CrearParamEF(parametros, numDocumento) + " ORDER BY PE.NUMVINCULACION DESC";
            decimal? codPensionTipo = _contexto.Database.SqlQuery<decimal?>(consulta, parametros.ToArray()).FirstOrDefault();
            // No matching row gives null from FirstOrDefault, and so does a row whose
            // CODPENSIONTIPO is NULL; either way the method returns null, not an empty model.
            return codPensionTipo == null ? null : new Pensionado_MPP { CODPENSIONTIPO = codPensionTipo.Value };
        }
    }
}
