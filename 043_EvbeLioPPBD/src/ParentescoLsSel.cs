/*
 * Specializes LsSel by passing the fixed strings "Parentesco_TPP", "CodParentesco", "Parentesco"
 * and false to its constructor.
 */
namespace EvbeLio.PP.BD
{
    public class ParentescoLsSel:EVROLIN.HG.BD.LsSel
    {
        public ParentescoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
                   : base(MotorBD, "Parentesco_TPP", "CodParentesco", "Parentesco", false)
        {
            // This runs after the base constructor, so that constructor cannot see the caller's
            // value.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
