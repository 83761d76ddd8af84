/*
 * Gives access to table Programa_TBS. The constructor builds one insert, one update, one delete
 * and one select-by-key command, all on a single connection obtained from Motor, and they are
 * reused on every call. Insertar, Actualizar and Borrar follow the same sequence: build an audit
 * text, check permission with Motor.Seguridad.Permiso, set the parameters with Motor.ValorParam,
 * execute, then call Motor.Auditoria.Pista. Seleccionar loads the matching row into dsPrograma,
 * which DataSource then exposes. The smaller lookups read single values with inline SQL, and
 * CargarFiltro returns a new command holding a chain of AND conditions.
 */
namespace EvbeLio.BS.BD
{
	/// <summary>
	/// Clase ProgramaBD, que interactÃºa con la fuente de datos en la tabla Programa_TBS
	/// 
	/// </summary>
	public class ProgramaBD : EVROLIN.HG.BD.BaseBD
	{
    /// <summary>
    /// Dataset that Seleccionar fills through daDatos and whose Programa_TBS table is returned by
    /// DataSource.
    /// </summary>
    private ProgramaDs dsPrograma;
    /// <summary>
    /// The four commands get their SQL once, in the constructor; later calls only assign new
    /// parameter values, so each instance reuses the same command objects.
    /// </summary>
    private System.Data.IDbCommand dcIns;
    private System.Data.IDbCommand dcUpd;
    private System.Data.IDbCommand dcDel;
    private System.Data.IDbCommand dcSel;

