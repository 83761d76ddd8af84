/*
 * Reads and writes risk assessment rows of ValoracionRiesgo_TSO and the effect and control rows
 * linked to them, using one connection and one reusable command per statement, all created by the
 * Motor passed in. Each command-based operation checks a permission through Motor.Seguridad and
 * rebuilds its command's text and parameters from scratch. It then runs the command or loads a
 * dataset table; CargarFiltro instead returns its command. Except for CargarFiltro and
 * CargarControles, these operations then write an audit trail through Motor.Auditoria. Loaded rows
 * are read back through the DataSource properties, which use the same table names that Seleccionar
 * and CargarControles fill. The Existe and Obtener helpers build literal SQL and read one scalar,
 * with no permission check or audit.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;


namespace EvbeLio.SO.BD
{
  /// <summary>
  /// Each method overwrites the text and parameters of a command kept in a field, so two
  /// overlapping calls to the same method would share one command.
  /// </summary>
  public class ValoracionRiesgoBD : BaseBD
  {
    #region Constructor
    /// <summary>
    /// Every command is created on the same connection cnBD, so all statements of an instance go
    /// through it.
    /// </summary>
    public ValoracionRiesgoBD(Motor motor)
      : base(motor)
    {
      dsValoracionRiesgo = new ValoracionRiesgoDs();
      dsValoracionRiesgoFlt = new ValoracionRiesgoFltDs();
      
      cnBD = Motor.CrearConnection();
      dcIns = Motor.CrearCommand(cnBD);
      dcInsEfecto = Motor.CrearCommand(cnBD);
      dcInsControl = Motor.CrearCommand(cnBD);
      dcUpd = Motor.CrearCommand(cnBD);
      dcSel = Motor.CrearCommand(cnBD);
      dcSelControles = Motor.CrearCommand(cnBD);
      dcSelFiltro = Motor.CrearCommand(cnBD);
      dcDelEfecto = Motor.CrearCommand(cnBD);
      dcDelControl = Motor.CrearCommand(cnBD);

      // The adapters are bound once to the select commands, so Seleccionar and CargarControles
      // only change the command text and parameters before loading through them.
      daDatos = Motor.CrearDataAdapter(dcSel);
      daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
      daControles = Motor.CrearDataAdapter(dcSelControles);
    }
    #endregion

    #region Métodos Públicos
    public void Seleccionar(decimal codValoracionRiesgo)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "S");

      // Parameters are cleared first because dcSel is reused across calls; without this, the
      // parameter added by CrearParam on an earlier call would stay on the command beside the new
      // one.
      dcSel.Parameters.Clear();
      dcSel.CommandText = "SELECT codvaloracionriesgo, codmatrizpeligros, codzona, "
                          + "codclasificacion, codpeligro "
                          + "FROM ValoracionRiesgo_TSO "
                          + "WHERE codvaloracionriesgo = "
                          + Motor.CrearParam(dcSel, "CodValoracionRiesgo", codValoracionRiesgo);

      // Fills the ValoracionRiesgo_TSO table of the shared dataset, the table DataSource returns;
      // the audit trail is written only after this call returns.
      Motor.CargarDatos(dsValoracionRiesgo, daDatos, "ValoracionRiesgo_TSO");

      string pista = string.Format(" CodValoracionRiesgo={0}", codValoracionRiesgo.ToString());
      Motor.Auditoria.Pista("SO", "ValoracionRiesgo", "S", pista);
    }

    public IDbCommand CargarFiltro(object codMatrizPeligros, object codZona)
    {
      // Se da los permisos antes de consultar la información.

      Motor.Seguridad.Permiso("ValoracionRiesgo", "S");

      dcSelFiltro.Parameters.Clear();
      // The text must be reset because conditions are appended to it: with codMatrizPeligros 4 and
      // codZona DBNull.Value, the result holds only the CODMATRIZPELIGRO condition, and with both
      // DBNull.Value the text stays empty and no parameter is added.
      dcSelFiltro.CommandText = string.Empty;

      if (codMatrizPeligros != DBNull.Value)
      {
        // Each call starts from an empty text and builds only the conditions, each starting with
        // " AND ", for the caller to append after a WHERE clause.
        dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODMATRIZPELIGRO = " + Motor.CrearParam(dcSelFiltro, "CODMATRIZPELIGRO", codMatrizPeligros);
      }
      if (codZona != DBNull.Value)
      {
        // The zone goes in as its string form, matching how codZona is handled as text elsewhere
        // in this class.
        dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODZONA = " +  Motor.CrearParam(dcSelFiltro, "CODZONA", codZona.ToString());
      }
      // The command is returned without being run, and the next call overwrites this same command,
      // so the caller must use it first.
      return dcSelFiltro;
    }

    public void CargarControles(decimal codValoracionRiesgo)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "S");

      dcSelControles.Parameters.Clear();
      // The join on TipoControl_TSO adds the control type's name, so a control row whose
      // codtipocontrol has no match in TipoControl_TSO is left out of the result.
      dcSelControles.CommandText = "SELECT cvr.codtipocontrol, tc.tipocontrol, cvr.control "
                          + "FROM ControlXValoracionRiesgo_TSO cvr, TipoControl_TSO tc "
                          + "WHERE tc.codtipocontrol = cvr.codtipocontrol "
                          + "AND cvr.codvaloracionriesgo = "
                          + Motor.CrearParam(dcSelControles, "CodValoracionRiesgo", codValoracionRiesgo);

      // Loads into a second table of the same dataset that Seleccionar uses, read back through
      // DataSourceControles.
      Motor.CargarDatos(dsValoracionRiesgo, daControles, "ControlXValoracionRiesgo_TSO");
    }

    public void Insertar(decimal codValoracionRiesgo, decimal codMatrizPeligros, string codZona, decimal codClasificacion, decimal codPeligro)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "I");

      dcIns.Parameters.Clear();
      // The key codvaloracionriesgo is supplied by the caller, not generated here;
      // ObtenerCodValoracionRiesgo can look a row up by the other four columns.
      dcIns.CommandText = "INSERT INTO ValoracionRiesgo_TSO "
                                        + "(codvaloracionriesgo, codmatrizpeligros, codzona, "
                                        + "codclasificacion, codpeligro) VALUES ("
                                        + Motor.CrearParam(dcIns, "CodValoracionRiesgo", codValoracionRiesgo)
                                        + ", " + Motor.CrearParam(dcIns, "CodMatrizPeligros", codMatrizPeligros)
                                        + ", " + Motor.CrearParam(dcIns, "CodZona", codZona)
                                        + ", " + Motor.CrearParam(dcIns, "CodClasificacion", codClasificacion)
                                        + ", " + Motor.CrearParam(dcIns, "CodPeligro", codPeligro)
                                        + ")";
      Motor.EjecutarNoQuery(dcIns);

      // The trail lists every inserted value, with codZona written as given.
      string pista = string.Format(" CodValoracionRiesgo={0} CodMatrizPeligros={1} CodZona={2} CodClasificacion={3} CodPeligro{4}",
                                  codValoracionRiesgo.ToString(), codMatrizPeligros.ToString(), codZona, codClasificacion.ToString(), codPeligro.ToString());
      Motor.Auditoria.Pista("SO", "ValoracionRiesgo", "I", pista);
    }

    public void InsertarEfecto(decimal codEfecto, decimal codValoracionRiesgo)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "I");

      dcInsEfecto.Parameters.Clear();
      // Links an effect to an assessment; the permission checked is on ValoracionRiesgo, but the
      // audit entry below uses EfectoValoracionRiesgo as its object name.
      dcInsEfecto.CommandText = "INSERT INTO EfectoXValoracionRiesgo_TSO "
                                        + "(codefecto, codvaloracionriesgo) VALUES ("
                                        + Motor.CrearParam(dcInsEfecto, "CodEfecto", codEfecto)
                                        + ", " + Motor.CrearParam(dcInsEfecto, "CodValoracionRiesgo", codValoracionRiesgo)
                                        + ")";
      Motor.EjecutarNoQuery(dcInsEfecto);
      
      string pista = string.Format(" CodEfecto={0} CodValoracionRiesgo={1}",
                                  codEfecto.ToString(), codValoracionRiesgo.ToString());
      Motor.Auditoria.Pista("SO", "EfectoValoracionRiesgo", "I", pista);
    }

   public void InsertarControl(decimal codTipoControl, decimal codValoracionRiesgo, string control)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "I");

      dcInsControl.Parameters.Clear();
      // InsertarControl does not check for an existing row itself; ExisteControlValoracionRiesgo
      // looks for one with the same type and assessment codes.
      dcInsControl.CommandText = "INSERT INTO ControlXValoracionRiesgo_TSO "
                                        + "(codtipocontrol, codvaloracionriesgo, control) VALUES ("
                                        + Motor.CrearParam(dcInsControl, "CodTipoControl", codTipoControl)
                                        + ", " + Motor.CrearParam(dcInsControl, "CodValoracionRiesgo", codValoracionRiesgo)
                                        + ", " + Motor.CrearParam(dcInsControl, "Control", control)
                                        + ")";
      Motor.EjecutarNoQuery(dcInsControl);
      
      string pista = string.Format(" CodTipoControl={0} CodValoracionRiesgo={1} Control={2}",
                                  codTipoControl.ToString(), codValoracionRiesgo.ToString(), control);
      Motor.Auditoria.Pista("SO", "ControlValoracionRiesgo", "I", pista);
    }

    public void Actualizar(decimal codValoracionRiesgo,
                           string codZona, decimal codClasificacion, decimal codPeligro)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "U");

      dcUpd.Parameters.Clear();
      // codmatrizpeligros is not in the SET list, so an assessment keeps the hazard matrix it was
      // inserted with; only zone, classification and hazard change.
      dcUpd.CommandText = "UPDATE ValoracionRiesgo_TSO SET "
                        + "codzona = " + Motor.CrearParam(dcUpd, "CodZona", codZona)
                        + ", "
                        + " codclasificacion = " + Motor.CrearParam(dcUpd, "CodClasificacion", codClasificacion)
                        + ", "
                        + " codpeligro = " + Motor.CrearParam(dcUpd, "CodPeligro", codPeligro)
                        + " WHERE codvaloracionriesgo = " + Motor.CrearParam(dcUpd, "CodValoracionRiesgo", codValoracionRiesgo);
      Motor.EjecutarNoQuery(dcUpd);

      string pista = string.Format(" CodValoracionRiesgo={0} CodZona={1} CodClasificacion={2} CodPeligro={3}",
                                  codValoracionRiesgo.ToString(), codZona, codClasificacion.ToString(), codPeligro.ToString());
      Motor.Auditoria.Pista("SO", "ValoracionRiesgo", "U", pista);
    }

    /// <summary>
    /// Removing an effect link is checked against the U permission on ValoracionRiesgo, while the
    /// audit entry is recorded with action D.
    /// </summary>
    public void BorrarEfecto(decimal codEfecto, decimal codValoracionRiesgo)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "U");

      dcDelEfecto.Parameters.Clear();
      dcDelEfecto.CommandText = "DELETE FROM EfectoXValoracionRiesgo_TSO WHERE codefecto = "
                                + Motor.CrearParam(dcDelEfecto, "CodEfecto", codEfecto)
                                + " AND codvaloracionriesgo = "
                                + Motor.CrearParam(dcDelEfecto, "CodValoracionRiesgo", codValoracionRiesgo);
      Motor.EjecutarNoQuery(dcDelEfecto);

      string pista = string.Format(" CodEfecto={0} CodValoracionRiesgo={1}", codEfecto.ToString(), codValoracionRiesgo.ToString());
      Motor.Auditoria.Pista("SO", "EfectoValoracionRiesgo", "D", pista);
    }  
    
    /// <summary>
    /// As in BorrarEfecto, the check uses U and the audit uses D; every control row with this type
    /// code for the assessment matches the WHERE clause.
    /// </summary>
    public void BorrarControl(decimal codTipoControl, decimal codValoracionRiesgo)
    {
      // Se da los permisos antes de consultar la información.
      Motor.Seguridad.Permiso("ValoracionRiesgo", "U");

      dcDelControl.Parameters.Clear();
      dcDelControl.CommandText = "DELETE FROM ControlXValoracionRiesgo_TSO WHERE codtipocontrol = "
                                + Motor.CrearParam(dcDelControl, "CodTipoControl", codTipoControl)
                                + " AND codvaloracionriesgo = "
                                + Motor.CrearParam(dcDelControl, "CodValoracionRiesgo", codValoracionRiesgo);
      Motor.EjecutarNoQuery(dcDelControl);

      string pista = string.Format(" CodTipoControl={0} CodValoracionRiesgo={1}", codTipoControl.ToString(), codValoracionRiesgo.ToString());
      Motor.Auditoria.Pista("SO", "ControlValoracionRiesgo", "D", pista);
    }   

    public bool ExisteValoracionRiesgo(decimal codValoracionRiesgo, decimal codMatrizPeligros, string codZona, decimal codClasificacion, decimal codPeligro)
    {
      // The given codValoracionRiesgo is excluded with <>, so an assessment being edited is not
      // counted as its own duplicate: if only record 10 holds these values, checking with 10
      // returns false and checking with 12 returns true. Numbers go into the SQL text through
      // ToString, the zone through Motor.Sql.Cadena.
      string sqlCmd = "SELECT 'ValoracionRiesgo' FROM ValoracionRiesgo_TSO WHERE codvaloracionriesgo <> " + codValoracionRiesgo.ToString()
                    + " AND codmatrizpeligros = " + codMatrizPeligros.ToString()
                    + " AND codzona = " + Motor.Sql.Cadena(codZona)
                    + " AND codclasificacion = " + codClasificacion.ToString()
                    + " AND codpeligro = " + codPeligro.ToString();

      // A matching row yields the constant 'ValoracionRiesgo', which is never empty; String.Empty
      // is passed as the default, and both null and empty give false.
      string result = (string)Motor.LeerEscalar(sqlCmd, String.Empty);
      if (String.IsNullOrEmpty(result)) 
        return false;
      else
        return true; 
    }

    public decimal ObtenerCodMatrizPeligros(decimal codValoracionRiesgo)
    {
      string sqlCmd = "SELECT codmatrizpeligros FROM ValoracionRiesgo_TSO WHERE codvaloracionriesgo = " + codValoracionRiesgo.ToString();
      // The unboxing cast needs the scalar to be a boxed decimal; decimal.MinusOne is passed as
      // the default value.
      decimal result = (decimal)Motor.LeerEscalar(sqlCmd, decimal.MinusOne);
      return result;
    }

    public decimal ObtenerCodZona(decimal codValoracionRiesgo)
    {
      // Zone text that is not a number makes Convert.ToDecimal throw FormatException; the default
      // -1 passes through as -1.
      string sqlCmd = "SELECT codzona FROM ValoracionRiesgo_TSO WHERE codvaloracionriesgo = " + codValoracionRiesgo.ToString();
      // codzona is stored as text, so the scalar is converted rather than unboxed.
      decimal result = Convert.ToDecimal(Motor.LeerEscalar(sqlCmd, decimal.MinusOne));
      return result;
    }

    public bool ExisteControlValoracionRiesgo(decimal codTipoControl, decimal codValoracionRiesgo)
    {
      // Returns true when the pair of type and assessment codes already has a control row.
      string sqlCmd = "SELECT 'Control' FROM ControlXValoracionRiesgo_TSO WHERE codtipocontrol = " + codTipoControl.ToString()
                    + " AND codvaloracionriesgo = " + codValoracionRiesgo.ToString();

      string result = (string)Motor.LeerEscalar(sqlCmd, String.Empty);
      if (String.IsNullOrEmpty(result))
        return false;
      else
        return true;
    }

    public bool ExisteEvaluacionValoracionRiesgo(decimal codValoracionRiesgo)
    {
      // This check and the next look for rows in other tables that refer to the assessment,
      // EvaluacionValoracionRiesgo_TSO here and IntervValoracionRiesgo_TSO below; the selected
      // constant only makes the scalar non-empty.
      string sqlCmd = "SELECT 'Evaluacion' FROM EvaluacionValoracionRiesgo_TSO WHERE codvaloracionriesgo = " + codValoracionRiesgo.ToString();

      string result = (string)Motor.LeerEscalar(sqlCmd, String.Empty);
      if (String.IsNullOrEmpty(result))
        return false;
      else
        return true;
    }

    public bool ExisteIntervencionValoracionRiesgo(decimal codValoracionRiesgo)
    {
      string sqlCmd = "SELECT 'Intervencion' FROM IntervValoracionRiesgo_TSO WHERE codvaloracionriesgo = " + codValoracionRiesgo.ToString();

      string result = (string)Motor.LeerEscalar(sqlCmd, String.Empty);
      if (String.IsNullOrEmpty(result))
        return false;
      else
        return true;
    }

    public string ObtenerCategoriaPeligro(decimal codCategoria)
    {
      // codCategoria is matched against codgruporiesgo in GrupoRiesgo_TSS and the group's
      // gruporiesgo text is returned, with String.Empty as the default.
      string sqlCmd = "SELECT gruporiesgo FROM GrupoRiesgo_TSS WHERE codgruporiesgo = " + codCategoria.ToString();
      string result = (string)Motor.LeerEscalar(sqlCmd, String.Empty);
      return result;
    }

    public string ObtenerPeligro(decimal codPeligro, decimal codClasificacion = decimal.MinValue )
    {
      string sqlCmd = "SELECT factorriesgo FROM FactorRiesgo_TSS WHERE codfactorriesgo = " + codPeligro.ToString();
	    // decimal.MinValue marks that no classification was given: ObtenerPeligro(7) queries only
	    // codfactorriesgo = 7, while ObtenerPeligro(7, 3) also requires codgruporiesgo = 3, so a
	    // hazard outside group 3 yields the default String.Empty.
	    if (codClasificacion != decimal.MinValue)
		    sqlCmd += " AND codgruporiesgo = " + codClasificacion.ToString();

      string result = (string)Motor.LeerEscalar(sqlCmd, String.Empty);
      return result;
    }

    public decimal ObtenerCodValoracionRiesgo(decimal codMatrizPeligros, string codZona, decimal codClasificacion, decimal codPeligro)
    {
      // Uses the same four columns as ExisteValoracionRiesgo but with no exclusion.
      // decimal.MinValue is the default, and Convert.ToDecimal accepts the scalar in any numeric
      // type it implements IConvertible for.
      string sqlCmd = "SELECT codvaloracionriesgo FROM ValoracionRiesgo_TSO WHERE codmatrizpeligros = " + codMatrizPeligros.ToString()
                    + " AND codzona = " + Motor.Sql.Cadena(codZona)
                    + " AND codclasificacion = " + codClasificacion.ToString()
                    + " AND codpeligro = " + codPeligro.ToString();
      return Convert.ToDecimal(Motor.LeerEscalar(sqlCmd, decimal.MinValue));
    }
    #endregion 

    #region Propiedades Públicas
    /// <summary>
    /// The table names in these three properties are the same names passed to Motor.CargarDatos, so
    /// renaming one means renaming the other.
    /// </summary>
    public System.Data.DataTable DataSource
    {
      get { return dsValoracionRiesgo.Tables["ValoracionRiesgo_TSO"]; }
    }

    public System.Data.DataTable DataSourceFiltro
    {
      get { return dsValoracionRiesgoFlt.Tables["Filtro"]; }
    }

    public System.Data.DataTable DataSourceControles
    {
      get { return dsValoracionRiesgo.Tables["ControlXValoracionRiesgo_TSO"]; }
    }
    #endregion

    #region Métodos Protegidos
    /// <summary>
    /// With disposing true, the datasets, connection and commands are disposed; the fields are set
    /// to null in both cases, and base.Dispose runs last.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        dsValoracionRiesgo.Dispose();
        dsValoracionRiesgoFlt.Dispose();

        cnBD.Dispose();
        dcIns.Dispose();
        dcInsEfecto.Dispose();
        dcInsControl.Dispose();
        dcUpd.Dispose();
        dcSel.Dispose();
        dcSelControles.Dispose();
        dcSelFiltro.Dispose();
        dcDelEfecto.Dispose();
        dcDelControl.Dispose();
      }
      dsValoracionRiesgo = null;
      dsValoracionRiesgoFlt = null;
      cnBD = null;
      dcIns = null;
      dcInsEfecto = null;
      dcInsControl = null;
      dcUpd = null;
      dcSel = null;
      dcSelControles = null;
      dcSelFiltro = null;
      dcDelEfecto = null;
      dcDelControl = null;

      base.Dispose(disposing);
    }
    #endregion

    #region Atributos
    /// <summary>
    /// The first dataset holds both the assessment table and the control table, the second the
    /// Filtro table.
    /// </summary>
    private ValoracionRiesgoDs dsValoracionRiesgo;
    private ValoracionRiesgoFltDs dsValoracionRiesgoFlt;
    
    /// <summary>
    /// One connection is shared by the nine commands that follow, and each command is used by
    /// exactly one public method.
    /// </summary>
    private IDbConnection cnBD;
    private IDbCommand dcIns;
    private IDbCommand dcInsEfecto;
    private IDbCommand dcInsControl;
    private IDbCommand dcUpd;
    private IDbCommand dcSel;
    private IDbCommand dcSelControles;
    private IDbCommand dcSelFiltro;
    private IDbCommand dcDelEfecto;
    private IDbCommand dcDelControl;

    /// <summary>
    /// Bound in the constructor to dcSel, dcSelFiltro and dcSelControles respectively.
    /// </summary>
    private IDbDataAdapter daDatos;
    private IDbDataAdapter daFiltro;
    private IDbDataAdapter daControles;
    #endregion
  }
}
