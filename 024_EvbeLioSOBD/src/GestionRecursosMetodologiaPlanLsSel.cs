/*
 * Lists METODOLOGIA values from ACTIVIDADCRONOGRAMA_TSO for one plan and one activity, both values
 * passed through Motor.Sql.Cadena and joined with AND into the filter.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class GestionRecursosMetodologiaPlanLsSel : LsSel
    {
        public GestionRecursosMetodologiaPlanLsSel(Motor motor, bool bAgregarSeleccionar, string condicion, string condicion2)
            : base(motor, "ACTIVIDADCRONOGRAMA_TSO", "CODACTIVIDAD", "METODOLOGIA", "CODPLANSEGSALTRABAJO = " + motor.Sql.Cadena(condicion) + " AND ACTIVIDAD = "+motor.Sql.Cadena(condicion2)+"", "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
