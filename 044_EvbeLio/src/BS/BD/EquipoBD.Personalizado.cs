/*
 * Adds two queries on Equipo_TBS for one activity: a quota check that compares the activity's
 * current team count with its ActividadCupo, and the next free CodEquipo. Each query is built by
 * appending the decimal code to the SQL text.
 */
using System.Data.SqlClient;



using EVROLIN.HG.BD;



namespace EvbeLio.BS.BD

{
  public partial class EquipoBD : BaseBD

  {

    #region custom



    public bool ControlCupoEquipos(decimal CodActividad)

    {

      string query = "Select count(*)Equipos from Equipo_TBS Where CodActividad = " + CodActividad.ToString();



      decimal vEquipos = decimal.Parse(Motor.LeerEscalar(query, 0).ToString());



      // An activity with no teams yet is accepted without its quota being read.
      if (vEquipos == 0)

        return true;



      query = "Select ActividadCupo From Actividad_TBS Where CodActividad=" + CodActividad.ToString();

      decimal vCupo = decimal.Parse(Motor.LeerEscalar(query, 0).ToString());



      if (vEquipos < vCupo)

        return true;

      else

        return false;

    }



    public decimal CalcularCodEquipo(decimal dActividad)

    {

      string selectSQL = "Select max(CodEquipo) from Equipo_TBS where CodActividad=";

      selectSQL += decimal.Parse(dActividad.ToString()).ToString();



      string strCodigoAct = Motor.LeerEscalar(selectSQL, "0").ToString();



      // The next code is the current maximum plus one, so a maximum of 4 gives 5.
      return decimal.Parse(strCodigoAct) + 1;

    }



    #endregion

  }

}
