/*
 * Configures an LsSel over TIPOENTIDADEXPIDE_TSS, optionally filtered on Activa.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD
{
    public class EntidadExpideLsSel : LsSel
    {
        public EntidadExpideLsSel(Motor MotorBD, bool AgregarItemTodo, string Activa="") : base(MotorBD, "TIPOENTIDADEXPIDE_TSS", "CODTIPOENTIDADEXPIDE", "TIPOENTIDADEXPIDE", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            if (Activa != "")
                Condicion = "Activa =" + Motor.Sql.Cadena(Activa);
            // ColsOrden is set whether or not Activa filters the rows.
            ColsOrden = "Activa";
        }
    }
}
