/*
 * A selection list over ConceptoGrupo_VICL keyed by CodConceptoGrupo, where the caller decides
 * whether the all-items entry is added.
 */
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class ConceptoGrupoLsSel : LsSel
    {
        public ConceptoGrupoLsSel(Motor MotorBD,bool AgregarItemTodo):base(MotorBD,"ConceptoGrupo_VICL","CodConceptoGrupo","ConceptoGrupo",false)
        {
		        base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
