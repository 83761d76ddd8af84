/*
 * Period selection list over DotacionEntregaPeriodo_VICL, sorted by its first column descending,
 * with an optional entry for all items.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class DotacionEntregaPeriodoLsSel : EVROLIN.HG.BD.LsSel
    {
        public DotacionEntregaPeriodoLsSel(Motor MotorBD,
            bool AgregarItemTodo)
            : base(MotorBD, @"DotacionEntregaPeriodo_VICL", "Periodo", "Periodo", false) {

            base.AgregarItemTodo = AgregarItemTodo;
            ColsOrden = @" 1 desc";

        }

    }
}
