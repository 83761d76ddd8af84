/*
 * Selection list over Vinculacion_TPP that shows each NumVinculacion by its FechaIngresoEmpresa.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    public class VinculacionLsSel : LsSel
    {
        public VinculacionLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Vinculacion_TPP V", "NumVinculacion", "FechaIngresoEmpresa", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
