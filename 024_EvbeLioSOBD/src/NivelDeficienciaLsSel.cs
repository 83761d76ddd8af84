using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;


namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Lista select para la tabla NivelDeficiencia
    /// </summary>
    public class NivelDeficienciaLsSel : LsSel
    {
        /// <summary>
        /// Constructor de la clase, Nivel de Deficiencia puede llevar Item de Todo
        /// </summary>
        /// <param name="motor">Instancia de la clase Motor.</param>
        /// <param name="agregarItemTodo">Indica si se debe agregar un item para la opción todo</param>
        public NivelDeficienciaLsSel(EVROLIN.HG.BD.Motor motor, bool agregarItemTodo)
            : base(motor, "NivelDeficiencia_TSO",
            "CodNivelDeficiencia", "NivelDeficiencia", false)
        {
            // Set after the base constructor has run. When true, an item for the "all" option is
            // added to the list.
            AgregarItemTodo = agregarItemTodo;
        }
    }


    /// <summary>
    /// Lista select para la tabla NivelDeficiencia que muestra solamente los valores
    /// </summary>
    public class NivelDeficienciaValorLsSel : LsSel
    {
        /// <summary>
        /// Constructor de la clase, Nivel de Deficiencia puede llevar Item de Todo
        /// </summary>
        /// <param name="motor">Instancia de la clase Motor.</param>
        /// <param name="agregarItemTodo">Indica si se debe agregar un item para la opción todo</param>
        public NivelDeficienciaValorLsSel(EVROLIN.HG.BD.Motor motor,bool agregarItemTodo)
            : base(motor, "NivelDeficiencia_TSO", "CodNivelDeficiencia", "CASE Valor WHEN 0 THEN '' ELSE CAST(Valor AS" + (motor.Certificado.TipoBD.Equals(EnumProveedorBD.OracleClient) ? " VARCHAR2(2) " : " VARCHAR(2) ") + ")END", false)
        {
            // The display column is a SQL expression: a Valor of 0 shows as empty text, and any
            // other Valor shows as text of up to two characters, so 10 shows as '10'. Oracle uses
            // VARCHAR2 and other providers use VARCHAR.
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
