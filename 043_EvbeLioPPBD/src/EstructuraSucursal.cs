/*
 * Selection list over Sucursal_tpp using codsucursal and sucursal; the caller's AgregarItemTodo
 * flag is copied to the base.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class EstructuraSucursal:LsSel
    {
        public EstructuraSucursal(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Sucursal_tpp", "codsucursal", "sucursal", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
