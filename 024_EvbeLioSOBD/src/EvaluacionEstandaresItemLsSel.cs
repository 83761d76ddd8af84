/*
 * Lists the items of one criterion that are still unanswered in a given evaluation.
 */
using EVROLIN.HG.BD;
using System;
using System.Linq;

namespace EvbeLio.SO.BD
{
    public class EvaluacionEstandaresItemLsSel : LsSel
    {
        public EvaluacionEstandaresItemLsSel(Motor motor, bool bAgregarSeleccionar, string codeCriterio, String codDiagnostico)
            : base(motor, "DIAGNOSTICOITEM_TSS", "CODITEM", "NOMBREITEM", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
            // Set after the base constructor, which got no filter: it excludes each CODITEM
            // already present in diagnosticorespuesta_tss for codDiagnostico and keeps only
            // codeCriterio's items.
            Condicion = " CODITEM not in " +
                "(select distinct coditem from diagnosticorespuesta_tss where codevaluacion = " + Motor.Sql.Cadena(codDiagnostico) + ") " +
                "and CODCRITERIO=" + Motor.Sql.Cadena(codeCriterio);
        }
    }
}
