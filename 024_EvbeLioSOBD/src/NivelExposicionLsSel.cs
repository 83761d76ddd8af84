using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;


namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Lista select para la tabla NivelExposicion
    /// </summary>
    public class NivelExposicionLsSel : LsSel
    {
        /// <summary>
        /// Constructor de la clase, Nivel de Exposición puede llevar Item de Todo
        /// </summary>
        /// <param name="motor">Instancia de la clase Motor.</param>
        /// <param name="agregarItemTodo">Indica si se debe agregar un item para la opción todo</param>
        public NivelExposicionLsSel(EVROLIN.HG.BD.Motor motor, bool agregarItemTodo)
            : base(motor, "NivelExposicion_TSO", "CodNivelExposicion", "NivelExposicion", false)
        {
            // Set after the base constructor has run. The list shows the NivelExposicion name
            // keyed by CodNivelExposicion.
            AgregarItemTodo = agregarItemTodo;
        }
    }

    /// <summary>
    /// Lista select para la tabla NivelExposicion que me muestra solo el valor
    /// </summary>
    public class NivelExposicionValorLsSel : LsSel
    {
        /// <summary>
        /// Constructor de la clase, Nivel de Exposición puede llevar Item de Todo
        /// </summary>
        /// <param name="motor">Instancia de la clase Motor.</param>
        /// <param name="agregarItemTodo">Indica si se debe agregar un item para la opción todo</param>
        public NivelExposicionValorLsSel(EVROLIN.HG.BD.Motor motor,bool agregarItemTodo)
            : base(motor, "NivelExposicion_TSO", "CodNivelExposicion", "Valor", false)
        {
            // Shows the raw Valor column. Unlike the deficiency value list, a 0 is shown as it is,
            // not as empty text.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
