/*
 * Sets up an LsSel over Vinculacion_VIPP (NumVinculacion, Vinculacion), restricted by Condicion to
 * one CodEmpleado, with the caller choosing AgregarItemTodo.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class VinculacionesLsSel2 : LsSel  
    {
        public VinculacionesLsSel2(Motor MotorBD, bool AgregarItemTodo, Int64 CodEmpleado) 
        :base(MotorBD,"Vinculacion_VIPP", "NumVinculacion", "Vinculacion", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            Condicion = "CodEmpleado =" + CodEmpleado.ToString();

        }
    }
}
