/*
 * Passes the table DependenciaTipo_TEO and the columns CodDependenciaTipo and DependenciaTipo to
 * the LsSel base, then stores AgregarItemTodo.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    public class DependenciaLsSel : LsSel
    {
        public DependenciaLsSel(Motor MotorBD, Boolean AgregarItemTodo) : base(MotorBD, "DependenciaTipo_TEO", "CodDependenciaTipo", "DependenciaTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
