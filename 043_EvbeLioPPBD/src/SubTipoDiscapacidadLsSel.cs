using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla SUBTIPODISCAPACIDAD_TPP
    /// </summary>
    public class SubTipoDiscapacidadLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="motor">Motor de BD.</param>
        /// <param name="agregarSeleccionar">Agregar item Seleccionar.</param>
        /// <param name="agregarTodo">Agregar item Todo.</param>
        /// <param name="agregarNinguno">Agregar item ninguno.</param>
        /// <param name="condicion">Condicion del from.</param>
        public SubTipoDiscapacidadLsSel(Motor motor, bool agregarSeleccionar = false, bool agregarTodo = false, bool agregarNinguno = false, String condicion = "") : base(motor, "SUBTIPODISCAPACIDAD_TPP", "CODSUBTIPODISCAPACIDAD", "SUBTIPODISCAPACIDAD", condicion, "SUBTIPODISCAPACIDAD", false)
        {
            // With all optional arguments left out, no extra item is requested and condicion is
            // passed on as an empty string.
            AgregarSeleccionar = agregarSeleccionar;
            AgregarItemTodo = agregarTodo;
            // These assignments come after base construction, so only later calls on this instance
            // reflect the caller's flags.
            AgregarItemNinguno = agregarNinguno;
        }
    }
}
