/*
 * Selection list over Vinculacion_VIPP limited to the vinculaciones of one employee, whose code is
 * appended to Condicion as a number.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class VinculacionesLsSel2 : LsSel
    {
        public VinculacionesLsSel2(Motor MotorBD, Boolean AgregarItemTodo, long CodEmpleado)
            : base(MotorBD, "Vinculacion_VIPP", "NumVinculacion", "Vinculacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            Condicion = "CodEmpleado =" + CodEmpleado.ToString();
        }
    }
}
