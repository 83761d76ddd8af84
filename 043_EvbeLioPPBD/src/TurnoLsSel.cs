using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class TurnoLsSel : LsSel
    {
        /// <summary>
        /// Pick list of shifts from Turno_TPP, coded by CodTurno.
        /// </summary>
        public TurnoLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Turno_TPP", "CodTurno", "Turno", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
