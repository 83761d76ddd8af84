using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;


namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Lista select para la tabla NivelConsecuencia
    /// </summary>
    public class NivelConsecuenciaLsSel : LsSel
    {

        /// <summary>
        /// Constructor de la clase, Nivel de Consecuencia puede llevar Item de Todo
        /// </summary>
        /// <param name="motor">Instancia de la clase Motor.</param>
        /// <param name="agregarItemTodo">Indica si se debe agregar un item para la opción todo</param>
        public NivelConsecuenciaLsSel(EVROLIN.HG.BD.Motor motor, bool agregarItemTodo)
            : base(motor, "NivelConsecuencia_TSO",
            "CodNivelConsecuencia", "NivelConsecuencia", false)
        {
            // Set after the base constructor has run. The list shows the NivelConsecuencia name
            // keyed by CodNivelConsecuencia.
            AgregarItemTodo = agregarItemTodo;
        }
    }

    /// <summary>
    /// Lista select para la tabla NivelConsecuencia que me muestra solo el valor
    /// </summary>
    public class NivelConsecuenciaValorLsSel : LsSel
    {
        /// <summary>
        /// Constructor de la clase, Nivel de Consecuencia puede llevar Item de Todo
        /// </summary>
        /// <param name="motor">Instancia de la clase Motor.</param>
        /// <param name="agregarItemTodo">Indica si se debe agregar un item para la opción todo</param>
        public NivelConsecuenciaValorLsSel(EVROLIN.HG.BD.Motor motor, bool agregarItemTodo)
            : base(motor, "NivelConsecuencia_TSO",
            "CodNivelConsecuencia", "Valor", false)
        {
            // Shows the raw Valor column. Unlike the deficiency value list, a 0 is shown as it is,
            // not as empty text.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
