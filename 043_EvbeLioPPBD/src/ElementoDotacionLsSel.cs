/*
 * Hands LsSel the ElementoDotacion_TPP name, the CodElementoDotacion and ElementoDotacion names
 * and false, then copies the caller's AgregarItemTodo flag.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class ElementoDotacionLsSel : LsSel
    {
        public ElementoDotacionLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "ElementoDotacion_TPP", "CodElementoDotacion", "ElementoDotacion", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
