/*
 * Reads and writes the records of a technical safety inspection and its child lists. The child
 * lists are conditions, protective equipment, extinguishers, cabinets, stretchers, three groups of
 * people, and first-aid kit items. Every public write follows the same order: check permission
 * with Motor.Seguridad.Permiso, bind the values, run the statement through Motor, then record an
 * audit entry with Motor.Auditoria.Pista. The header table uses four commands whose SQL is fixed
 * in the constructor. Child tables share one write command (dcInsDatos) and one read command and
 * adapter (dcSelFechas/daDatosFecha), whose text is rebuilt on each call. Every read fills a named
 * table in the shared dataset dsPrincipal, and the DataSource properties expose those tables.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
  public class InspeccionSeguridadTecnicoBD: BaseBD
  {
    /// <summary>
    /// Holds every table this class loads, each under its database table name. The DataSource
    /// properties read from it, so it is the only path from a Cargar or Seleccionar call to the
    /// caller.
    /// </summary>
    private InspeccionSeguridadTecnicoDs dsPrincipal;
    private IDbCommand dcIns;
    /// <summary>
    /// Shared by every child-table insert, update and delete. Each of those methods clears its
    /// parameters and replaces its CommandText before running it, so no call depends on what the
    /// previous one left behind.
    /// </summary>
    private IDbCommand dcInsDatos;
    private IDbCommand dcUpd;
    private IDbCommand dcDel;
    private IDbCommand dcSel;
    /// <summary>
    /// Shared by every Cargar method for the child tables. Each call clears its parameters and
    /// rewrites its text before filling through daDatosFecha, which wraps this same command object.
    /// </summary>
    private IDbCommand dcSelFechas;
    private IDbCommand dcSelCC;
    private IDbCommand dcSelGeneral;
    private IDbCommand dcSelFiltro;
    /// <summary>
    /// The single connection that the constructor binds to all of its commands; Dispose releases it
    /// when disposing is true.
    /// </summary>
    private IDbConnection cnBD;
    private IDbDataAdapter daDatos;
    /// <summary>
    /// Built over dcSelFechas, so whatever SQL the latest Cargar method wrote into that command is
    /// what this adapter runs.
    /// </summary>
    private IDbDataAdapter daDatosFecha;
    private IDbDataAdapter daDatosCC;
    private IDbDataAdapter daFiltro;
    private IDbDataAdapter daSelGeneral;
    /// <summary>
    /// Public and never assigned in this class, so a caller must set it before reading
    /// DataSourceFiltro; that property dereferences it directly.
    /// </summary>
    public DataSet dsFiltro;

    #region "Constructores"
    /// <summary>
    /// Creates the connection, commands and adapters, then writes the fixed SQL for the header
    /// table. Insertar, Actualizar, Borrar and Seleccionar only set parameter values later. The
    /// commands must exist before their text is built, because Motor.CrearParam receives the
    /// command and returns the placeholder text that is spliced into the SQL.
    /// </summary>
    public InspeccionSeguridadTecnicoBD(Motor MotorBD): base(MotorBD)
    {
      dsPrincipal= new InspeccionSeguridadTecnicoDs();
      // Every command below is created on this one connection, so all statements from one instance
      // go through the same connection object.
      cnBD= Motor.CrearConnection();
      dcIns= Motor.CrearCommand(cnBD);
      dcInsDatos= Motor.CrearCommand(cnBD);
      dcUpd= Motor.CrearCommand(cnBD);
      dcDel= Motor.CrearCommand(cnBD);
      dcSel= Motor.CrearCommand(cnBD);
      dcSelFechas= Motor.CrearCommand(cnBD);
      dcSelCC= Motor.CrearCommand(cnBD);
      dcSelGeneral= Motor.CrearCommand(cnBD);
      // Each adapter wraps the matching select command. Changing a command's text or parameters
      // later changes what its adapter fills.
      daDatos= Motor.CrearDataAdapter(dcSel);
      daDatosFecha= Motor.CrearDataAdapter(dcSelFechas);
      daDatosCC= Motor.CrearDataAdapter(dcSelCC);
      daSelGeneral= Motor.CrearDataAdapter(dcSelGeneral);
      // Thirteen columns are matched one to one with thirteen placeholders in the same order.
      // Insertar must assign a value to each of these names through Motor.ValorParam before the
      // command runs.
      dcIns.CommandText= "Insert into INSPECCIONSEGURIDAD_TSS(" + "CODREGISTRO, FECHAINSPECCION, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODRESPONSABLE, NOMBRERESP" +
                        "ONSABLE, PERSONASLABORAN, VISITANTESDIA, CONTRATISTAS, OBSERVACIONES, RECOMENDACIONES, GENERAACCION) values(" + Motor.CrearParam(dcIns, "CODREGISTRO" +
                        "") + "," + Motor.CrearParam(dcIns, "FECHAINSPECCION") + "," + Motor.CrearParam(dcIns, "CODSECCIONAL") + "," + Motor.CrearParam(dcIns, "CODCIUDAD") + "" +
                        "," + Motor.CrearParam(dcIns, "CODEDIFICIO") + "," + Motor.CrearParam(dcIns, "CODRESPONSABLE") + "," + Motor.CrearParam(dcIns, "NOMBRERESPONSABLE") + "," +
                        Motor.CrearParam(dcIns, "PERSONASLABORAN") + "," + Motor.CrearParam(dcIns, "VISITANTESDIA") + "," + Motor.CrearParam(dcIns, "CONTRATISTAS") + "" +
                        "," + Motor.CrearParam(dcIns, "OBSERVACIONES") + "," + Motor.CrearParam(dcIns, "RECOMENDACIONES") + "," + Motor.CrearParam(dcIns, "GENERAACCION") + ")"
                        ;
      // Every column except CODREGISTRO is overwritten. CODREGISTRO is only the key in the WHERE
      // clause, so a call with a code that does not exist changes no row.
      dcUpd.CommandText= "Update INSPECCIONSEGURIDAD_TSS set FECHAINSPECCION=" + Motor.CrearParam(dcUpd, "FECHAINSPECCION") + ", CODSECCIONAL=" + Motor.CrearParam(dcUpd,
                        "CODSECCIONAL") + ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") + ", CODRESPONSAB" +
                        "LE=" + Motor.CrearParam(dcUpd, "CODRESPONSABLE") + ", NOMBRERESPONSABLE=" + Motor.CrearParam(dcUpd, "NOMBRERESPONSABLE") + ", PERSONASLABORAN=" + Motor.CrearParam(
                        dcUpd, "PERSONASLABORAN") + ", VISITANTESDIA=" + Motor.CrearParam(dcUpd, "VISITANTESDIA") + ", CONTRATISTAS=" + Motor.CrearParam(dcUpd, "CONTRATISTAS") +
                        ", OBSERVACIONES=" + Motor.CrearParam(dcUpd, "OBSERVACIONES") + ", RECOMENDACIONES=" + Motor.CrearParam(dcUpd, "RECOMENDACIONES") + ", GENERAACCION=" +
                        Motor.CrearParam(dcUpd, "GENERAACCION") + " where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
      // Removes the header row whose CODREGISTRO equals the bound value; it does not touch child
      // tables.
      dcDel.CommandText= "Delete from INSPECCIONSEGURIDAD_TSS  where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");
      // Fetches one header row by CODREGISTRO. Seleccionar fills it through daDatos into the
      // dataset table INSPECCIONSEGURIDAD_TSS.
      dcSel.CommandText= "Select CODREGISTRO, FECHAINSPECCION, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODRESPONSABLE, NOMBRERESPONSABLE, PERSONASLABORAN, VISITANT" +
                        "ESDIA, CONTRATISTAS, OBSERVACIONES, RECOMENDACIONES, GENERAACCION  from INSPECCIONSEGURIDAD_TSS  where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
    }

    /// <summary>
    /// When disposing is true, releases the connection, dataset and the listed commands. The same
    /// fields are set to null on both paths, and the base class is called last.
    /// </summary>
    protected override void Dispose ( bool disposing )
    {
      if ( disposing )
      {
        cnBD.Dispose();
        dsPrincipal.Dispose();
        dcIns.Dispose();
        dcInsDatos.Dispose();
        dcUpd.Dispose();
        dcDel.Dispose();
        dcSel.Dispose();
        dcSelFechas.Dispose();
        dcSelCC.Dispose();
      }
      // The fields are cleared even when disposing is false, so any method called after Dispose
      // fails on a null field rather than reaching the database.
      cnBD= null;
      dsPrincipal= null;
      dcIns= null;
            dcInsDatos = null;
      dcUpd= null;
      dcDel= null;
      dcSel= null;
      dcSelFechas= null;
      dcSelCC= null;
      // Called after the local cleanup so the base class runs its own release once this class's
      // fields are already gone.
      base.Dispose(disposing);
    }
    #endregion
    /// <summary>
    /// Inserts one header row. Arguments are passed as Object so callers can hand in database-ready
    /// values. Each argument has ToString called on it before anything else, so a null argument
    /// throws before the permission check or the insert.
    /// </summary>
    public void Insertar(Object CODREGISTRO, Object FECHAINSPECCION, Object CODSECCIONAL, Object CODCIUDAD, Object CODEDIFICIO, Object CODRESPONSABLE, Object NOMBRERESPONSABLE, Object PERSONASLABORAN, Object VISITANTESDIA, Object CONTRATISTAS, Object OBSERVACIONES, Object RECOMENDACIONES, Object GENERAACCION)
    {
      // Builds the audit text first, as "name=value" pairs joined by spaces, so it reflects
      // exactly what the caller supplied.
      string stLog="" + " CODREGISTRO=" + CODREGISTRO.ToString() + " FECHAINSPECCION=" + FECHAINSPECCION.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() +
                  " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " CODRESPONSABLE=" + CODRESPONSABLE.ToString() + "NOMBRERES" +
                  "PONSABLE=" + NOMBRERESPONSABLE.ToString() + " PERSONASLABORAN=" + PERSONASLABORAN.ToString() + " VISITANTESDIA=" + VISITANTESDIA.ToString() + " " +
                  "CONTRATISTAS=" + CONTRATISTAS.ToString() + " OBSERVACIONES=" + OBSERVACIONES.ToString() + " RECOMENDACIONES=" + RECOMENDACIONES.ToString() + " GE" +
                  "NERAACCION=" + GENERAACCION.ToString();
      // The permission check comes before any value is bound or executed, so a denied call leaves
      // the database untouched.
      Motor.Seguridad.Permiso("INSPECCIONSEGURIDAD_TSS","I");
      Motor.ValorParam(dcIns, "CODREGISTRO", CODREGISTRO);
      Motor.ValorParam(dcIns, "FECHAINSPECCION", FECHAINSPECCION);
      Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
      Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
      Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO);
      Motor.ValorParam(dcIns, "CODRESPONSABLE", CODRESPONSABLE);
      Motor.ValorParam(dcIns, "NOMBRERESPONSABLE", NOMBRERESPONSABLE);
      Motor.ValorParam(dcIns, "PERSONASLABORAN", PERSONASLABORAN);
      Motor.ValorParam(dcIns, "VISITANTESDIA", VISITANTESDIA);
      Motor.ValorParam(dcIns, "CONTRATISTAS", CONTRATISTAS);
      Motor.ValorParam(dcIns, "OBSERVACIONES", OBSERVACIONES);
      Motor.ValorParam(dcIns, "RECOMENDACIONES", RECOMENDACIONES);
      Motor.ValorParam(dcIns, "GENERAACCION", GENERAACCION);
      // Runs the insert built in the constructor. If it throws, the audit line below is never
      // written.
      Motor.EjecutarNoQuery(dcIns);
      // Auditing follows execution, so an entry exists only for a statement that returned without
      // an exception.
      Motor.Auditoria.Pista("SO","INSPECCIONSEGURIDAD_TSS","I",stLog)
      ;
    }
    /// <summary>
    /// Same flow as Insertar but runs the update, whose WHERE clause is bound from CODREGISTRO. All
    /// twelve other columns are rewritten, so the caller must pass current values for any fields
    /// that should stay unchanged.
    /// </summary>
    public void Actualizar(Object CODREGISTRO, Object FECHAINSPECCION, Object CODSECCIONAL, Object CODCIUDAD, Object CODEDIFICIO, Object CODRESPONSABLE, Object NOMBRERESPONSABLE, Object PERSONASLABORAN, Object VISITANTESDIA, Object CONTRATISTAS, Object OBSERVACIONES, Object RECOMENDACIONES, Object GENERAACCION)
    {
      string stLog="" + " CODREGISTRO=" + CODREGISTRO.ToString() + " FECHAINSPECCION=" + FECHAINSPECCION.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() +
                  " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " CODRESPONSABLE=" + CODRESPONSABLE.ToString() + "NOMBRERES" +
                  "PONSABLE=" + NOMBRERESPONSABLE.ToString() + " PERSONASLABORAN=" + PERSONASLABORAN.ToString() + " VISITANTESDIA=" + VISITANTESDIA.ToString() + " " +
                  "CONTRATISTAS=" + CONTRATISTAS.ToString() + " OBSERVACIONES=" + OBSERVACIONES.ToString() + " RECOMENDACIONES=" + RECOMENDACIONES.ToString() + " GE" +
                  "NERAACCION=" + GENERAACCION.ToString();
      // Uses the "U" permission for the same table whose insert checks "I".
      Motor.Seguridad.Permiso("INSPECCIONSEGURIDAD_TSS","U");
      Motor.ValorParam(dcUpd, "CODREGISTRO", CODREGISTRO);
      Motor.ValorParam(dcUpd, "FECHAINSPECCION", FECHAINSPECCION);
      Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
      Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
      Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
      Motor.ValorParam(dcUpd, "CODRESPONSABLE", CODRESPONSABLE);
      Motor.ValorParam(dcUpd, "NOMBRERESPONSABLE", NOMBRERESPONSABLE);
      Motor.ValorParam(dcUpd, "PERSONASLABORAN", PERSONASLABORAN);
      Motor.ValorParam(dcUpd, "VISITANTESDIA", VISITANTESDIA);
      Motor.ValorParam(dcUpd, "CONTRATISTAS", CONTRATISTAS);
      Motor.ValorParam(dcUpd, "OBSERVACIONES", OBSERVACIONES);
      Motor.ValorParam(dcUpd, "RECOMENDACIONES", RECOMENDACIONES);
      Motor.ValorParam(dcUpd, "GENERAACCION", GENERAACCION);
      Motor.EjecutarNoQuery(dcUpd);
      Motor.Auditoria.Pista("SO","INSPECCIONSEGURIDAD_TSS","U",stLog)
      ;
    }
    /// <summary>
    /// Loads the header row whose key is CodRegistro into dsPrincipal. The result is read through
    /// DataSource after this call returns.
    /// </summary>
    public void Seleccionar(decimal CodRegistro)
    {
      string stLog="" + " CodRegistro=" + CodRegistro.ToString();
      Motor.Seguridad.Permiso("INSPECCIONSEGURIDAD_TSS","S");
      // The decimal key is bound into dcSel, the command that daDatos wraps.
      Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
      // Motor.CargarDatos runs daDatos and places the rows under the table name
      // INSPECCIONSEGURIDAD_TSS, which is the name DataSource reads.
      Motor.CargarDatos(dsPrincipal, daDatos, "INSPECCIONSEGURIDAD_TSS");
      Motor.Auditoria.Pista("SO","INSPECCIONSEGURIDAD_TSS","S",stLog)
      ;
    }
    /// <summary>
    /// Deletes the header row with the given key, checking "D" permission first and auditing
    /// afterwards.
    /// </summary>
    public void Borrar(decimal CodRegistro)
    {
      string stLog="" + " CodRegistro=" + CodRegistro.ToString();
      Motor.Seguridad.Permiso("INSPECCIONSEGURIDAD_TSS","D");
      Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
      Motor.EjecutarNoQuery(dcDel);
      Motor.Auditoria.Pista("SO","INSPECCIONSEGURIDAD_TSS","D",stLog)
      ;
    }

    /// <summary>
    /// Builds a new command on the shared connection and appends one " AND" clause for each filter
    /// whose ToString is non-empty. For example, CodSeccional "3" with the other two "" gives the
    /// text " AND CODEMPRESA = " followed by the placeholder. The returned command is not one of
    /// the fields released in Dispose, so the caller owns it.
    /// </summary>
    public IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
    {
        IDbCommand command = Motor.CrearCommand(cnBD);
        {
            // An empty string skips that filter. A null argument throws here, because ToString is
            // called on it.
            if (CodSeccional.ToString() != "")
                command.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(command, "CODEMPRESA", CodSeccional.ToString());
            if (CodCiudad.ToString() != "")
                command.CommandText += " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", command);
            if (CodEdificio.ToString() != "")
                command.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODCENTROTRABAJO", command);
            // The text holds only the appended conditions; the caller joins them to its own query.
            return command;
        }
    }

    /// <summary>
    /// Returns the table named "Filtro" from the caller-supplied dsFiltro. The name indexer of
    /// DataTableCollection returns null when no such table exists.
    /// </summary>
    public DataTable DataSourceFiltro
    {
        get { return dsFiltro.Tables["Filtro"]; }
    }

    /// <summary>
    /// Exposes the header rows filled by Seleccionar.
    /// </summary>
    public DataTable DataSource
    {
        get { return dsPrincipal.Tables["INSPECCIONSEGURIDAD_TSS"]; }
    }

    /// <summary>
    /// Inserts one condition row for an inspection. The first argument becomes CODCONDICION and the
    /// second the CODINSPECCION that links it to the header.
    /// </summary>
    public void InsertarCondicion(object oCodigoRegistro, object oCodigoInspeccion, object oCodAspecto, object oCodDetalleAspecto, object oAplica, object oEstado, object oHallazgo)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADCONDICION_TSS ", "I");

        // Clears whatever parameters the last user of this shared command added. Otherwise the new
        // placeholders would be added next to old ones.
        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECSEGURIDADCONDICION_TSS (CODCONDICION, CODINSPECCION, CODASPECTO, CODDETALLEASPECTO, APLICA, ESTADO, HALLAZGO) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "CODASPECTO", oCodAspecto) +
        ", " + Motor.CrearParam(dcInsDatos, "CODDETALLEASPECTO", oCodDetalleAspecto) +
        ", " + Motor.CrearParam(dcInsDatos, "APLICA", oAplica) +
        ", " + Motor.CrearParam(dcInsDatos, "ESTADO", oEstado) +
        ", " + Motor.CrearParam(dcInsDatos, "HALLAZGO", oHallazgo) + ")";
        // The log text is built only after the insert. Each argument is dereferenced with ToString
        // there, so all must be non-null or the audit step throws after the row was written.
        Motor.EjecutarNoQuery(dcInsDatos);

        // Seven positional slots, {0} to {6}, line up with the seven arguments in column order.
        string stLog = string.Format("CODCONDICION={0},CODINSPECCION={1},CODASPECTO={2},CODDETALLEASPECTO={3},APLICA={4},ESTADO={5},HALLAZGO={6}", oCodigoRegistro.ToString(),
                                      oCodigoInspeccion.ToString(), oCodAspecto.ToString(), oCodDetalleAspecto.ToString(), oAplica.ToString(), oEstado.ToString(), oHallazgo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADCONDICION_TSS ", "I", stLog);
    }

    /// <summary>
    /// Fills the condition rows of one inspection into the dataset table
    /// INSPECSEGURIDADCONDICION_TSS, which DataSourceCondicion reads.
    /// </summary>
    public void CargarCondicion(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADCONDICION_TSS", "S");
        dcSelFechas.Parameters.Clear();
        // Joins INSPECCIONSEGURIDADTIPO_TSS twice under two aliases: t2 supplies the label for
        // CODASPECTO and t3 the label for CODDETALLEASPECTO. LEFT JOIN keeps a condition row whose
        // codes have no catalog match, with a null label.
        dcSelFechas.CommandText = "SELECT t1.CODCONDICION, t1.CODINSPECCION, t1.CODASPECTO, t2.valor aspectoinspeccionar, t1.CODDETALLEASPECTO, t3.valor detalleaspecto, t1.APLICA, t1.ESTADO, t1.HALLAZGO" +
                " from  INSPECSEGURIDADCONDICION_TSS t1" +
                " LEFT JOIN INSPECCIONSEGURIDADTIPO_TSS t2 ON (t1.CODASPECTO = t2.CODREGISTRO)" +
                " LEFT JOIN INSPECCIONSEGURIDADTIPO_TSS t3 ON (t1.CODDETALLEASPECTO = t3.CODREGISTRO)" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        // Filling goes through daDatosFecha, which runs the text just written into dcSelFechas.
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECSEGURIDADCONDICION_TSS");
    }
    /// <summary>
    /// Exposes rows loaded by CargarCondicion.
    /// </summary>
    public DataTable DataSourceCondicion
    {
        get { return dsPrincipal.Tables["INSPECSEGURIDADCONDICION_TSS"]; }
    }
    /// <summary>
    /// Deletes a single condition row by its CODCONDICION.
    /// </summary>
    public void EliminarCondicion(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADCONDICION_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        // Only one key is compared, so exactly the rows with that CODCONDICION are removed,
        // whatever inspection they belong to.
        dcInsDatos.CommandText = "DELETE FROM INSPECSEGURIDADCONDICION_TSS  WHERE CODCONDICION = " + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0}",oCodAmenaza.ToString());
                Motor.Auditoria.Pista("SO","INSPECSEGURIDADCONDICION_TSS ","D",stLog)
                ;
    }

    /// <summary>
    /// Same flow as InsertarCondicion for protective-equipment rows, without the APLICA column: six
    /// values and six log slots.
    /// </summary>
    public void InsertarEPP(object oCodigoRegistro, object oCodigoInspeccion, object oCodAspecto, object oCodDetalleAspecto, object oEstado, object oHallazgo)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADEPP_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECCIONSEGURIDADEPP_TSS (CODCONDICION, CODINSPECCION, CODASPECTO, CODDETALLEASPECTO, ESTADO, HALLAZGO) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "CODASPECTO", oCodAspecto) +
        ", " + Motor.CrearParam(dcInsDatos, "CODDETALLEASPECTO", oCodDetalleAspecto) +
        ", " + Motor.CrearParam(dcInsDatos, "ESTADO", oEstado) +
        ", " + Motor.CrearParam(dcInsDatos, "HALLAZGO", oHallazgo) + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0},CODINSPECCION={1},CODASPECTO={2},CODDETALLEASPECTO={3},ESTADO={4},HALLAZGO={5}", oCodigoRegistro.ToString(),
                                      oCodigoInspeccion.ToString(), oCodAspecto.ToString(), oCodDetalleAspecto.ToString(), oEstado.ToString(), oHallazgo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADEPP_TSS ", "I", stLog);
    }

    /// <summary>
    /// Loads the protective-equipment rows of one inspection, with the same two catalog labels as
    /// CargarCondicion.
    /// </summary>
    public void CargarEPP(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADEPP_TSS", "S");
        dcSelFechas.Parameters.Clear();
        dcSelFechas.CommandText = "SELECT t1.CODCONDICION, t1.CODINSPECCION, t1.CODASPECTO, t2.valor aspectoinspeccionar, t1.CODDETALLEASPECTO, t3.valor detalleaspecto, t1.ESTADO, t1.HALLAZGO" +
                " from  INSPECCIONSEGURIDADEPP_TSS t1" +
                " LEFT JOIN INSPECCIONSEGURIDADTIPO_TSS t2 ON (t1.CODASPECTO = t2.CODREGISTRO)" +
                " LEFT JOIN INSPECCIONSEGURIDADTIPO_TSS t3 ON (t1.CODDETALLEASPECTO = t3.CODREGISTRO)" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECCIONSEGURIDADEPP_TSS");
    }

    public DataTable DataSourceEPP
    {
        get { return dsPrincipal.Tables["INSPECCIONSEGURIDADEPP_TSS"]; }
    }

    public void EliminarEPP(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADEPP_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECCIONSEGURIDADEPP_TSS  WHERE CODCONDICION = " + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0}", oCodAmenaza.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADEPP_TSS ", "D", stLog);
    }

    /// <summary>
    /// Inserts an extinguisher row with seventeen columns. Each placeholder name matches its column
    /// name, and the order of arguments, columns, placeholders and log slots is the same.
    /// </summary>
    public void InsertarExtintor(object oCodigoRegistro, object oCodigoInspeccion, object oTipo, object oUbicacion, object oCapacidad, object oFechaRecarga, object oManometro, 
        object oPasador, object oManguera, object oBoquilla, object oManija, object oCilindro, object oPintura, object oSenalizacion, object oAcceso, object oVisibilidad, object oHallazgo)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADEXTINTOR_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECSEGURIDADEXTINTOR_TSS (CODCONDICION, CODINSPECCION, Tipo, Ubicacion, Capacidad, FechaRecarga, Manometro, " +
        "Pasador, Manguera, Boquilla, Manija, Cilindro, Pintura, Senalizacion, Acceso, Visibilidad, Hallazgo) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "Tipo", oTipo) +
        ", " + Motor.CrearParam(dcInsDatos, "Ubicacion", oUbicacion) +
        ", " + Motor.CrearParam(dcInsDatos, "Capacidad", oCapacidad) +
        ", " + Motor.CrearParam(dcInsDatos, "FechaRecarga", oFechaRecarga) +
        ", " + Motor.CrearParam(dcInsDatos, "Manometro", oManometro) +
        ", " + Motor.CrearParam(dcInsDatos, "Pasador", oPasador) +
        ", " + Motor.CrearParam(dcInsDatos, "Manguera", oManguera) +
        ", " + Motor.CrearParam(dcInsDatos, "Boquilla", oBoquilla) +
        ", " + Motor.CrearParam(dcInsDatos, "Manija", oManija) +
        ", " + Motor.CrearParam(dcInsDatos, "Cilindro", oCilindro) +
        ", " + Motor.CrearParam(dcInsDatos, "Pintura", oPintura) +
        ", " + Motor.CrearParam(dcInsDatos, "Senalizacion", oSenalizacion) +
        ", " + Motor.CrearParam(dcInsDatos, "Acceso", oAcceso) +
        ", " + Motor.CrearParam(dcInsDatos, "Visibilidad", oVisibilidad) +
        ", " + Motor.CrearParam(dcInsDatos, "Hallazgo", oHallazgo) + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        // The log format has slots {0} through {16}, one per argument, in insertion order.
        string stLog = string.Format("CODCONDICION={0},CODINSPECCION={1},Tipo={2},Ubicacion={3},Capacidad={4},FechaRecarga={5},Manometro={6},Pasador={7},Manguera={8},Boquilla={9},Manija={10},Cilindro={11},Pintura={12},Senalizacion={13},Acceso={14},Visibilidad={15},Hallazgo={16}",
            oCodigoRegistro.ToString(), oCodigoInspeccion.ToString(), oTipo.ToString(), oUbicacion.ToString(), oCapacidad.ToString(), oFechaRecarga.ToString(), oManometro.ToString(), 
            oPasador.ToString(), oManguera.ToString(), oBoquilla.ToString(), oManija.ToString(), oCilindro.ToString(), oPintura.ToString(), oSenalizacion.ToString(), oAcceso.ToString(), oVisibilidad.ToString(), oHallazgo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADEXTINTOR_TSS ", "I", stLog);
    }

    /// <summary>
    /// Loads extinguisher rows for one inspection without joins, so values come back exactly as
    /// stored.
    /// </summary>
    public void CargarExtintor(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADEXTINTOR_TSS", "S");
        dcSelFechas.Parameters.Clear();
        dcSelFechas.CommandText = "SELECT CODCONDICION, CODINSPECCION, Tipo, Ubicacion, Capacidad, FechaRecarga, Manometro, Pasador, Manguera, Boquilla, Manija, Cilindro, Pintura, Senalizacion, Acceso, Visibilidad, Hallazgo" +
                " from  INSPECSEGURIDADEXTINTOR_TSS" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECSEGURIDADEXTINTOR_TSS");
    }
    public DataTable DataSourceExtintor
    {
        get { return dsPrincipal.Tables["INSPECSEGURIDADEXTINTOR_TSS"]; }
    }
    public void EliminarExtintor(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADEXTINTOR_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECSEGURIDADEXTINTOR_TSS  WHERE CODCONDICION = " + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0}", oCodAmenaza.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADEXTINTOR_TSS ", "D", stLog);
    }

    /// <summary>
    /// Inserts a cabinet row with fourteen columns. The permission check, table name and audit
    /// entry all use the table name INSPECCIONSEGURIDAGABINETE_TSS as written here.
    /// </summary>
    public void InsertarGabinete(object oCodigoRegistro, object oCodigoInspeccion, object oUbicacion, object oExtintor,
        object oPuerta, object oVentanilla, object oValvula, object oSoporte, object oLlave, object oHacha, object oManguera, object oBoquilla, object oSenalizacion, object oHallazgo)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDAGABINETE_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECCIONSEGURIDAGABINETE_TSS (CODCONDICION, CODINSPECCION, Ubicacion, Extintor, Puerta, Ventanilla, Valvula, Soporte, Llave, Hacha, Manguera, Boquilla, Senalizacion, Hallazgo) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "Ubicacion", oUbicacion) +
        ", " + Motor.CrearParam(dcInsDatos, "Extintor", oExtintor) +
        ", " + Motor.CrearParam(dcInsDatos, "Puerta", oPuerta) +
        ", " + Motor.CrearParam(dcInsDatos, "Ventanilla", oVentanilla) +
        ", " + Motor.CrearParam(dcInsDatos, "Valvula", oValvula) +
        ", " + Motor.CrearParam(dcInsDatos, "Soporte", oSoporte) +
        ", " + Motor.CrearParam(dcInsDatos, "Llave", oLlave) +
        ", " + Motor.CrearParam(dcInsDatos, "Hacha", oHacha) +
        ", " + Motor.CrearParam(dcInsDatos, "Manguera", oManguera) +
        ", " + Motor.CrearParam(dcInsDatos, "Boquilla", oBoquilla) +
        ", " + Motor.CrearParam(dcInsDatos, "Senalizacion", oSenalizacion) +
        ", " + Motor.CrearParam(dcInsDatos, "Hallazgo", oHallazgo) + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0},CODINSPECCION={1},Ubicacion={2},Extintor={3},Puerta={4},Ventanilla={5},Valvula={6},Soporte={7},Llave={8},Hacha={9},Manguera={10},Boquilla={11},Senalizacion={12},Hallazgo={13}",
            oCodigoRegistro.ToString(), oCodigoInspeccion.ToString(), oUbicacion.ToString(), oExtintor.ToString(), oPuerta.ToString(), oVentanilla.ToString(), oValvula.ToString(), oSoporte.ToString(), oLlave.ToString(), oHacha.ToString(), oManguera.ToString(), oBoquilla.ToString(), oSenalizacion.ToString(), oHallazgo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDAGABINETE_TSS ", "I", stLog);
    }

    /// <summary>
    /// Loads cabinet rows for one inspection into the dataset table that DataSourceGabinete reads.
    /// </summary>
    public void CargarGabinete(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDAGABINETE_TSS", "S");
        dcSelFechas.Parameters.Clear();
        dcSelFechas.CommandText = "SELECT CODCONDICION, CODINSPECCION, Ubicacion, Extintor, Puerta, Ventanilla, Valvula, Soporte, Llave, Hacha, Manguera, Boquilla, Senalizacion, Hallazgo" +
                " from  INSPECCIONSEGURIDAGABINETE_TSS" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECCIONSEGURIDAGABINETE_TSS");
    }
    public DataTable DataSourceGabinete
    {
        get { return dsPrincipal.Tables["INSPECCIONSEGURIDAGABINETE_TSS"]; }
    }
    public void EliminarGabinete(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDAGABINETE_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECCIONSEGURIDAGABINETE_TSS  WHERE CODCONDICION = " + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0}", oCodAmenaza.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDAGABINETE_TSS ", "D", stLog);
    }

    /// <summary>
    /// Same column set and flow as InsertarCondicion, written to the stretcher table.
    /// </summary>
    public void InsertarCamilla(object oCodigoRegistro, object oCodigoInspeccion, object oCodAspecto, object oCodDetalleAspecto, object oAplica, object oEstado, object oHallazgo)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADCAMILLA_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECCIONSEGURIDADCAMILLA_TSS (CODCONDICION, CODINSPECCION, CODASPECTO, CODDETALLEASPECTO, APLICA, ESTADO, HALLAZGO) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "CODASPECTO", oCodAspecto) +
        ", " + Motor.CrearParam(dcInsDatos, "CODDETALLEASPECTO", oCodDetalleAspecto) +
        ", " + Motor.CrearParam(dcInsDatos, "APLICA", oAplica) +
        ", " + Motor.CrearParam(dcInsDatos, "ESTADO", oEstado) +
        ", " + Motor.CrearParam(dcInsDatos, "HALLAZGO", oHallazgo) + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0},CODINSPECCION={1},CODASPECTO={2},CODDETALLEASPECTO={3},APLICA={4},ESTADO={5},HALLAZGO={6}", oCodigoRegistro.ToString(),
                                      oCodigoInspeccion.ToString(), oCodAspecto.ToString(), oCodDetalleAspecto.ToString(), oAplica.ToString(), oEstado.ToString(), oHallazgo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADCAMILLA_TSS ", "I", stLog);
    }

    /// <summary>
    /// Same labelled double join as CargarCondicion, over the stretcher table.
    /// </summary>
    public void CargarCamilla(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADCAMILLA_TSS", "S");
        dcSelFechas.Parameters.Clear();
        dcSelFechas.CommandText = "SELECT t1.CODCONDICION, t1.CODINSPECCION, t1.CODASPECTO, t2.valor aspectoinspeccionar, t1.CODDETALLEASPECTO, t3.valor detalleaspecto, t1.APLICA, t1.ESTADO, t1.HALLAZGO" +
                " from  INSPECCIONSEGURIDADCAMILLA_TSS t1" +
                " LEFT JOIN INSPECCIONSEGURIDADTIPO_TSS t2 ON (t1.CODASPECTO = t2.CODREGISTRO)" +
                " LEFT JOIN INSPECCIONSEGURIDADTIPO_TSS t3 ON (t1.CODDETALLEASPECTO = t3.CODREGISTRO)" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECCIONSEGURIDADCAMILLA_TSS");
    }

    public DataTable DataSourceCamilla
    {
        get { return dsPrincipal.Tables["INSPECCIONSEGURIDADCAMILLA_TSS"]; }
    }

    public void EliminarCamilla(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADCAMILLA_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECCIONSEGURIDADCAMILLA_TSS  WHERE CODCONDICION = " + Motor.CrearParam(dcInsDatos, "CODCONDICION", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODCONDICION={0}", oCodAmenaza.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADCAMILLA_TSS ", "D", stLog);
    }

    /// <summary>
    /// Inserts a person who carried out the inspection. CODPERSONA is the row key and CODINSPECCION
    /// links the person to the header.
    /// </summary>
    public void InsertarPersonaRealiza(object oCodigoRegistro, object oCodigoInspeccion, object oIdentificacion, object oNombre, object oCargo)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADREALIZA_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECCIONSEGURIDADREALIZA_TSS (CODPERSONA, CODINSPECCION, IDENTIFICACION, NOMBRE, CARGO) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIdentificacion) +
        ", " + Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) +
        ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODPERSONA={0},CODINSPECCION={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4}", oCodigoRegistro.ToString(), oCodigoInspeccion.ToString(), oIdentificacion.ToString(), oNombre.ToString(), oCargo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADREALIZA_TSS ", "I", stLog);
    }

    /// <summary>
    /// Loads the people who carried out one inspection. The delete that follows matches on
    /// CODPERSONA, not on CODCONDICION as the equipment tables do.
    /// </summary>
    public void CargarPersonaRealiza(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADREALIZA_TSS", "S");
        dcSelFechas.Parameters.Clear();
        dcSelFechas.CommandText = "SELECT CODPERSONA, CODINSPECCION, IDENTIFICACION, NOMBRE, CARGO" +
                " from  INSPECCIONSEGURIDADREALIZA_TSS" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECCIONSEGURIDADREALIZA_TSS");
    }

    public DataTable DataSourcePersonaRealiza
    {
        get { return dsPrincipal.Tables["INSPECCIONSEGURIDADREALIZA_TSS"]; }
    }

    public void EliminarPersonaRealiza(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADREALIZA_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECCIONSEGURIDADREALIZA_TSS  WHERE CODPERSONA = " + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODPERSONA={0}", oCodAmenaza.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADREALIZA_TSS ", "D", stLog);
    }

    /// <summary>
    /// Same five-column person insert as InsertarPersonaRealiza, written to the COPASST table.
    /// </summary>
    public void InsertarPersonaCopasst(object oCodigoRegistro, object oCodigoInspeccion, object oIdentificacion, object oNombre, object oCargo)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADCOPASST_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECCIONSEGURIDADCOPASST_TSS (CODPERSONA, CODINSPECCION, IDENTIFICACION, NOMBRE, CARGO) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIdentificacion) +
        ", " + Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) +
        ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODPERSONA={0},CODINSPECCION={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4}", oCodigoRegistro.ToString(), oCodigoInspeccion.ToString(), oIdentificacion.ToString(), oNombre.ToString(), oCargo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADCOPASST_TSS ", "I", stLog);
    }

    public void CargarPersonaCopasst(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADCOPASST_TSS", "S");
        dcSelFechas.Parameters.Clear();
        dcSelFechas.CommandText = "SELECT CODPERSONA, CODINSPECCION, IDENTIFICACION, NOMBRE, CARGO" +
                " from  INSPECCIONSEGURIDADCOPASST_TSS" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECCIONSEGURIDADCOPASST_TSS");
    }

    public DataTable DataSourcePersonaCopasst
    {
        get { return dsPrincipal.Tables["INSPECCIONSEGURIDADCOPASST_TSS"]; }
    }

    public void EliminarPersonaCopasst(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADCOPASST_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECCIONSEGURIDADCOPASST_TSS  WHERE CODPERSONA = " + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODPERSONA={0}", oCodAmenaza.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADCOPASST_TSS ", "D", stLog);
    }

    /// <summary>
    /// Same five-column person insert, written to the brigade table.
    /// </summary>
    public void InsertarPersonaBrigada(object oCodigoRegistro, object oCodigoInspeccion, object oIdentificacion, object oNombre, object oCargo)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADBRIGADA_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "INSERT INTO INSPECCIONSEGURIDADBRIGADA_TSS (CODPERSONA, CODINSPECCION, IDENTIFICACION, NOMBRE, CARGO) " +
        " VALUES (" + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodigoRegistro) +
        ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion) +
        ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIdentificacion) +
        ", " + Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) +
        ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODPERSONA={0},CODINSPECCION={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4}", oCodigoRegistro.ToString(), oCodigoInspeccion.ToString(), oIdentificacion.ToString(), oNombre.ToString(), oCargo.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADBRIGADA_TSS ", "I", stLog);
    }

    public void CargarPersonaBrigada(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADBRIGADA_TSS", "S");
        dcSelFechas.Parameters.Clear();
        dcSelFechas.CommandText = "SELECT CODPERSONA, CODINSPECCION, IDENTIFICACION, NOMBRE, CARGO" +
                " from  INSPECCIONSEGURIDADBRIGADA_TSS" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECCIONSEGURIDADBRIGADA_TSS");
    }

    public DataTable DataSourcePersonaBrigada
    {
        get { return dsPrincipal.Tables["INSPECCIONSEGURIDADBRIGADA_TSS"]; }
    }

    public void EliminarPersonaBrigada(object oCodAmenaza)
    {
        Motor.Seguridad.Permiso("INSPECCIONSEGURIDADBRIGADA_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECCIONSEGURIDADBRIGADA_TSS  WHERE CODPERSONA = " + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodAmenaza);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODPERSONA={0}", oCodAmenaza.ToString());
        Motor.Auditoria.Pista("SO", "INSPECCIONSEGURIDADBRIGADA_TSS ", "D", stLog);
    }

    /// <summary>
    /// Returns one column of a first-aid kit detail row as text, or "0" when either input fails
    /// validation. For example, Campo "UNIDAD" with CodElemento "42" reads UNIDAD where
    /// CODREGISTRO=42. Campo "UNIDAD,X" or CodElemento "abc" returns "0" without querying.
    /// </summary>
    public string BotiquinInformacion(string CodElemento, string Campo)
    {
        decimal codigo;
        // Campo is placed into the SQL as a column name, so it must be a single identifier: a
        // letter or underscore, then letters, digits or underscores.
        if (Campo == null || !Regex.IsMatch(Campo, "^[A-Za-z_][A-Za-z0-9_]*$"))
            return "0";
        // Parsing with the invariant culture means the decimal point is always ".", regardless of
        // the server's regional settings.
        if (!decimal.TryParse(CodElemento, NumberStyles.Number, CultureInfo.InvariantCulture, out codigo))
            return "0";
        // The parsed number, not the caller's text, is written back with the invariant culture, so
        // the SQL only contains digits and an optional ".".
        string sql = "Select " + Campo + " From INSPECCIONBOTIQUINELEDET_TSS where CODREGISTRO=" + codigo.ToString(CultureInfo.InvariantCulture);
        // Motor.LeerEscalar receives "0" as its second argument, and its result is converted to
        // text with Convert.ToString.
        string result = Convert.ToString(Motor.LeerEscalar(sql, "0"));
        return result;
    }

    /// <summary>
    /// Inserts one kit item for an inspection, kit type and location, always with ESTADOINTERNO set
    /// to 1. That value is what CargarElementoBotiquinGeneral filters on.
    /// </summary>
    public void InsertarElementoBotiquin(object oCodigoRegistro, object oCodigoInspeccion, object oTipo, object oUbicacion, object oCodElemento, object oUnidad, object oCantRequerida, object oEstado, object oCantidad, object oFechaVencimiento)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADBOTIQUIN_TSS ", "I");

        dcInsDatos.Parameters.Clear();
        // ESTADOINTERNO is a constant parameter rather than an argument, so every new item starts
        // in the same internal state.
        dcInsDatos.CommandText = "INSERT INTO INSPECSEGURIDADBOTIQUIN_TSS (CODBOTIQUIN, CODINSPECCION, TIPO, UBICACION, CODELEMENTO, UNIDAD, CANTREQUERIDA, ESTADO, CANTIDAD, FECHAVENCIMIENTO, ESTADOINTERNO)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODBOTIQUIN", oCodigoRegistro)
        + ", " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoInspeccion)
        + ", " + Motor.CrearParam(dcInsDatos, "TIPO", oTipo)
        + ", " + Motor.CrearParam(dcInsDatos, "UBICACION", oUbicacion)
        + ", " + Motor.CrearParam(dcInsDatos, "CODELEMENTO", oCodElemento)
        + ", " + Motor.CrearParam(dcInsDatos, "UNIDAD", oUnidad)
        + ", " + Motor.CrearParam(dcInsDatos, "CANTREQUERIDA", oCantRequerida)
        + ", " + Motor.CrearParam(dcInsDatos, "ESTADO", oEstado)
        + ", " + Motor.CrearParam(dcInsDatos, "CANTIDAD", oCantidad)
        + ", " + Motor.CrearParam(dcInsDatos, "FECHAVENCIMIENTO", oFechaVencimiento)
        + ", " + Motor.CrearParam(dcInsDatos, "ESTADOINTERNO", 1)
        + ")";
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODBOTIQUIN={0},CODINSPECCION={1},TIPO={2},UBICACION={3},CODELEMENTO={4},UNIDAD={5},CANTREQUERIDA={6},ESTADO={7},CANTIDAD={8},FECHAVENCIMIENTO={9}",
            oCodigoRegistro.ToString(), oCodigoInspeccion.ToString(), oTipo.ToString(), oUbicacion.ToString(), oCodElemento.ToString(), oUnidad.ToString(), oCantRequerida.ToString(), oEstado.ToString(), oCantidad.ToString(), oFechaVencimiento.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADBOTIQUIN_TSS ", "I", stLog);
    }

    /// <summary>
    /// Sets ESTADOINTERNO on every item sharing the inspection, type and location. It changes a
    /// whole kit group at once, not a single item.
    /// </summary>
    public void ActualizarElementoBotiquin(object oCodigoGrupo, object oTipo, object oUbicacion, object oEstadoInterno)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADBOTIQUIN_TSS ", "U");

        dcInsDatos.Parameters.Clear();
        // With a value other than 1, the group stops appearing in CargarElementoBotiquinGeneral,
        // whose query keeps only ESTADOINTERNO = 1.
        dcInsDatos.CommandText = "UPDATE INSPECSEGURIDADBOTIQUIN_TSS SET ESTADOINTERNO = " + Motor.CrearParam(dcInsDatos, "ESTADOINTERNO", oEstadoInterno)
        + " WHERE TIPO = " + Motor.CrearParam(dcInsDatos, "TIPO", oTipo)
        + " AND CODINSPECCION = " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodigoGrupo)
        + " AND UBICACION = " + Motor.CrearParam(dcInsDatos, "UBICACION", oUbicacion);

        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODINSPECCION={0},TIPO={1},UBICACION={2},ESTADOINTERNO={3}", oCodigoGrupo.ToString(), oTipo.ToString(), oUbicacion.ToString(), oEstadoInterno.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADBOTIQUIN_TSS ", "U", stLog);
    }

    /// <summary>
    /// Loads the items of one kit group, identified by inspection, type and location, into the
    /// dataset table INSPECSEGURIDADBOTIQUIN_TSS.
    /// </summary>
    public void CargarElementoBotiquin(decimal oCodigoLista, string Tipo, string Ubicacion)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADBOTIQUIN_TSS", "S");
        dcSelFechas.Parameters.Clear();
        // Resolves the item name in two steps: CODELEMENTO finds the kit detail row t2, and that
        // row's own CODELEMENTO finds the catalog row t3 whose ELEMENTO is returned. LEFT JOIN
        // keeps items with no match, returning a null name.
        dcSelFechas.CommandText = "SELECT t1.CODBOTIQUIN, t1.CODINSPECCION, t1.TIPO, t1.UBICACION, t1.CODELEMENTO, t3.ELEMENTO, t1.UNIDAD, t1.CANTREQUERIDA, t1.ESTADO, t1.CANTIDAD, t1.FECHAVENCIMIENTO" +
                " from  INSPECSEGURIDADBOTIQUIN_TSS t1" +
                " LEFT JOIN INSPECCIONBOTIQUINELEDET_TSS t2 ON (t1.CODELEMENTO = t2.CODREGISTRO)" +
                " LEFT JOIN INSPECCIONBOTIQUINELE_TSS t3 ON (t2.CODELEMENTO = t3.CODREGISTRO)" +
                " where CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista) +
                " AND TIPO = " + Motor.CrearParam(dcSelFechas, "TIPO", Tipo) +
                " AND UBICACION = " + Motor.CrearParam(dcSelFechas, "UBICACION", Ubicacion);
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECSEGURIDADBOTIQUIN_TSS");
    }

    public DataTable DataSourceElementoBotiquin
    {
        get { return dsPrincipal.Tables["INSPECSEGURIDADBOTIQUIN_TSS"]; }
    }

    public void EliminarElementoBotiquin(object oCodBotiquin)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADBOTIQUIN_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECSEGURIDADBOTIQUIN_TSS  WHERE CODBOTIQUIN = " + Motor.CrearParam(dcInsDatos, "CODBOTIQUIN", oCodBotiquin);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODBOTIQUIN={0}", oCodBotiquin.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADBOTIQUIN_TSS ", "D", stLog);
    }

    /// <summary>
    /// Deletes the items that match all four keys, so only one element inside one kit group is
    /// removed. The audit text records three of the four keys.
    /// </summary>
    public void EliminarElementoBotiquinMasivo(object oCodInspeccion, object oTipoBotiquin, object oUbicacion, object oCodElemento)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADBOTIQUIN_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECSEGURIDADBOTIQUIN_TSS  WHERE CODINSPECCION = " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodInspeccion) +
            " AND TIPO = " + Motor.CrearParam(dcInsDatos, "TIPO", oTipoBotiquin) +
            " AND UBICACION = " + Motor.CrearParam(dcInsDatos, "UBICACION", oUbicacion) +
            " AND CODELEMENTO = " + Motor.CrearParam(dcInsDatos, "CODELEMENTO", oCodElemento);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODINSPECCION={0}, TIPO={1}, UBICACION={2}", oCodInspeccion.ToString(), oTipoBotiquin.ToString(), oUbicacion.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADBOTIQUIN_TSS ", "D", stLog);
    }

    /// <summary>
    /// Lists the distinct (inspection, type, location) groups whose items have ESTADOINTERNO = 1.
    /// GROUP BY turns many item rows into one row per group.
    /// </summary>
    public void CargarElementoBotiquinGeneral(decimal oCodigoLista)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADBOTIQUIN_TSS", "S");
        dcSelFechas.Parameters.Clear();
        // Fills the same dataset table name as CargarElementoBotiquin, so the two share one
        // dataset slot and callers read whichever was loaded last.
        dcSelFechas.CommandText = "SELECT t1.CODINSPECCION, t1.TIPO, t1.UBICACION" +
                " from  INSPECSEGURIDADBOTIQUIN_TSS t1" +
                " where ESTADOINTERNO = 1" +
                " AND CODINSPECCION = " + Motor.CrearParam(dcSelFechas, "CODINSPECCION", oCodigoLista) +
                " GROUP BY t1.CODINSPECCION, t1.TIPO, t1.UBICACION";
        Motor.CargarDatos(dsPrincipal, daDatosFecha, "INSPECSEGURIDADBOTIQUIN_TSS");
    }

    /// <summary>
    /// Reads the same table as DataSourceElementoBotiquin; its contents depend on which of the two
    /// Cargar methods ran last.
    /// </summary>
    public DataTable DataSourceElementoBotiquinGeneral
    {
        get { return dsPrincipal.Tables["INSPECSEGURIDADBOTIQUIN_TSS"]; }
    }

    /// <summary>
    /// Deletes every item of one kit group by inspection, type and location, regardless of element
    /// or ESTADOINTERNO.
    /// </summary>
    public void EliminarElementoBotiquinGeneral(object oCodGrupo, object oTipo, object oUbicacion)
    {
        Motor.Seguridad.Permiso("INSPECSEGURIDADBOTIQUIN_TSS ", "D");

        dcInsDatos.Parameters.Clear();
        dcInsDatos.CommandText = "DELETE FROM INSPECSEGURIDADBOTIQUIN_TSS  WHERE CODINSPECCION = " + Motor.CrearParam(dcInsDatos, "CODINSPECCION", oCodGrupo) + " AND TIPO = " + Motor.CrearParam(dcInsDatos, "TIPO", oTipo) + " AND UBICACION = " + Motor.CrearParam(dcInsDatos, "UBICACION", oUbicacion);
        Motor.EjecutarNoQuery(dcInsDatos);

        string stLog = string.Format("CODINSPECCION={0},TIPO={1},UBICACION={2}", oCodGrupo.ToString(), oTipo.ToString(), oUbicacion.ToString());
        Motor.Auditoria.Pista("SO", "INSPECSEGURIDADBOTIQUIN_TSS ", "D", stLog);
    }

    /// <summary>
    /// Counts the detail rows defined for a kit type. The type is written into the SQL as a quoted
    /// literal after Comillas doubles its single quotes.
    /// </summary>
    public int ValidarCantidadBotiquin(string Tipo)
    {
        string sql = "SELECT COUNT(*) FROM INSPECCIONBOTIQUINELEDET_TSS WHERE TIPOBOTIQUIN = '" + Comillas(Tipo) + "'";
        int result = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
        return result;
    }

    /// <summary>
    /// Counts the items already stored for one kit group. All three values are compared as quoted
    /// text literals built with Comillas.
    /// </summary>
    public int ValidarCantidadBotiquinActual(string Grupo, string Tipo, string Ubicacion)
    {
        string sql = "SELECT COUNT(*) FROM INSPECSEGURIDADBOTIQUIN_TSS WHERE CODINSPECCION = '" + Comillas(Grupo) + "' AND TIPO = '" + Comillas(Tipo) + "' AND UBICACION = '" + Comillas(Ubicacion) + "'";
        int result = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
        return result;
    }

    /// <summary>
    /// Null becomes an empty string, and each ' is doubled so the value stays inside a SQL string
    /// literal. For example, O'Neil becomes O''Neil.
    /// </summary>
    private static string Comillas(string valor)
    {
        return (valor ?? "").Replace("'", "''");
    }
    }
}
