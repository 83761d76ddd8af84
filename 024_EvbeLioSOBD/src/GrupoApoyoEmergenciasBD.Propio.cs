/*
 * Does the per-call work for the emergency support group records. Insertar, Actualizar,
 * Seleccionar and Borrar fill the parameter values of the commands whose SQL the constructor
 * fixed, then run them. The Cargar and Eliminar methods rebuild the shared commands dcSelFechas
 * and dcInsDatos for the three child tables, filtering on CODGRUPOAPOYO or CODREGISTRO. Loads land
 * in dsPrincipal under the source table's name and are exposed by the DataSource properties, which
 * hold loaded rows only after the matching load has run. CargarFiltro returns a new command whose
 * text carries only AND conditions.
 */
namespace EvbeLio.SO.BD {
	using System.Data;
	using EVROLIN.HG.BD;

	public partial class GrupoApoyoEmergenciasBD {

#region Codigo inalterable

		public void Insertar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object CODEMPLEADO, object PISO, object FECHAINGRESO, object GRUPOPERTENECE, object CODIDJEFE, object TelefonoOficina, object RestriccionesSalud, object Antiguedad){

			string trazaletra = " CODREGISTRO=" + CODREGISTRO.ToString() + 
				" CODSECCIONAL=" + CODSECCIONAL.ToString() + 
				" CODCIUDAD=" + CODCIUDAD.ToString() + 
				" CODEDIFICIO=" + CODEDIFICIO.ToString() + 
				" CODEMPLEADO=" + CODEMPLEADO.ToString() + 
				" PISO=" + PISO.ToString() + 
				" FECHAINGRESO=" + FECHAINGRESO.ToString() + 
				" GRUPOPERTENECE=" + GRUPOPERTENECE.ToString() + 
				" CODIDJEFE=" + CODIDJEFE.ToString()  +
				" RESTRICCIONESSALUD=" + RestriccionesSalud.ToString() +
				" ANTIGUEDAD=" + Antiguedad.ToString();
			Motor.Seguridad.Permiso("GRUPOAPEMERGENCIA_TSS", "I");

			Motor.ValorParam(dcIns, "CODREGISTRO", CODREGISTRO);
			Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
			Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
			Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO);
			Motor.ValorParam(dcIns, "CODEMPLEADO", CODEMPLEADO);
			Motor.ValorParam(dcIns, "PISO", PISO);
			Motor.ValorParam(dcIns, "FECHAINGRESO", FECHAINGRESO);
			Motor.ValorParam(dcIns, "GRUPOPERTENECE", GRUPOPERTENECE);
			Motor.ValorParam(dcIns, "CODIDJEFE", CODIDJEFE);
			Motor.ValorParam(dcIns, "TELEFONOOFICINA", TelefonoOficina);
			Motor.ValorParam(dcIns, "RESTRICCIONESSALUD", RestriccionesSalud);
			Motor.ValorParam(dcIns, "ANTIGUEDAD", Antiguedad);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SO", "GRUPOAPEMERGENCIA_TSS", "I", trazaletra);
		}

		/// <summary>
		/// Mirrors Insertar on dcUpd: the trail is built first, then permission U is checked, all
		/// twelve values are set, the update runs, and the trail is written with U.
		/// </summary>
		public void Actualizar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object CODEMPLEADO, object PISO, object FECHAINGRESO, object GRUPOPERTENECE, object CODIDJEFE, object TelefonoOficina, object RestriccionesSalud, object Antiguedad){

			string trazaletra = " CODREGISTRO=" + CODREGISTRO.ToString() + 
				" CODSECCIONAL=" + CODSECCIONAL.ToString() + 
				" CODCIUDAD=" + CODCIUDAD.ToString() + 
				" CODEDIFICIO=" + CODEDIFICIO.ToString() + 
				" CODEMPLEADO=" + CODEMPLEADO.ToString() + 
				" PISO=" + PISO.ToString() + 
				" FECHAINGRESO=" + FECHAINGRESO.ToString() + 
				" GRUPOPERTENECE=" + GRUPOPERTENECE.ToString() + 
				" CODIDJEFE=" + CODIDJEFE.ToString()  +
				" RESTRICCIONESSALUD=" + RestriccionesSalud.ToString() +
				" ANTIGUEDAD=" + Antiguedad.ToString();
			Motor.Seguridad.Permiso("GRUPOAPEMERGENCIA_TSS", "U");

			Motor.ValorParam(dcUpd, "CODREGISTRO", CODREGISTRO);
			Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
			Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
			Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
			Motor.ValorParam(dcUpd, "CODEMPLEADO", CODEMPLEADO);
			Motor.ValorParam(dcUpd, "PISO", PISO);
			Motor.ValorParam(dcUpd, "FECHAINGRESO", FECHAINGRESO);
			Motor.ValorParam(dcUpd, "GRUPOPERTENECE", GRUPOPERTENECE);
			Motor.ValorParam(dcUpd, "CODIDJEFE", CODIDJEFE);
			Motor.ValorParam(dcUpd, "TELEFONOOFICINA", TelefonoOficina);
			Motor.ValorParam(dcUpd, "RESTRICCIONESSALUD", RestriccionesSalud);
			Motor.ValorParam(dcUpd, "ANTIGUEDAD", Antiguedad);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "GRUPOAPEMERGENCIA_TSS", "U", trazaletra);
		}
		
		/// <summary>
		/// Sets the key on dcSel and loads the matching row through daDatos into the
		/// GRUPOAPEMERGENCIA_TSS table of dsPrincipal, which DataSource returns. The trail is
		/// written with letter S.
		/// </summary>
		public void Seleccionar(decimal CodRegistro){

			string trazaletra = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("GRUPOAPEMERGENCIA_TSS", "S");

			Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
			Motor.CargarDatos(dsPrincipal, daDatos, "GRUPOAPEMERGENCIA_TSS");
			Motor.Auditoria.Pista("SO", "GRUPOAPEMERGENCIA_TSS", "S", trazaletra);
		}
		
		/// <summary>
		/// Sets the key on dcDel and runs the delete, so every row with this CODREGISTRO is
		/// removed, then writes the trail with letter D.
		/// </summary>
		public void Borrar(decimal CodRegistro){

			string trazaletra = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("GRUPOAPEMERGENCIA_TSS", "D");

			Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "GRUPOAPEMERGENCIA_TSS", "D", trazaletra);
		}

	/// <summary>
	/// Cargar filtro del tercero
	/// </summary>
	/// <returns>Comando con las condiciones del filtro</returns>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodSeccional)
        {
            // This local dcSel hides the field of the same name, so the keyed select stays
            // untouched; each call gets a new command on the shared connection.
            IDbCommand dcSel = Motor.CrearCommand(cnBD);
            {
                // A value whose ToString is empty, such as an empty string, adds no condition; a
                // null reference throws here.
                if (CodEmpleado.ToString() != "")
                    dcSel.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEmpleado.ToString(), "CODEMPLEADO", dcSel);
                // The seccional value is compared against CODEMPRESA and passed as a string. For
                // example, CodEmpleado "" with CodSeccional 5 appends only " AND CODEMPRESA = "
                // followed by the placeholder CrearParam returns.
                if (CodSeccional.ToString() != "")
                    dcSel.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(dcSel, "CODEMPRESA", CodSeccional.ToString());

                
                // Every appended condition begins with AND, so the returned text has to follow a
                // query that already has a WHERE clause.
                return dcSel;
            }
        }


	/// <summary>
	/// Fuente de datos llamada Filtro
	/// </summary>
	public DataTable DataSourceFiltro{
		get{ return dsFiltro.Tables["Filtro"]; }
	}

	/// <summary>
	/// Datasource principal
	/// </summary>

	public DataTable DataSource {
		// Returns the table that Seleccionar fills.
		get { return dsPrincipal.Tables["GRUPOAPEMERGENCIA_TSS"]; }
	}

	/// <summary>
	/// Cargar las agrupaciones del grupo
	/// </summary>
	/// <param name="oCodGrupo">Código del grupo</param>
	public void CargarAgrupacion(decimal oCodGrupo){
		// Clears and rewrites dcSelFechas, then loads through daDatosFecha. All three Cargar
		// methods share that command, so each load uses only the text set just before it, and on
		// one instance they have to run one after another.
		Motor.Seguridad.Permiso("GRUPOAPEMERGRUPCIV_TSS", "S");

		dcSelFechas.Parameters.Clear();
		dcSelFechas.CommandText = "SELECT CODREGISTRO, CODGRUPOAPOYO, AGRUPACION, FECHAINGRESO, FECHARETIRO from " +
			" GRUPOAPEMERGRUPCIV_TSS " + @" t1  
                where CODGRUPOAPOYO = " + Motor.CrearParam(dcSelFechas, "CODGRUPOAPOYO", oCodGrupo);

		Motor.CargarDatos(dsPrincipal, daDatosFecha, "GRUPOAPEMERGRUPCIV_TSS");
	}

	/// <summary>
	/// Datasource para librería SLCBindingData
	/// </summary>
	public DataTable DataSourceAgrupacion{
		get{ return dsPrincipal.Tables["GRUPOAPEMERGRUPCIV_TSS"]; }
	}


	/// <summary>
	/// Cargar las dotaciones del grupo
	/// </summary>
	/// <param name="oCodGrupo">Código del grupo</param>
	public void CargarDotacion(decimal oCodGrupo){
		Motor.Seguridad.Permiso("GRUPOAPEMERDOTACION_TSS", "S");

		dcSelFechas.Parameters.Clear();
		// The CASE replaces a null ADICIONAL with a single space, so the loaded ADICIONAL column
		// never holds DBNull.
		dcSelFechas.CommandText = "SELECT CODREGISTRO, CODGRUPOAPOYO, ELEMENTO, CASE WHEN ADICIONAL IS NULL THEN ' ' ELSE ADICIONAL END ADICIONAL from " +
			" GRUPOAPEMERDOTACION_TSS " + @" t1  
                where CODGRUPOAPOYO = " + Motor.CrearParam(dcSelFechas, "CODGRUPOAPOYO", oCodGrupo);

		Motor.CargarDatos(dsPrincipal, daDatosFecha, "GRUPOAPEMERDOTACION_TSS");
	}

	/// <summary>
	/// Datasource para librería SLCBindingData
	/// </summary>
	public DataTable DataSourceDotacion{
		get{ return dsPrincipal.Tables["GRUPOAPEMERDOTACION_TSS"]; }
	}

	/// <summary>
	/// Cargar las responsabilidades del grupo
	/// </summary>
	/// <param name="oCodGrupo">Código del grupo</param>
	public void CargarResponsabilidad(decimal oCodGrupo){
		// Same as CargarDotacion, reading GRUPOAPEMERRESPO_TSS into its own table of dsPrincipal.
		Motor.Seguridad.Permiso("GRUPOAPEMERRESPO_TSS", "S");

		dcSelFechas.Parameters.Clear();
		dcSelFechas.CommandText = "SELECT CODREGISTRO, CODGRUPOAPOYO, ELEMENTO, CASE WHEN ADICIONAL IS NULL THEN ' ' ELSE ADICIONAL END ADICIONAL from " +
			" GRUPOAPEMERRESPO_TSS " + @" t1  
                where CODGRUPOAPOYO = " + Motor.CrearParam(dcSelFechas, "CODGRUPOAPOYO", oCodGrupo);

		Motor.CargarDatos(dsPrincipal, daDatosFecha, "GRUPOAPEMERRESPO_TSS");
	}

	/// <summary>
	/// Datasource para librería SLCBindingData
	/// </summary>
	public DataTable DataSourceResponsabilidad{
		get{ return dsPrincipal.Tables["GRUPOAPEMERRESPO_TSS"]; }
	}

	/// <summary>
	/// Eliminar agrupaciones del tercero
	/// </summary>
	/// <param name="oCodRegistro">Registro a eliminar</param>
	public void EliminarAgrupacion(object oCodRegistro ){

		// Reuses dcInsDatos after clearing it. It removes every row whose CODREGISTRO matches,
		// whatever its CODGRUPOAPOYO, then writes the trail with letter D.
		Motor.Seguridad.Permiso("GRUPOAPEMERGRUPCIV_TSS ", "D");
		dcInsDatos.Parameters.Clear();
		dcInsDatos.CommandText = "DELETE FROM GRUPOAPEMERGRUPCIV_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
		Motor.EjecutarNoQuery(dcInsDatos);

		string trazaletra = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
		Motor.Auditoria.Pista("SO", "GRUPOAPEMERGRUPCIV_TSS ", "D", trazaletra);
	}

	/// <summary>
	/// Eliminar la dotaciones del tercero
	/// </summary>
	/// <param name="oCodRegistro">Registro a eliminar</param>
	public void EliminarDotacion(object oCodRegistro){

		// Same steps as EliminarAgrupacion, on GRUPOAPEMERDOTACION_TSS.
		Motor.Seguridad.Permiso("GRUPOAPEMERDOTACION_TSS ", "D");
		dcInsDatos.Parameters.Clear();
		dcInsDatos.CommandText = "DELETE FROM GRUPOAPEMERDOTACION_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
		Motor.EjecutarNoQuery(dcInsDatos);

		string trazaletra = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
		Motor.Auditoria.Pista("SO", "GRUPOAPEMERDOTACION_TSS ", "D", trazaletra);
	}

	/// <summary>
	/// Eliminar las responsabilidade del tercero
	/// </summary>
	/// <param name="oCodRegistro">Registro a eliminar</param>
	public void EliminarResponsabilidad(object oCodRegistro){

		// Same steps as EliminarAgrupacion, on GRUPOAPEMERRESPO_TSS.
		Motor.Seguridad.Permiso("GRUPOAPEMERRESPO_TSS ", "D");
		dcInsDatos.Parameters.Clear();
		dcInsDatos.CommandText = "DELETE FROM GRUPOAPEMERRESPO_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
		Motor.EjecutarNoQuery(dcInsDatos);

		string trazaletra = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
		Motor.Auditoria.Pista("SO", "GRUPOAPEMERRESPO_TSS ", "D", trazaletra);
	}


#endregion

	}  // fin de la clase

}
