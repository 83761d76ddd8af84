using System;
using System.Linq;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla GRADODISCAPACIDAD_TPP
    /// </summary>
    public class GradoDiscapacidadLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="motor">Motor de BD.</param>
        /// <param name="agregarSeleccionar">Agregar item Seleccionar.</param>
        /// <param name="agregarTodo">Agregar item Todo.</param>
        /// <param name="agregarNinguno">Agregar item ninguno.</param>
        /// <param name="condicion">Condicion del from.</param>
        public GradoDiscapacidadLsSel(Motor motor, bool agregarSeleccionar = false, bool agregarTodo = false, bool agregarNinguno = false, String condicion = "") : base(motor, "GRADODISCAPACIDAD_TPP", "CODGRADODISCAPACIDAD", "GRADODISCAPACIDAD", condicion, "GRADODISCAPACIDAD", false)
        {
            AgregarSeleccionar = agregarSeleccionar;
            AgregarItemTodo = agregarTodo;
            // Because this runs after the base constructor, the base constructor itself cannot see
            // any of the three caller choices.
            AgregarItemNinguno = agregarNinguno;
        }
    }
}