    /// <summary>
    /// Single connection to which the four commands and every command returned by CargarFiltro are
    /// bound.
    /// </summary>
    private System.Data.IDbConnection cnBD;
    private System.Data.IDbDataAdapter daDatos;
    private System.Data.IDbCommand dcSelFiltro;
    private System.Data.IDbDataAdapter daFiltro;
    /// <summary>
    /// Dataset whose table named Filtro is returned by DataSourceFiltro.
    /// </summary>
    private ProgramaFltDs dsFiltro;
	/// <summary>
	/// Crea una nueva instancia de la clase <see cref="ProgramaBD"/>. Recibe un objeto
	/// <see cref="Motor"/>, en donde tiene la conexiÃ³n a los datos. en MotorBD
	/// </summary>
	public ProgramaBD( EVROLIN.HG.BD.Motor MotorBD ) : base( MotorBD )
	{
          dsPrograma = new ProgramaDs( );
          dsFiltro = new ProgramaFltDs( );

          // The connection is created before the commands because each command is built against
          // it.
          cnBD = Motor.CrearConnection(  );


        dcIns = Motor.CrearCommand( cnBD );
        dcUpd = Motor.CrearCommand( cnBD );
        dcDel = Motor.CrearCommand( cnBD );
        dcSel = Motor.CrearCommand( cnBD );

        // daDatos runs dcSel, so the CodPrograma value set on dcSel in Seleccionar decides which
        // row CargarDatos loads.
        daDatos = Motor.CrearDataAdapter( dcSel ) ;

        // The column list and the placeholder list are in the same order. Each CrearParam result
        // is written into the SQL, and ValorParam later sets a value under the same name, so
        // adding a column means changing both lists and Insertar.
        dcIns.CommandText = "Insert into Programa_TBS(" + "CodPrograma" + ",CodInstitucion"  + ",CodAreaConocimiento"  + ",CodMedidaTiempo"  + ",CodModalidadAcademica"  + ",Programa"  + ",NumeroNiveles"  + ",Intensidad"  + ",Acreditado"  + ",ActualizaHojaVida"  + ",Estado"  + ",CodIcfes"  + ",CodResponsable" + ") values(" + Motor.CrearParam( dcIns, "CodPrograma") + "," +  Motor.CrearParam( dcIns, "CodInstitucion") + "," +  Motor.CrearParam( dcIns, "CodAreaConocimiento") + "," +  Motor.CrearParam( dcIns, "CodMedidaTiempo") + "," +  Motor.CrearParam( dcIns, "CodModalidadAcademica") + "," +  Motor.CrearParam( dcIns, "Programa") + "," +  Motor.CrearParam( dcIns, "NumeroNiveles") + "," +  Motor.CrearParam( dcIns, "Intensidad") + "," +  Motor.CrearParam( dcIns, "Acreditado") + "," +  Motor.CrearParam( dcIns, "ActualizaHojaVida") + "," +  Motor.CrearParam( dcIns, "Estado") + "," +  Motor.CrearParam( dcIns, "CodIcfes") + "," +  Motor.CrearParam( dcIns, "CodResponsable") + ")";

        // Every column except CodPrograma is set here; CodPrograma appears only in the WHERE
        // clause, so Actualizar can't change a program's code, only pick the row to change.
        dcUpd.CommandText = "Update Programa_TBS set " + "CodInstitucion" + "=" + Motor.CrearParam( dcUpd, "CodInstitucion") + ",CodAreaConocimiento" + "=" + Motor.CrearParam( dcUpd, "CodAreaConocimiento") + ",CodMedidaTiempo" + "=" + Motor.CrearParam( dcUpd, "CodMedidaTiempo") + ",CodModalidadAcademica" + "=" + Motor.CrearParam( dcUpd, "CodModalidadAcademica") + ",Programa" + "=" + Motor.CrearParam( dcUpd, "Programa") + ",NumeroNiveles" + "=" + Motor.CrearParam( dcUpd, "NumeroNiveles") + ",Intensidad" + "=" + Motor.CrearParam( dcUpd, "Intensidad") + ",Acreditado" + "=" + Motor.CrearParam( dcUpd, "Acreditado") + ",ActualizaHojaVida" + "=" + Motor.CrearParam( dcUpd, "ActualizaHojaVida") + ",Estado" + "=" + Motor.CrearParam( dcUpd, "Estado") + ",CodIcfes" + "=" + Motor.CrearParam( dcUpd, "CodIcfes") + ",CodResponsable" + "=" + Motor.CrearParam( dcUpd, "CodResponsable")

+" where CodPrograma" + "=" + Motor.CrearParam( dcUpd , "CodPrograma"); ;

        // Deletes by key only, so at most the rows with that CodPrograma are removed.
        dcDel.CommandText = "Delete from Programa_TBS " + " where CodPrograma" + "=" + Motor.CrearParam( dcDel , "CodPrograma"); ;

        // Reads all thirteen columns, filtered by key, for Seleccionar.
        dcSel.CommandText = "Select CodPrograma,CodInstitucion,CodAreaConocimiento,CodMedidaTiempo,CodModalidadAcademica,Programa,NumeroNiveles,Intensidad,Acreditado,ActualizaHojaVida,Estado,CodIcfes,CodResponsable from Programa_TBS "  +" where CodPrograma" + "=" + Motor.CrearParam( dcSel, "CodPrograma"); ;
		
	}


	/// <summary>
	/// Limpiar sÃ³lo los recursos usados por la clase <see cref="ProgramaBD"/>. 
	/// </summary>
	protected override void Dispose( bool disposing )
	{
    // Commands, connection and dataset are disposed only when disposing is true; the fields below
    // are set to null in both cases.
    if ( disposing )
    {
      cnBD.Dispose();
      dsPrograma.Dispose( );

      dcIns.Dispose();
      dcUpd.Dispose();
      dcDel.Dispose();
      dcSel.Dispose();
    }

    cnBD = null;
    dsPrograma= null;

    dcIns = null;
    dcUpd = null;
    dcDel = null;
    dcSel = null;

		// Base class cleanup runs last, after this class has released its own objects.
		base.Dispose( disposing );
	}



