/*
 * Defines a list-selection source over TipoInconsistencia_TPP using its code and description
 * columns, with an optional "all" item.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    ///<summary>
    ///LsSel para la tabla TipoInconsistencia_TPP  
    ///</summary>
    public class TipoInconsistenciasLsSel : LsSel
    {
        public TipoInconsistenciasLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "TipoInconsistencia_TPP", "CodTipoInconsistencia", "TipoInconsistencia", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
