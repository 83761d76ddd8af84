/*
 * Reads and writes Equipo_TBS rows identified by the pair CodActividad and CodEquipo. The
 * constructor opens one connection and prepares parameterized insert, update, delete and select
 * commands that are reused on every call. Each write or read method builds an audit text, calls
 * Motor.Seguridad.Permiso with a letter (I, U, S or D), binds values by name, runs its command and
 * then records the operation with Motor.Auditoria.Pista. Seleccionar fills dsEquipo, which
 * DataSource exposes. CargarFiltro loads a joined, optionally filtered list that DataSourceFiltro
 * exposes. CargarGrid returns a command that holds only the filter clauses.
 */
using System.Data;


using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
  /// <summary>

  /// Esta clase provee el acceso a los datos del componente Equipo

  /// </summary>

  /// <remarks>

  /// <dl>

  /// <dt><b>Responsabilidades:</b></dt>

  /// <dd>Proveer una funcionalidad pï¿½blica para obtener, insertar, modificar o borrar informaciï¿½n</dd>

  /// <dd>de la tabla Equipo_TBS</dd>

  /// </dl>

  /// </remarks>

  public partial class EquipoBD : BaseBD

  {

    /// <summary>
    /// Holds what Seleccionar last loaded; DataSource reads its Equipo_TBS table.
    /// </summary>
    private EquipoDs dsEquipo;

    private IDbCommand dcIns;

    private IDbCommand dcUpd;

    private IDbCommand dcDel;

    private IDbCommand dcSel;

    /// <summary>
    /// All four commands share this connection, so they are disposed together in Dispose.
    /// </summary>
    private IDbConnection cnBD ;

    private IDbDataAdapter daDatos;

    public EquipoBD (Motor MotorBD) : base(MotorBD)

    {

      dsEquipo = new EquipoDs();

      cnBD=Motor.CrearConnection();

      dcIns = Motor.CrearCommand(cnBD);

      dcUpd = Motor.CrearCommand(cnBD);

      dcDel = Motor.CrearCommand(cnBD);

      dcSel = Motor.CrearCommand(cnBD);

      // The adapter runs dcSel, so each load uses whatever key values were last bound to that
      // command.
      daDatos = Motor.CrearDataAdapter(dcSel);

      // CrearParam supplies the placeholder text placed in the SQL; ValorParam later sets the
      // value under the same name.
      dcIns.CommandText="Insert into Equipo_TBS"

   + "(CodActividad,CodEquipo,Equipo,Puesto)"

   + " values("

     + Motor.CrearParam(dcIns, "CodActividad")

+ ","  + Motor.CrearParam(dcIns, "CodEquipo")

+ ","  + Motor.CrearParam(dcIns, "Equipo")

+ ","  + Motor.CrearParam(dcIns, "Puesto")

   + ")";

      // Only Equipo and Puesto change; the key pair selects the row.
      dcUpd.CommandText="Update Equipo_TBS set "

        + "Equipo="  + Motor.CrearParam(dcUpd, "Equipo")

+ ","  + "Puesto="  + Motor.CrearParam(dcUpd, "Puesto")

        + " where "

        + "CodActividad="  + Motor.CrearParam(dcUpd, "CodActividad")

 + " And "

        + "CodEquipo="  + Motor.CrearParam(dcUpd, "CodEquipo")

;

      dcDel.CommandText="Delete from Equipo_TBS "

        + " where "

        + "CodActividad="  + Motor.CrearParam(dcDel, "CodActividad")

 + " And "

        + "CodEquipo="  + Motor.CrearParam(dcDel, "CodEquipo")

;

      dcSel.CommandText="Select CodActividad,CodEquipo,Equipo,Puesto from Equipo_TBS "

        + " where "

        + "CodActividad="  + Motor.CrearParam(dcSel, "CodActividad")

 + " And "

        + "CodEquipo="  + Motor.CrearParam(dcSel, "CodEquipo")

;

    }

    /// <summary>
    /// Owned objects are disposed only when disposing is true, but the fields are cleared on both
    /// paths, so later use of the instance fails with a null reference.
    /// </summary>
    protected override void Dispose(bool disposing)

    {

      if(disposing)

      {

        cnBD.Dispose();

        dsEquipo.Dispose();

        dcIns.Dispose();

        dcUpd.Dispose();

        dcDel.Dispose();

        dcSel.Dispose();

      }

      cnBD = null;

      dsEquipo = null;

      dcIns = null;

      dcUpd = null;

      dcDel = null;

      dcSel = null;

      base.Dispose(disposing);

    }

    public void Insertar(decimal CodActividad ,decimal CodEquipo ,string Equipo ,object Puesto )

    {

      // The audit text is built first, so a null Equipo or Puesto throws here before any
      // permission check or database call.
      string strOp = ""

        + " CodActividad=" + CodActividad.ToString() 

        + " CodEquipo=" + CodEquipo.ToString() 

        + " Equipo=" + Equipo.ToString() 

        + " Puesto=" + Puesto.ToString() 

        + "";

      // The audit entry is written after the command runs, so an insert that throws leaves no
      // trail entry.
      Motor.Seguridad.Permiso("Equipo", "I");

      Motor.ValorParam(dcIns, "CodActividad", CodActividad);

      Motor.ValorParam(dcIns, "CodEquipo", CodEquipo);

      Motor.ValorParam(dcIns, "Equipo", Equipo);

      Motor.ValorParam(dcIns, "Puesto", Puesto);

      Motor.EjecutarNoQuery(dcIns);

      Motor.Auditoria.Pista("BS","Equipo", "I", strOp);

    }

    /// <summary>

    /// Se actualiza un registro a la tabla Equipo_TBS

    /// </summary>

    public void Actualizar (decimal CodActividad,decimal CodEquipo,string Equipo,object Puesto )

    {

      string strOp = ""

        + " CodActividad=" + CodActividad.ToString() 

        + " CodEquipo=" + CodEquipo.ToString() 

        + " Equipo=" + Equipo.ToString() 

        + " Puesto=" + Puesto.ToString() 

        + "";

      // Same order as Insertar, with action letter U.
      Motor.Seguridad.Permiso("Equipo", "U");

      Motor.ValorParam(dcUpd, "CodActividad", CodActividad);

      Motor.ValorParam(dcUpd, "CodEquipo", CodEquipo);

      Motor.ValorParam(dcUpd, "Equipo", Equipo);

      Motor.ValorParam(dcUpd, "Puesto", Puesto);

      Motor.EjecutarNoQuery(dcUpd);

      Motor.Auditoria.Pista("BS","Equipo", "U",strOp);

    }

    /// <summary>

    /// Se selecciona un registro a la tabla Equipo_TBS

    /// </summary>

    public void Seleccionar(decimal CodActividad,decimal CodEquipo)

    {

      string strOp = ""

        + " CodActividad=" + CodActividad.ToString() 

        + " CodEquipo=" + CodEquipo.ToString() 

        + "";

      Motor.Seguridad.Permiso("Equipo", "S");

      Motor.ValorParam(dcSel, "CodActividad", CodActividad);

      Motor.ValorParam(dcSel, "CodEquipo", CodEquipo);

      // Results replace what DataSource returns.
      Motor.CargarDatos(dsEquipo, daDatos, "Equipo_TBS");

      Motor.Auditoria.Pista("BS","Equipo", "S",strOp);

    }

    public void Borrar(decimal CodActividad,decimal CodEquipo)

    {

      string strOp = ""

+ " CodActividad=" + CodActividad.ToString() 

+ " CodEquipo=" + CodEquipo.ToString() 

+ "";

      // Same order as Insertar, with action letter D.
      Motor.Seguridad.Permiso("Equipo", "D");

      Motor.ValorParam(dcDel, "CodActividad", CodActividad);

      Motor.ValorParam(dcDel, "CodEquipo", CodEquipo);

      Motor.EjecutarNoQuery(dcDel);

      Motor.Auditoria.Pista("BS","Equipo", "D", strOp);

    }

    /// <summary>
    /// Same rule as ControlCupoEquipos: with 3 teams and a quota of 5 the result is true, with 5
    /// and 5 it is false, and with no teams it is true whatever the quota.
    /// </summary>
    public bool ControlCupo(decimal CodActividad)

    {

      string vSelect = "Select count(*)Equipos from Equipo_TBS Where CodActividad = " + CodActividad.ToString();

      decimal vEquipos = decimal.Parse(Motor.LeerEscalar(vSelect,0).ToString());

      if (vEquipos == 0) return true;

      else

      {

        vSelect = "Select ActividadCupo From Actividad_TBS Where CodActividad=" + CodActividad.ToString();

        decimal vCupo = decimal.Parse(Motor.LeerEscalar(vSelect,0).ToString());

        if (vEquipos<vCupo)

          return true;

        else

          return false;

      }

    }

    public DataTable DataSource

    {

      get

      {

        // After Dispose, dsEquipo is null and this getter throws.
        return dsEquipo.Tables["Equipo_TBS"];

      }

    }

    /// <summary>
    /// Replaced by each CargarFiltro call and read by DataSourceFiltro.
    /// </summary>
    private EquipoFltDs dsFiltro;    

    private IDbCommand dcSelFiltro;

    private IDbDataAdapter daFiltro;

    /// <summary>

    /// Este procedimiento Carga los datos filtrados de la tabla Equipo_TBS

    /// </summary>

    /// <param name="CodActividad"></param>

    /// <param name="CodActividadTipo"></param>

    /// <param name="CodEstado"></param>

    /// <param name="Equipo"></param>

    public void CargarFiltro (string CodActividad, string CodActividadTipo, string CodEstado, string Equipo)

    {

      string selectSQL;

      string Filtro = "";

      // Y already holds " And " because the base query ends in join conditions, so every filter,
      // the first included, is appended with And.
      string Y = " And ";



      dcSelFiltro = Motor.CrearCommand(cnBD);



      selectSQL = "select A.CodActividad, E.CodEquipo, E.Equipo, E.Puesto, "
      + "AV.Actividad ActividadDescripcion, ES.Opciones "

      + " from Equipo_TBS E, Actividad_TBS A, ActividadTipo_TBS TA, Estado_TBS ES, "

      + "Actividad_VIBS AV "

      + " where E.CodActividad=A.CodActividad "

      + " and A.CodActividad =AV.CodActividad "

      + " and A.CodActividadTipo =TA.CodActividadTipo "

      + " and A.CodEstado=ES.CodEstado";





      // An empty string skips the filter, and a null argument throws at ToString. The two activity
      // codes go through Motor.Sql.Numero, while CodEstado is bound as given.
      if (CodActividad.ToString() != "")

      {

        Filtro = Y + "A.CodActividad=" + Motor.CrearParam(dcSelFiltro,"CodActividad",Motor.Sql.Numero(CodActividad.ToString()));

        Y = " And " ;

      }



      if (CodActividadTipo.ToString() != "")

      {

        Filtro = Filtro + Y + "A.CodActividadTipo=" + Motor.CrearParam(dcSelFiltro, "CodActividadTipo", Motor.Sql.Numero((CodActividadTipo.ToString())));

        Y = " And " ;

      }

      if (CodEstado.ToString() != "")

      {

        Filtro = Filtro + Y + "A.CodEstado=" + Motor.CrearParam(dcSelFiltro, "CodEstado", CodEstado.ToString());

        Y = " And " ;

      }

      if (Equipo.ToString() != "")

      {

        // dcSelFiltro is passed so that any parameters for the Equipo text condition are added to
        // the same command.
        Filtro = Filtro + Y + Motor.Sql.DividirParaLike(Equipo.ToString(),"Equipo",dcSelFiltro) ;

        Y = " And " ;

      }



      dsFiltro = new EquipoFltDs();

      daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

      // The text is set only after all parameters exist. Rows are ordered by activity, then by
      // Puesto.
      dcSelFiltro.CommandText = selectSQL + Filtro +" order by A.CodActividad,E.Puesto";



      // The rows go into the Filtro table, which DataSourceFiltro returns.
      Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

      dcSelFiltro.Dispose();

      dsFiltro.Dispose();

    }

    /// <summary>

    /// Este procedimiento Carga los datos para el GridView

    /// </summary>

    /// <param name="CodActividad"></param>

    /// <param name="CodActividadTipo"></param>

    /// <param name="CodEstado"></param>

    /// <param name="Equipo"></param>

    /// <returns></returns>

    public IDbCommand CargarGrid(string CodActividad, string CodActividadTipo, string CodEstado, string Equipo)

    {



      // This local command hides the dcSelFiltro field, and its text starts empty. With
      // CodActividad "12" and the other arguments blank, the result is only " AND CODACTIVIDAD = "
      // plus a placeholder, which the caller must place after its own select. The caller owns the
      // returned command.
      IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);

      {

        // Unlike CargarFiltro, null or blank-only arguments are skipped here rather than throwing.
        if (!string.IsNullOrWhiteSpace(CodActividad))

          dcSelFiltro.CommandText += " AND CODACTIVIDAD = " + Motor.CrearParam(dcSelFiltro, "CodActividad", Motor.Sql.Numero(CodActividad.ToString()));



        if (!string.IsNullOrWhiteSpace(CodActividadTipo))

          dcSelFiltro.CommandText += " AND CODACTIVIDADTIPO = " + Motor.CrearParam(dcSelFiltro, "CodActividadTipo", Motor.Sql.Numero((CodActividadTipo.ToString())));



        // The parameter is named CODESTADO here, not CodEstado as in CargarFiltro.
        if (!string.IsNullOrWhiteSpace(CodEstado))

          dcSelFiltro.CommandText += " AND CODESTADO = " + Motor.CrearParam(dcSelFiltro, "CODESTADO", CodEstado);



        if (!string.IsNullOrWhiteSpace(Equipo))

          dcSelFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(Equipo.ToString(), "Equipo", dcSelFiltro);



        return dcSelFiltro;

      }

    }



    public System.Data.DataTable DataSourceFiltro

    {

      get

      {

        // dsFiltro stays null until the first CargarFiltro call, so reading this earlier throws.
        return dsFiltro.Tables["Filtro"];

      }



    }

  }

}