  /// <summary>
  /// CodIcfes and CodResponsable are object, so any value type can be passed. ToString is called on
  /// every argument, so a null string or object throws while Valores is being built, before the
  /// permission check or the database is reached.
  /// </summary>
  public void Insertar( decimal CodPrograma, decimal CodInstitucion, decimal CodAreaConocimiento, decimal CodMedidaTiempo, string CodModalidadAcademica, string Programa, decimal NumeroNiveles, decimal Intensidad, string Acreditado, string ActualizaHojaVida, string Estado, object CodIcfes, object CodResponsable )
  {
    // Audit text in the form " CodPrograma=5 CodInstitucion=2 ..." with the values in column
    // order; it is passed to Pista after the insert.
    string Valores = " CodPrograma=" + CodPrograma.ToString( ) +
                     " CodInstitucion=" + CodInstitucion.ToString( ) +
                     " CodAreaConocimiento=" + CodAreaConocimiento.ToString( ) +
                     " CodMedidaTiempo=" + CodMedidaTiempo.ToString( ) +
                     " CodModalidadAcademica=" + CodModalidadAcademica.ToString( ) +
                     " Programa=" + Programa.ToString( ) +
                     " NumeroNiveles=" + NumeroNiveles.ToString( ) +
                     " Intensidad=" + Intensidad.ToString( ) +
                     " Acreditado=" + Acreditado.ToString( ) +
                     " ActualizaHojaVida=" + ActualizaHojaVida.ToString( ) +
                     " Estado=" + Estado.ToString( ) +
                     " CodIcfes=" + CodIcfes.ToString( ) +
                     " CodResponsable=" + CodResponsable.ToString( );

          
      Motor.Seguridad.Permiso( "Programa", "I");
      Motor.ValorParam( dcIns, "CodPrograma", CodPrograma );
      Motor.ValorParam( dcIns, "CodInstitucion", CodInstitucion );
      Motor.ValorParam( dcIns, "CodAreaConocimiento", CodAreaConocimiento );
      Motor.ValorParam( dcIns, "CodMedidaTiempo", CodMedidaTiempo );
      Motor.ValorParam( dcIns, "CodModalidadAcademica", CodModalidadAcademica );
      Motor.ValorParam( dcIns, "Programa", Programa );
      Motor.ValorParam( dcIns, "NumeroNiveles", NumeroNiveles );
      Motor.ValorParam( dcIns, "Intensidad", Intensidad );
      Motor.ValorParam( dcIns, "Acreditado", Acreditado );
      Motor.ValorParam( dcIns, "ActualizaHojaVida", ActualizaHojaVida );
      Motor.ValorParam( dcIns, "Estado", Estado );
      Motor.ValorParam( dcIns, "CodIcfes", CodIcfes );
      Motor.ValorParam( dcIns, "CodResponsable", CodResponsable );


			Motor.EjecutarNoQuery( dcIns );
			Motor.Auditoria.Pista( "BS", "Programa", "I", Valores);
		
  }



  /// <summary>
  /// Same sequence as Insertar, but on dcUpd with action U; CodPrograma only selects the row to
  /// change.
  /// </summary>
  public void Actualizar( decimal CodPrograma, decimal CodInstitucion, decimal CodAreaConocimiento, decimal CodMedidaTiempo, string CodModalidadAcademica, string Programa, decimal NumeroNiveles, decimal Intensidad, string Acreditado, string ActualizaHojaVida, string Estado, object CodIcfes, object CodResponsable )
  {

      string  Valores = " CodPrograma=" + CodPrograma.ToString( ) +
                     " CodInstitucion=" + CodInstitucion.ToString( ) +
                     " CodAreaConocimiento=" + CodAreaConocimiento.ToString( ) +
                     " CodMedidaTiempo=" + CodMedidaTiempo.ToString( ) +
                     " CodModalidadAcademica=" + CodModalidadAcademica.ToString( ) +
                     " Programa=" + Programa.ToString( ) +
                     " NumeroNiveles=" + NumeroNiveles.ToString( ) +
                     " Intensidad=" + Intensidad.ToString( ) +
                     " Acreditado=" + Acreditado.ToString( ) +
                     " ActualizaHojaVida=" + ActualizaHojaVida.ToString( ) +
                     " Estado=" + Estado.ToString( ) +
                     " CodIcfes=" + CodIcfes.ToString( ) +
                     " CodResponsable=" + CodResponsable.ToString( );

          
      Motor.Seguridad.Permiso( "Programa", "U");
      Motor.ValorParam( dcUpd, "CodPrograma", CodPrograma );
      Motor.ValorParam( dcUpd, "CodInstitucion", CodInstitucion );
      Motor.ValorParam( dcUpd, "CodAreaConocimiento", CodAreaConocimiento );
      Motor.ValorParam( dcUpd, "CodMedidaTiempo", CodMedidaTiempo );
      Motor.ValorParam( dcUpd, "CodModalidadAcademica", CodModalidadAcademica );
      Motor.ValorParam( dcUpd, "Programa", Programa );
      Motor.ValorParam( dcUpd, "NumeroNiveles", NumeroNiveles );
      Motor.ValorParam( dcUpd, "Intensidad", Intensidad );
      Motor.ValorParam( dcUpd, "Acreditado", Acreditado );
      Motor.ValorParam( dcUpd, "ActualizaHojaVida", ActualizaHojaVida );
      Motor.ValorParam( dcUpd, "Estado", Estado );
      Motor.ValorParam( dcUpd, "CodIcfes", CodIcfes );
      Motor.ValorParam( dcUpd, "CodResponsable", CodResponsable );


			Motor.EjecutarNoQuery( dcUpd );
			Motor.Auditoria.Pista( "BS", "Programa", "U", Valores );
		
  }



