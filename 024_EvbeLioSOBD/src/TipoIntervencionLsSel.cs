/*
 * Binds LsSel to the fixed names TipoIntervencion_TSO, CodTipoIntervencion and TipoIntervencion;
 * callers set only AgregarItemTodo.
 */
using EVROLIN.HG.BD;
using System.Data.SqlClient;

namespace EvbeLio.SO.BD
{
    public class TipoIntervencionLsSel : LsSel
    {
        public TipoIntervencionLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TipoIntervencion_TSO", "CodTipoIntervencion",
            "TipoIntervencion", false)
        {
            AgregarItemTodo = agregarItemTodo;
        }
    }
}
