/*
 * Selection list of frequencies from Frecuencia_TCL, coded by CodFrecuencia and described by
 * Frecuencia, with the caller choosing AgregarItemTodo.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class FrecuenciaLsSel : LsSel
    {
        public FrecuenciaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Frecuencia_TCL", "CodFrecuencia", "Frecuencia", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
