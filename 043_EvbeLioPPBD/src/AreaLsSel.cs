using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class AreaLsSel : LsSel
    {
        /// <summary>
        /// Pick list of areas from Area_TPP, coded by CodArea.
        /// </summary>
        public AreaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Area_TPP", "CodArea", "Area", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