  /// <summary>
  /// Loads the row for CodPrograma into the Programa_TBS table of dsPrograma, which callers then
  /// read through DataSource.
  /// </summary>
  public void Seleccionar( decimal CodPrograma )
  {

      string Valores = " CodPrograma=" + CodPrograma.ToString( );
          
      Motor.Seguridad.Permiso( "Programa", "S");
      Motor.ValorParam( dcSel, "CodPrograma", CodPrograma );

			Motor.CargarDatos( dsPrograma, daDatos, "Programa_TBS" );
			Motor.Auditoria.Pista( "BS", "Programa", "S", Valores );
		
  }



  /// <summary>
  /// Deletes by key, with permission check D before and audit call D after.
  /// </summary>
  public void Borrar( decimal CodPrograma )
  {
      string Valores = " CodPrograma=" + CodPrograma.ToString( );

      Motor.Seguridad.Permiso( "Programa", "D");

      Motor.ValorParam( dcDel, "CodPrograma", CodPrograma );


			Motor.EjecutarNoQuery( dcDel );
     	Motor.Auditoria.Pista( "BS", "Programa", "D", Valores);
		
  }

    /// <summary>
    /// Returns the institution name read as a scalar and cast to string. The code is placed
    /// directly into the SQL text via ToString instead of a parameter, and "" is passed as
    /// LeerEscalar's second argument.
    /// </summary>
    public string ValidaInstitucion(decimal CodInstitucion)
    {
        string vSql;
        string vRetorno = "";
        vSql = "Select Institucion from Institucion_TH where CodInstitucion=" + CodInstitucion.ToString();
        vRetorno = (string)Motor.LeerEscalar(vSql, "");
        return vRetorno;
    }

    public decimal ControlSubPrograma(decimal CodPrograma)
    {
        string vSql;
        decimal vRetorno = 0;
        // Motor.Sql.Numero formats the code into the SQL text. Count(*) always returns one row, so
        // the result is 0 when the program has no subprograms.
        vSql = "Select Count(*) Subprogramas from SubPrograma_TBS where CodPrograma=" + Motor.Sql.Numero(CodPrograma);
        // The scalar is turned into text and parsed back into a decimal; for example a count of 3
        // becomes "3" and then 3m.
        vRetorno = decimal.Parse(Motor.LeerEscalar(vSql).ToString());
        return vRetorno;

    }

    /// <summary>
    /// Returns the estado column as text; 0 is passed as LeerEscalar's second argument, and the
    /// result is converted with ToString.
    /// </summary>
    public string ObtenerEstadoPrograma(decimal CodPrograma) {
        var vSQL = "select estado from programa_tbs where codprograma = " + CodPrograma.ToString();
        return Motor.LeerEscalar(vSQL,0).ToString();
    }

