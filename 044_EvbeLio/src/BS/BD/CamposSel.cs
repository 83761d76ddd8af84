/*
 * Two LsSel subclasses fix the strings passed to the base constructor, then store the caller's
 * AgregarItemTodo flag once base construction has finished.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    public class TipoProgramaLsSel : LsSel
    {

        public TipoProgramaLsSel(Motor MotorBD, bool AgregarItemTodo)
             : base(MotorBD, "ActividadGrupo_TBS", "CodActividadGrupo", "ActividadGrupo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    public class ModalidadAcademicaPLsSel : LsSel
    {

        /// <summary>
        /// Unlike TipoProgramaLsSel, this one also passes a filter string, ACTIVO = 'A', and a
        /// descending order on ModalidadAcademica.
        /// </summary>
        public ModalidadAcademicaPLsSel(Motor MotorBD, bool AgregarItemTodo)
             : base(MotorBD, "ModalidadAcademica_TPP", "CodModalidadAcademica", "ModalidadAcademica", "ACTIVO = 'A'", "ModalidadAcademica DESC", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
