/*
 * Passes the table ActoAdministrativo_TH and the columns CodActoAdministrativo and
 * ActoAdministrativo to the LsSel base with false, then stores the caller's AgregarItemTodo.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    public class ActoAdministrativoLsSel : LsSel
    {
        public ActoAdministrativoLsSel(Motor MotorBD, Boolean AgregarItemTodo) : base(MotorBD, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
