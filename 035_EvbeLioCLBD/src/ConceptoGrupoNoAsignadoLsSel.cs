/*
 * Lists the concepts not yet in the given group, using not exists on ConceptoGrupoDet_TCl, with no
 * all-items entry.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
public class ConceptoGrupoNoAsignadoLsSel : LsSel
    {

			public ConceptoGrupoNoAsignadoLsSel(Motor MotorBD, string CodConceptoGrupo):base(MotorBD,"Concepto_TCL C","CodConcepto","Concepto",false)
			{
                               
        AgregarItemTodo = false;
		 
				String Condicion;
		 
				// This relies on the alias C from the base table string; together with the
				// assigned list it splits Concepto_TCL for one group.
				Condicion = " not exists (Select * From ConceptoGrupoDet_TCl CG "+
                            " Where C.CodConcepto = CG.CodConcepto "+
				            " and CodConceptoGrupo = " + Motor.Sql.Cadena(CodConceptoGrupo) + ")";
		 
				base.Condicion = Condicion;
	        }
    }
}
