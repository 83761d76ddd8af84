/*
 * Reads and writes Participante_TBS rows, keyed by activity code and participant document number,
 * and provides the lookups used when enrolling. The constructor prepares insert, update, delete
 * and select commands on one connection. Insertar, Actualizar, Seleccionar and Borrar each check a
 * permission through Motor.Seguridad, bind values, run their command and then write an audit entry
 * through Motor.Auditoria. Seleccionar fills dsParticipante, which DataSource exposes, and
 * SeleccionarActividad fills the list of enrollable activities. The remaining methods run
 * single-value queries through Motor.LeerEscalar to check state, capacity and duplicates and to
 * fetch names and document types.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
  /// <summary>
  /// Clase ParticipanteBD
  /// </summary>
  public class ParticipanteBD : BaseBD
  {
    //Declara las instancias de los objetos ADO necesarios
    private ParticipanteDs dsParticipante;
    /// <summary>
    /// Created once in the constructor on cnBD. Each public data method only rebinds their
    /// parameter values before running them.
    /// </summary>
    private IDbCommand dcIns, dcUpd, dcDel, dcSel;
    
    private IDbConnection cnBD;  
    /// <summary>
    /// Rebuilt by every SeleccionarActividad call and disposed at its end.
    /// </summary>
    private IDbCommand dcSelActividad;

    private IDbDataAdapter daDatos;  
   
    //Para Filtro
    private IDbCommand dcSelFiltro;

    private IDbDataAdapter daFiltro;
    private ParticipanteFltDs dsFiltro;
    private IDbDataAdapter daActividad;
    /// <summary>
    /// Dataset of the latest SeleccionarActividad call, read by DataSourceInscripcionActividad. It
    /// is null until that method has run once.
    /// </summary>
    private InscripcionActividadDs dsInscripcionActividad;
    /// <summary>
    /// Bit mask of the enroll flag in Estado_TBS.Opciones, tested by ControlInscribe.
    /// </summary>
    private const int INSCRIBE = 1;

    /// <summary>
    /// Constructor de la clase ParticipanteBD 
    /// </summary>
    /// <param name="MotorBD">Motor</param>
    public ParticipanteBD(Motor MotorBD) : base(MotorBD)
    {
      //Inicializa el Dataset
      dsParticipante = new ParticipanteDs();
      cnBD = Motor.CrearConnection();
      dcIns = Motor.CrearCommand(cnBD);
      dcUpd = Motor.CrearCommand(cnBD);
      dcDel = Motor.CrearCommand(cnBD);
      dcSel = Motor.CrearCommand(cnBD);
      // daDatos wraps dcSel, so Seleccionar only has to set dcSel's parameters before loading.
      daDatos = Motor.CrearDataAdapter(dcSel);

            //Asigna la instruccion sql para insertar datos del objeto .
            dcIns.CommandText = "Insert into Participante_TBS(" +
                "CodActividad," +
                "NumDocParticipante," +
                "CodEquipo," +
                "TipoDoc," +
                "Participante," +
                "CodEmpleado," +
                "Relacion," +
                "FechaInscripcion," +
                "Puesto," +
                "CodTipoActividad)" +
                " values(" +
                Motor.CrearParam(dcIns, "CodActividad") + "," +
                Motor.CrearParam(dcIns, "NumDocParticipante") + "," +
                Motor.CrearParam(dcIns, "CodEquipo") + "," +
                Motor.CrearParam(dcIns, "TipoDoc") + "," +
                Motor.CrearParam(dcIns, "Participante") + "," +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                Motor.CrearParam(dcIns, "Relacion") + "," +
                Motor.CrearParam(dcIns, "FechaInscripcion", DbType.Date, 0) + "," +
                Motor.CrearParam(dcIns, "Puesto") + "," +
                Motor.CrearParam(dcIns, "CodTipoActividad") + ")";
                

      //Asigna la instruccion sql para actualizar datos del objeto .
      dcUpd.CommandText = "Update Participante_TBS set " +
                " CodEquipo=" + Motor.CrearParam(dcUpd, "CodEquipo") + "," +
                " TipoDoc=" + Motor.CrearParam(dcUpd, "TipoDoc") + "," +
                " Participante=" + Motor.CrearParam(dcUpd, "Participante") + "," +
                " CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + "," +
                " Relacion=" + Motor.CrearParam(dcUpd, "Relacion") + "," +
                " FechaInscripcion=" + Motor.CrearParam(dcUpd, "FechaInscripcion", DbType.Date, 0) + "," +
                " Puesto=" + Motor.CrearParam(dcUpd, "Puesto") + "," +
                " CodTipoActividad=" + Motor.CrearParam(dcUpd, "CodTipoActividad") + "," +
                " CodActividad=" + Motor.CrearParam(dcUpd, "CodActividad") +
                " where " +
                "CodActividad="  + Motor.CrearParam(dcUpd, "CodTipoActividadModificar") + " And "+
                "NumDocParticipante=" + Motor.CrearParam(dcUpd, "NumDocParticipante");

      //Asigna la instruccion sql para eliminar datos del objeto .
      dcDel.CommandText = "Delete from Participante_TBS " +
          " where CodActividad="+ Motor.CrearParam(dcDel, "CodActividad")+" And "+
          "NumDocParticipante=" + Motor.CrearParam(dcDel, "NumDocParticipante");

      //Asigna la instruccion sql para leer un registro del objeto .
      dcSel.CommandText = "Select CodActividad,NumDocParticipante,CodEquipo,TipoDoc,Participante,CodEmpleado,Relacion,FechaInscripcion,Puesto,CodTipoActividad from Participante_TBS " +
          " where CodActividad=" + Motor.CrearParam(dcSel, "CodActividad") + " And "+
          " NumDocParticipante=" + Motor.CrearParam(dcSel, "NumDocParticipante");
    }

    /// <summary>
    /// The connection, the participant dataset and the four prepared commands are released only on
    /// a Dispose call, and the fields are cleared in either case. The data methods dereference
    /// these fields, so none of them can run after disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    { 
      if (disposing)
      {
        cnBD.Dispose();
        dsParticipante.Dispose();
        dcIns.Dispose();
        dcUpd.Dispose();
        dcDel.Dispose();
        dcSel.Dispose();
      }
      cnBD = null;
      dsParticipante = null;
      dcIns = null;
      dcUpd = null;
      dcDel = null;
      dcSel = null;

      base.Dispose(disposing);
    }

    /// <summary>
    /// Inserta un participante
    /// </summary>
    public void Insertar(Decimal CodActividad, String NumDocParticipante, object CodEquipo, Decimal TipoDoc, String Participante, Decimal CodEmpleado, String Relacion, DateTime FechaInscripcion, object Puesto, object CodTipoActividad)
    {
      // The audit text is built before the permission check and calls ToString on each argument,
      // so a null string or a null CodEquipo or Puesto throws NullReferenceException before
      // anything reaches the database. DBNull.Value passes, because its ToString is empty.
      // CodTipoActividad is not in the audit text.
      string sColExcepcion=" CodActividad=" + CodActividad.ToString()+" NumDocParticipante=" + NumDocParticipante.ToString()+" CodEquipo=" + CodEquipo.ToString()+" TipoDoc=" + TipoDoc.ToString()+" Participante=" + Participante.ToString()+" CodEmpleado=" + CodEmpleado.ToString()+" Relacion=" + Relacion.ToString()+" FechaInscripcion=" + FechaInscripcion.ToString()+" Puesto=" + Puesto.ToString();
      // Each call goes through the permission check, parameter binding, execution and the audit
      // entry in that order. An exception at any step propagates, so the audit entry is written
      // only after the insert returned.
      Motor.Seguridad.Permiso("Participante", "I");
      Motor.ValorParam(dcIns, "CodActividad", CodActividad);
      Motor.ValorParam(dcIns, "NumDocParticipante", NumDocParticipante);
      Motor.ValorParam(dcIns, "CodEquipo", CodEquipo);
      Motor.ValorParam(dcIns, "TipoDoc", TipoDoc);
      Motor.ValorParam(dcIns, "Participante", Participante);
      Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
      Motor.ValorParam(dcIns, "Relacion", Relacion);
      // FechaInscripcion was created with DbType.Date in the constructor, so it is bound as a
      // date.
      Motor.ValorParam(dcIns, "FechaInscripcion", FechaInscripcion);
      Motor.ValorParam(dcIns, "Puesto", Puesto);
      Motor.ValorParam(dcIns, "CodTipoActividad", CodTipoActividad);
      Motor.EjecutarNoQuery(dcIns);
      Motor.Auditoria.Pista("BS", "Participante", "I", sColExcepcion);
    }

    /// <summary>
    /// Actualiza un participante
    /// </summary>
    public void Actualizar(Decimal CodActividad, String NumDocParticipante, object CodEquipo, Decimal TipoDoc, String Participante, Decimal CodEmpleado, String Relacion, DateTime FechaInscripcion, object Puesto, object CodTipoActividad, object CodTipoActividadModificar)
    {
      string sColExcepcion=" CodActividad=" + CodActividad.ToString()+" NumDocParticipante=" + NumDocParticipante.ToString()+" CodEquipo=" + CodEquipo.ToString()+" TipoDoc=" + TipoDoc.ToString()+" Participante=" + Participante.ToString()+" CodEmpleado=" + CodEmpleado.ToString()+" Relacion=" + Relacion.ToString()+" FechaInscripcion=" + FechaInscripcion.ToString()+" Puesto=" + Puesto.ToString();
      Motor.Seguridad.Permiso("Participante", "U");
      Motor.ValorParam(dcUpd, "CodActividad", CodActividad);
      Motor.ValorParam(dcUpd, "NumDocParticipante", NumDocParticipante);
      Motor.ValorParam(dcUpd, "CodEquipo", CodEquipo);
      Motor.ValorParam(dcUpd, "TipoDoc", TipoDoc);
      Motor.ValorParam(dcUpd, "Participante", Participante);
      Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
      Motor.ValorParam(dcUpd, "Relacion", Relacion);
      Motor.ValorParam(dcUpd, "FechaInscripcion", FechaInscripcion);
      Motor.ValorParam(dcUpd, "Puesto", Puesto);
      Motor.ValorParam(dcUpd, "CodTipoActividad", CodTipoActividad);
      // The update finds the row by comparing CodTipoActividadModificar with the CodActividad
      // column, together with NumDocParticipante, and writes CodActividad as the new value.
      // Passing 10 as CodTipoActividadModificar and 12 as CodActividad moves the enrollment from
      // activity 10 to 12. NumDocParticipante is only matched and cannot change here.
      Motor.ValorParam(dcUpd, "CodTipoActividadModificar", CodTipoActividadModificar);
      Motor.EjecutarNoQuery(dcUpd);
      Motor.Auditoria.Pista("BS", "Participante", "U", sColExcepcion);
    }

    /// <summary>
    /// Carga los datos de un participante
    /// </summary>
    public void Seleccionar(Decimal CodActividad, String NumDocParticipante)
    {
      string sColExcepcion=" CodActividad=" + CodActividad.ToString()+" NumDocParticipante=" + NumDocParticipante.ToString();
      Motor.Seguridad.Permiso("Participante", "S");
      Motor.ValorParam(dcSel, "CodActividad", CodActividad);
      Motor.ValorParam(dcSel, "NumDocParticipante", NumDocParticipante);
      // Loads through daDatos, whose select uses the two parameters just set, into the
      // Participante_TBS table that DataSource returns.
      Motor.CargarDatos(dsParticipante, daDatos,"Participante_TBS");
    Motor.Auditoria.Pista("BS", "Participante", "S", sColExcepcion);
    }

    /// <summary>
    /// Elimina un participante
    /// </summary>
    public void Borrar(Decimal CodActividad, String NumDocParticipante)
    {
      string sColExcepcion=" CodActividad=" + CodActividad.ToString()+" NumDocParticipante=" + NumDocParticipante.ToString();
      Motor.Seguridad.Permiso("Participante", "D");
      Motor.ValorParam(dcDel, "CodActividad", CodActividad);
      Motor.ValorParam(dcDel, "NumDocParticipante", NumDocParticipante);
      // Removes only rows that match both the activity and the document number.
      Motor.EjecutarNoQuery(dcDel);
      Motor.Auditoria.Pista("BS", "Participante", "D", sColExcepcion);
    }

    /// <summary>
    /// Carga las actividades disponibles para inscripcion
    /// </summary>
    public void SeleccionarActividad(Decimal CodActividadTipo, string Condicion)
    {
      // Only CodActividadTipo is written to the audit text; Condicion is not recorded.
      string sColExcepcion = " CodActividadTipo=" + CodActividadTipo.ToString()  ;
      dcSelActividad = Motor.CrearCommand(cnBD); 
      dsInscripcionActividad = new InscripcionActividadDs();
      // The base query keeps only activities whose state has Opciones exactly 1. This is an
      // equality test, while ControlInscribe tests a bit, so a state with Opciones 3 passes
      // ControlInscribe but is not listed here.
      daActividad = Motor.CrearDataAdapter(dcSelActividad);
      //Asigna la instruccion sql para leer un registro del objeto .
      dcSelActividad.CommandText = "Select A.CodActividad, AC.Actividad ActividadDescripcion " +
          " from Actividad_TBS A, ActividadTipo_TBS TA, Estado_TBS E, Actividad_VIBS AC" +
          " where A.CodActividadTipo =TA.CodActividadTipo " +
          " and A.CodActividad=AC.CodActividad " +
          " and A.CodEstado=E.CodEstado " +
          " and E.Opciones=1 ";
      // A type of 0 means no type filter. Any other value restricts the list to that activity
      // type, formatted by Motor.Sql.Numero.
      if (CodActividadTipo.ToString() != "0") dcSelActividad.CommandText += " and  A.CodActividadTipo=" + Motor.Sql.Numero(CodActividadTipo);
      // Condicion is appended as SQL text after and, so it must be a complete condition written
      // against the aliases A, TA, E and AC. A null Condicion throws from ToString.
      if (Condicion.ToString() != "") dcSelActividad.CommandText += " and " + Condicion;
      Motor.CargarDatos(dsInscripcionActividad, daActividad, "InscripcionActividad");
      Motor.Auditoria.Pista("BS", "Actividad", "S", sColExcepcion);
      dcSelActividad.Dispose();
      dsInscripcionActividad.Dispose();
    }


    /// <summary>
    /// Indica si el estado de la actividad permite inscribir
    /// </summary>
    public bool ControlInscribe(decimal CodActividad)
    {
      string cadSQL;
      cadSQL = "select ES.Opciones from Actividad_TBS A, Estado_TBS ES " +
          " where A.CodEstado=ES.CodEstado and CodActividad=" + CodActividad.ToString();
      // The flag is bit 0: Opciones 1 or 3 returns true, and 0 or 2 returns false.
      int op = int.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
      if ((op & INSCRIBE) == INSCRIBE) return true;
      else return false; 
    }


    /// <summary>
    /// Obtiene la fecha de finalizacion de una actividad
    /// </summary>
    /// <param name="CodActividad">Codigo de Actividad</param>
    /// <returns>Fecha de Finalizacion de actividad o Fecha Minima de Sistema </returns>
    public DateTime ObtenerFechaFinActividad(long CodActividad)
    {
        string cadSQL;
        cadSQL = @"SELECT ACT.FECHAFIN 
                        FROM ACTIVIDAD_TBS ACT 
                        WHERE CODACTIVIDAD =" + CodActividad.ToString();
        DateTime FechaMaxima = (DateTime)Motor.LeerEscalar(cadSQL, DateTime.MinValue);
        return FechaMaxima;
    }

        /// <summary>
        /// Validar Estado de la actividad para generar previews
        /// </summary>
        /// <param name="CodActividad">Codigo de Actividad</param>
        /// <returns>Validar si esta visible el boton preview del Boletin Inscripcion</returns>
        public bool  ControlEstadoAct( string  CodActividad)
        {
            string cadSQL;
            string strParaVerPreview;
            long res;

            // Configuration entry 6165 is read with F as its second argument. Only the exact,
            // case-sensitive text S makes the check below return true for an activity in state F.
            strParaVerPreview = Motor.LeerConfiguracion(6165, "F");

            cadSQL = @"SELECT COUNT(1) 
                        FROM ACTIVIDAD_TBS ACT
                        WHERE ACT.CODACTIVIDAD = " + Motor.Sql.Numero(CodActividad) +
        @" AND 
                        ACT.CODESTADO IN ('F')";

            res = long.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
            // An activity not in state F returns true whatever the setting. An activity in state F
            // returns true only when the setting is S, so with F or any other text it returns
            // false.
            if (res > 0)
            {
                if (strParaVerPreview.Equals("S"))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return true;
        }

    public DataTable DataSourceInscripcionActividad
    {
      get { return dsInscripcionActividad.Tables["InscripcionActividad"]; }
    }

    //Modalidad 
    public string ModalidadActividad(decimal CodActividad)
    {
      string cadSQL;
      cadSQL = "Select Modalidad From Actividad_TBS Where CodActividad=" + Motor.Sql.Numero(CodActividad.ToString()); 
    // Unlike the other lookups in this class, no second argument is passed to LeerEscalar here.
    string Modalidad=Motor.LeerEscalar(cadSQL).ToString();
    return Modalidad;
    }

    public bool ControlCupoParticipantes(decimal CodActividad)
    {
      string cadSQL;
      cadSQL="Select count(*)Participantes from Participante_TBS Where CodActividad = "+CodActividad.ToString()+"";
      // With no participants, the capacity is not read and the method returns true. Otherwise it
      // allows enrollment only while the count is below ActividadCupo: with a cupo of 20, 19
      // enrolled returns true and 20 returns false.
      decimal CountParticipantes = decimal.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
      //Si el Resultado es 0 no se inscribio ningun tipoparticipante
      if (CountParticipantes == 0) return true;
      else
      {
        cadSQL = "Select ActividadCupo From Actividad_TBS Where CodActividad=" + CodActividad.ToString() + "";
        decimal Cupo = decimal.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
        if (CountParticipantes < Cupo) return true;
        else return false;
      }
    }

    public bool ControlParticipante(string CodActividad, string NumDocParticipante)
    {
      string cadSQL;
      cadSQL = "Select count(*)Participantes from Participante_TBS Where CodActividad = " + Motor.Sql.Numero(CodActividad) + " And NumDocParticipante=" + Motor.Sql.Numero(NumDocParticipante);
      // True only when no row exists for this activity and document pair, the same pair that keys
      // update, delete and select.
      decimal CountParticipantes = decimal.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
      if (CountParticipantes == 0) return true;
      else return false; 
    }

    public string ValidaEmpleado(decimal CodEmpleado)
    {
      string cadSQL;
      string Empleado = "";
      cadSQL = "Select Empleado From Empleado_VIPP Where CodEmpleado=" + CodEmpleado.ToString();
      Empleado = (string)Motor.LeerEscalar(cadSQL, "");
      return Empleado;
    }

    public Decimal TipoDocParticipante(String NumDocParticipante)
    {
      string cadSQL;
      // The document number is matched against the CodEmpleado column of Empleado_TPP. This
      // differs from GetCodTipoDocumentoParticipante only in taking the key as text formatted by
      // Motor.Sql.Numero.
      cadSQL = "Select CodTipoDocumento from Empleado_TPP Where CodEmpleado = " + Motor.Sql.Numero(NumDocParticipante);
      decimal TipoDocParticipante = decimal.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
      return TipoDocParticipante;
    }

    public string NombreParticipante(string NumDocParticipante)
    {
      string cadSQL;
      cadSQL = "Select Empleado from Empleado_VIPP Where CodEmpleado = " + Motor.Sql.Numero(NumDocParticipante);
      string Nombre = Motor.LeerEscalar(cadSQL, 0).ToString();
      // Names longer than 40 characters keep only their first 40, so a 45-character name loses its
      // last five.
      if (Nombre.Length > 40) return Nombre.Substring(0, 40);
      else return Nombre;
    }

    public decimal GetCodTipoDocumentoParticipante(decimal CodEmpleado)
    {
      decimal CodTipoDocumento;
      string cadSQL;
      cadSQL = "select CodTipoDocumento  from  Empleado_Tpp where codempleado = " + CodEmpleado.ToString() + "";
      CodTipoDocumento = decimal.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
      return CodTipoDocumento;
    }

    public string GetTipoDocumento(decimal TipoDocumento)
    {
      string Nombre;
      string cadSQL;
      cadSQL = " select tipodocumento from tipodocumento_tpp where codtipodocumento = " + TipoDocumento.ToString() + "";
      Nombre =(string)Motor.LeerEscalar(cadSQL, "");
      return Nombre;
    }

    public bool ControlCupoEquipos(decimal CodActividad)
    {
      string cadSQL;
      cadSQL = "Select count(*)Equipos from Equipo_TBS Where CodActividad = " + CodActividad.ToString() + "";
      // With no rows in Equipo_TBS for the activity, the capacity is not read and the method
      // returns true. Otherwise the test is count <= ActividadCupo, so with a cupo of 5, five
      // existing teams still return true and six return false.
      decimal CountEquipos = decimal.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
      //Si el Resultado es 0 no se inscribio ningun equipo

      if (CountEquipos == 0) return true;
      else
      {
        cadSQL = "Select ActividadCupo From Actividad_TBS Where CodActividad=" + CodActividad.ToString() + "";
        decimal Cupo = decimal.Parse(Motor.LeerEscalar(cadSQL, 0).ToString());
        if (CountEquipos <= Cupo) return true;
        else return false;
      }
    }

    public string ValidaEquipo(decimal CodEquipo)
    {
      string cadSQL;
      string Nombre = "";
      cadSQL = "Select Equipo from Equipo_TBS where CodEquipo=" + CodEquipo.ToString() + "";
      Nombre =(string)Motor.LeerEscalar(cadSQL, "");
      return Nombre;
    }

    //Propiedades
    public DataTable DataSource
    {
      get { return dsParticipante.Tables["Participante_TBS"];  }
    }

    //Filtro Inicio
    public IDbCommand CargarFiltro(string CodActividad, string CodActividadTipo, string CodEstado, string TipoDoc,
      string NumDocParticiparte, string CodEmpleado, string Relacion, string CodEquipo)
    {
      //Carga en el command  los parametros del filtro
      IDbCommand dc = Motor.CrearCommand(cnBD);
      {
        if (!String.IsNullOrWhiteSpace(CodActividad)) dc.CommandText = dc.CommandText + " AND CODACTIVIDAD= " +  Motor.CrearParam(dc, "CODACTIVIDAD", CodActividad.ToString()); 
        if (!String.IsNullOrWhiteSpace(CodActividadTipo)) dc.CommandText = dc.CommandText + " AND CODACTIVIDADTIPO= " + Motor.CrearParam(dc, "CODACTIVIDADTIPO", CodActividadTipo.ToString());
        if (!String.IsNullOrWhiteSpace(CodEstado)) dc.CommandText = dc.CommandText + " AND CODESTADO= " +  Motor.CrearParam(dc, "CODESTADO", CodEstado.ToString()); 
        if (!String.IsNullOrWhiteSpace(TipoDoc)) dc.CommandText = dc.CommandText + " AND TIPODOC= " +  Motor.CrearParam(dc, "TIPODOC", TipoDoc.ToString()); 
        if (!String.IsNullOrWhiteSpace(NumDocParticiparte)) dc.CommandText = dc.CommandText + " AND NUMDOCPARTICIPANTE= " +  Motor.CrearParam(dc, "NUMDOCPARTICIPANTE", NumDocParticiparte.ToString()); 
        if (!String.IsNullOrWhiteSpace(CodEmpleado)) dc.CommandText = dc.CommandText + " AND CODEMPLEADO= " + Motor.CrearParam(dc, "CODEMPLEADO", CodEmpleado.ToString()); 
        if (!String.IsNullOrWhiteSpace(Relacion)) dc.CommandText = dc.CommandText + " AND RELACION= " + Motor.CrearParam(dc, "RELACION", Relacion.ToString()); 
        if (!String.IsNullOrWhiteSpace(CodEquipo)) dc.CommandText = dc.CommandText + " AND CODEQUIPO= " +  Motor.CrearParam(dc, "CODEQUIPO", CodEquipo.ToString());  
        return dc;
      }
    }


    public DataTable DataSourceFiltro
    {
      get
      {
        return dsFiltro.Tables["Filtro"];
      }
    }
    //Filtro Fin
  }
}
