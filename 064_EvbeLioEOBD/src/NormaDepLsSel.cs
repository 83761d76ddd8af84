/*
 * Passes Norma_TH, CodNorma and Norma to the LsSel base with false, then stores AgregarItemTodo.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    public class NormaDepLsSel : LsSel
    {
        public NormaDepLsSel(Motor MotorBD, Boolean AgregarItemTodo) : base(MotorBD, "Norma_TH", "CodNorma", "Norma", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
