/*
 * Builds a selection list over the Actividad_VIBS view, keyed by CodActividad and showing
 * Actividad, with AgregarItemTodo taken from the caller.
 */
using EVROLIN.HG.BD;



namespace EvbeLio.BS.BD

{
  /// <summary>

  /// Summary description for Actividad_LsSel_BD.

  /// </summary>

  public class ActividadLsSel : LsSel

  {



    public ActividadLsSel(Motor MotorBD, bool AgregarItemTodo)

      : base(MotorBD, "Actividad_VIBS", "CodActividad", "Actividad", false)

    {

      base.AgregarItemTodo = AgregarItemTodo;

    }



  }

}
