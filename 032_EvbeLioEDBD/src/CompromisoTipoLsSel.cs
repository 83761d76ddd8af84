/*
 * Configures the base LsSel over CompromisoTipo_Ted with columns CodCompromisoTipo and
 * CompromisoTipo; the second constructor also sets Condicion to a not-equal test on one code.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public class CompromisoTipoLsSel : LsSel
    {

        // Constructor de la clase
        public CompromisoTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "CompromisoTipo_Ted", "CodCompromisoTipo", "CompromisoTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        public CompromisoTipoLsSel(Motor MotorBD, bool AgregarItemTodo, decimal CodCompromisoTipo)
            : base(MotorBD, "CompromisoTipo_Ted", "CodCompromisoTipo", "CompromisoTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // For CodCompromisoTipo 3 this yields the text CodCompromisoTipo<>3, replacing any
            // earlier Condicion value.
            this.Condicion = "CodCompromisoTipo<>" + CodCompromisoTipo.ToString();
        }
    }
}
