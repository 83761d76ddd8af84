using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla TIPODISCAPACIDAD_TPP
    /// </summary>
    public class TipoDiscapacidadLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="motor">Motor de BD.</param>
        /// <param name="agregarSeleccionar">Agregar item Seleccionar.</param>
        /// <param name="agregarTodo">Agregar item Todo.</param>
        /// <param name="agregarNinguno">Agregar item ninguno.</param>
        /// <param name="condicion">Condicion del from.</param>
        public TipoDiscapacidadLsSel(Motor motor, bool agregarSeleccionar = false, bool agregarTodo = false, bool agregarNinguno = false, String condicion = "") : base(motor, "TIPODISCAPACIDAD_TPP", "CODTIPODISCAPACIDAD", "TIPODISCAPACIDAD", condicion, "TIPODISCAPACIDAD", false)
        {
            // The three flags are independent, and nothing here stops more than one from being
            // set; with every default, no extra item is requested.
            AgregarSeleccionar = agregarSeleccionar;
            AgregarItemTodo = agregarTodo;
            // All three are assigned in the body, so during the base constructor each flag still
            // holds its default.
            AgregarItemNinguno = agregarNinguno;
        }
    }
}
