/*
 * Lists CodFactorRiesgo and FactorRiesgo from FactorRiesgo_TSS, keeping rows whose codgruporiesgo
 * equals codClasificacion.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class PeligroXClasificacionLsSel : LsSel
    {
        public PeligroXClasificacionLsSel(Motor motor, bool AgregarItemTodo, decimal codClasificacion) : base(motor, "FactorRiesgo_TSS", "CodFactorRiesgo", "FactorRiesgo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            this.Condicion = "codgruporiesgo = " + codClasificacion;
        }
    }
}
