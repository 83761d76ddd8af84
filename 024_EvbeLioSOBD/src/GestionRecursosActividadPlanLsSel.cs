/*
 * Lists the activities scheduled in one plan by joining ACTIVIDADCRONOGRAMA_TSO to
 * ACTIVIDADPLANSEGSAL_TSO; DISTINCT on the key column keeps an activity scheduled several times
 * from appearing more than once.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class GestionRecursosActividadPlanLsSel : LsSel
    {
        public GestionRecursosActividadPlanLsSel(Motor motor, bool bAgregarSeleccionar, string condicion)
            : base(motor, "ACTIVIDADCRONOGRAMA_TSO t1, ACTIVIDADPLANSEGSAL_TSO t2", "DISTINCT t2.CODACTIVIDAD", "t2.ACTIVIDAD", "t1.ACTIVIDAD = t2.CODACTIVIDAD AND t1.CODPLANSEGSALTRABAJO = "+motor.Sql.Cadena(condicion)+"", "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
