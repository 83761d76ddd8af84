/*
 * Lists the concepts in Concepto_TCL that belong to one concept group, using an exists subquery on
 * ConceptoGrupoDet_TCl, with no all-items entry.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    public class ConceptoGrupoAsignadoLsSel : LsSel
    {

			public ConceptoGrupoAsignadoLsSel(Motor MotorBD, string CodConceptoGrupo):base(MotorBD,"Concepto_TCL C","CodConcepto","Concepto",false)
			{
                               
        AgregarItemTodo = false;
		 
				String Condicion;
		 
				// The subquery uses the outer alias C set in the base table string "Concepto_TCL
				// C", so the two must change together; the group code is put into the SQL text
				// through Motor.Sql.Cadena rather than as a parameter.
				Condicion = " exists (Select * From ConceptoGrupoDet_TCl CG "+
                            " Where C.CodConcepto = CG.CodConcepto "+
				            " and CodConceptoGrupo = " + Motor.Sql.Cadena(CodConceptoGrupo) + ")";
		 
				base.Condicion = Condicion;
	        }
    }

}
