/*
 * Lists CodActividad and Actividad from ActividadXZona_TSO, limited by Condicion to rows whose
 * codzona equals codZona passed through motor.Sql.Cadena.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class ActividadXZonaLsSel : LsSel
    {
        public ActividadXZonaLsSel(Motor motor, bool agregarItemTodo, string codZona) : base(motor, "ActividadXZona_TSO", "CodActividad", "Actividad", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
            this.Condicion = "codzona = " + motor.Sql.Cadena(codZona);
        }
    }
}
