/*
 * Configures the base LsSel with table Resultado_TBS and columns CodResultado and Resultado;
 * unlike CodActividadLsSel, it takes no Condicion.
 */
using System.Data.SqlClient;

namespace EvbeLio.BS.BD
{
    public class ResultadoLsSel : EVROLIN.HG.BD.LsSel
    {
        public ResultadoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "Resultado_TBS", "CodResultado", "Resultado", false)
        {
            // The properties are set only after the base constructor has run.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
