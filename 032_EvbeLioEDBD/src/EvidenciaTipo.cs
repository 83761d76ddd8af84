/*
 * Subclass that passes the database engine and three fixed names to its base constructor.
 */
namespace EvbeLio.ED.BD
{
    public class EvidenciaTipo : EVROLIN.HG.BD.LsSel
    {
        public EvidenciaTipo(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "EvidenciaTipo_TED", "CodEvidenciaTipo", "EvidenciaTipo", false)
        {
            // Applied after the base constructor runs, whose last argument is always false.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