    /// <summary>
    /// Returns the table filled by the last Seleccionar call on this instance.
    /// </summary>
    public System.Data.DataTable DataSource
    {
        get { return dsPrograma.Tables["Programa_TBS"]; }
    }

    #region "Filtros"
    /// <summary>
    /// Metodo para carga según los filtros para la clase <see cref="ProgramaBD"/>. 
    /// </summary>
    public System.Data.IDbCommand CargarFiltro(decimal CodInstitucion, decimal CodAreaConocimiento,
        decimal CodMedidaTiempo, string CodModalidadAcademica, string Programa, string Estado)
    {
        // The new command starts with empty text, and each filter that applies appends " AND ...".
        // The result is therefore empty when no filter applies and otherwise starts with " AND ",
        // reading as conditions to add after an existing WHERE clause.
        System.Data.IDbCommand DbCmdFil = Motor.CrearCommand(cnBD);
        {
            // A decimal's ToString is never blank, so only the > 0 test decides here. For example,
            // CodInstitucion 0 adds nothing, while 12 adds " AND CODINSTITUCION=" plus the
            // placeholder that CrearParam returns.
            if (!string.IsNullOrWhiteSpace(CodInstitucion.ToString()) && CodInstitucion > 0)
                DbCmdFil.CommandText = DbCmdFil.CommandText + " AND CODINSTITUCION=" + Motor.CrearParam(DbCmdFil, "CODINSTITUCION", CodInstitucion.ToString());
            if (!string.IsNullOrWhiteSpace(CodAreaConocimiento.ToString()) && CodAreaConocimiento > 0)
                DbCmdFil.CommandText = DbCmdFil.CommandText + " AND CODAREACONOCIMIENTO=" + Motor.CrearParam(DbCmdFil, "CODAREACONOCIMIENTO", CodAreaConocimiento.ToString());
            if (!string.IsNullOrWhiteSpace(CodMedidaTiempo.ToString()) && CodMedidaTiempo > 0)
                DbCmdFil.CommandText = DbCmdFil.CommandText + " AND CODMEDIDATIEMPO=" + Motor.CrearParam(DbCmdFil, "CODMEDIDATIEMPO", CodMedidaTiempo.ToString());
            // For the string filters, empty or whitespace values add no condition; a null argument
            // throws on ToString.
            if (!string.IsNullOrWhiteSpace(CodModalidadAcademica.ToString()))
                DbCmdFil.CommandText = DbCmdFil.CommandText + " AND CODMODALIDADACADEMICA=" + Motor.CrearParam(DbCmdFil, "CODMODALIDADACADEMICA", CodModalidadAcademica.ToString());
            if (!string.IsNullOrWhiteSpace(Programa.ToString()))
                DbCmdFil.CommandText = DbCmdFil.CommandText + " AND PROGRAMA=" + Motor.CrearParam(DbCmdFil, "PROGRAMA", Programa.ToString());
            // The Estado value is compared with the column CODESTADO, under a parameter named
            // ESTADO.
            if (!string.IsNullOrWhiteSpace(Estado.ToString()))
                DbCmdFil.CommandText = DbCmdFil.CommandText + " AND CODESTADO=" + Motor.CrearParam(DbCmdFil, "ESTADO", Estado.ToString());
            // The command isn't kept in any field, so this class never disposes it; that is left
            // to the caller.
            return DbCmdFil;
        }
        
    }

     /// <summary>
     /// Returns the table named Filtro from dsFiltro.
     /// </summary>
     public System.Data.DataTable DataSourceFiltro
    {
        get { return dsFiltro.Tables["Filtro"]; }
    }

    /// <summary>
    /// Reads the program name for a code, passing "" as LeerEscalar's second argument and casting
    /// the result to string.
    /// </summary>
    public string ObtenerPrograma(decimal CodPrograma)
    {
            string vSql;
            string vRetorno = "";
            vSql = "Select Programa from Programa_TBS where CodPrograma=" + CodPrograma.ToString();
            vRetorno = (string)Motor.LeerEscalar(vSql, "");
            return vRetorno;
    }

    #endregion



    }
}
