using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class EsquemaLsSel : LsSel
    {
        /// <summary>
        /// Pick list of schemes from Esquema_TCL, coded by CodEsquema.
        /// </summary>
        public EsquemaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Esquema_TCL", "CodEsquema", "Esquema", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
