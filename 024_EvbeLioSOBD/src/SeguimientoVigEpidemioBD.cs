/*
 * Reads and writes epidemiological surveillance records in VIGILANCIAEPIDEMIOSVE_TSS, along with
 * their follow-up rows (VIGILANCIAEPIDEMIOSVESEG_TSS) and recommendation rows
 * (VIGILANCIAEPIDEMIOSVEREC_TSS), which point to a parent through CODREGISTROSVE. The constructor
 * builds parameterized insert, update, delete and select commands for the main table on one shared
 * connection; the child-table commands are rewritten on each call instead. Every operation first
 * calls Motor.Seguridad.Permiso with an action letter (I, U, S or D), then runs its statement.
 * Every operation except the two child loads then records an entry through Motor.Auditoria.Pista.
 * Loaded rows go into dsPrincipal and are read back through the DataSource properties, so a load
 * method must run before its matching property is read.
 */
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.SO;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Clase de acceso a datos de SeguimientoVigEpidemio
	/// </summary>
	public class SeguimientoVigEpidemioBD : BaseBD
	{
		/// <summary>
		/// DataSet Principal
		/// </summary>
		private SeguimientoVigEpidemioDs dsPrincipal;

		/// <summary>
		/// Objeto Command que contiene la sentencia para insertar
		/// </summary>
		private IDbCommand dcIns;
		/// <summary>
		/// Reused by InsertarSeguimiento, InsertarRecomendacion, EliminarSeguimiento and
		/// EliminarRecomendacion: each call clears its parameters and replaces its text, so two of
		/// these calls on one instance must not overlap.
		/// </summary>
		private IDbCommand dcInsDatos;

		/// <summary>
		/// Objeto Command que contiene la sentencia para actualizar
		/// </summary>
		private IDbCommand dcUpd; 

		/// <summary>
		/// Objeto Command que contiene la sentencia de borrado
		/// </summary>
		private IDbCommand dcDel;

		/// <summary>
		/// Objeto Command que contiene la sentencia de consulta para editar
		/// </summary>
		private IDbCommand dcSel;

		/// <summary>
		/// Reused by CargarSeguimiento and CargarRecomendacion, which replace its text and
		/// parameters before each load; daDatosFecha wraps this same object, so the adapter runs
		/// whichever query was set last.
		/// </summary>
		private IDbCommand dcSelFechas;
		private IDbCommand dcSelCC;
		private IDbCommand dcSelGeneral;
		private IDbCommand dcSelFiltro;

		/// <summary>
		/// Objeto Connection que compartiran los Commnad
		/// </summary>
		private IDbConnection cnBD;

		/// <summary>
		/// Objeto DataAdapter para cubrir los datos de un datagrid 
		/// </summary>
		private IDbDataAdapter daDatos;

		/// <summary>
		/// Adapter over dcSelFechas; the table name passed with it to Motor.CargarDatos decides
		/// which table of dsPrincipal receives the rows.
		/// </summary>
		private IDbDataAdapter daDatosFecha;

		private IDbDataAdapter daDatosCC;
		private IDbDataAdapter daFiltro;
		private IDbDataAdapter daSelGeneral;

		/// <summary>
		/// DataSourceFiltro reads the table named Filtro from whatever DataSet a caller stores in
		/// this public field.
		/// </summary>
		public DataSet dsFiltro;

		/// <summary>
		/// Crea una instancia de la clase
		/// </summary>
        public SeguimientoVigEpidemioBD(Motor MotorBD) : base(MotorBD)
		{
			// Se obtiene la conexión
			dsPrincipal=new SeguimientoVigEpidemioDs();

			// One connection is created and handed to every command, so all statements of an
			// instance run on the same connection object.
			cnBD=Motor.CrearConnection();
			dcIns=Motor.CrearCommand(cnBD);  
			dcInsDatos=Motor.CrearCommand(cnBD);  
			dcUpd=Motor.CrearCommand(cnBD); 
			dcDel=Motor.CrearCommand(cnBD);
			dcSel=Motor.CrearCommand(cnBD);
			dcSelFechas=Motor.CrearCommand(cnBD);
			dcSelCC = Motor.CrearCommand(cnBD);
			dcSelGeneral = Motor.CrearCommand(cnBD);

			// Each adapter keeps a reference to its select command, so the command text and
			// parameter values in place when data is loaded are what the adapter executes.
			daDatos=Motor.CrearDataAdapter(dcSel);			
			daDatosFecha=Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC=Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral=Motor.CrearDataAdapter(dcSelGeneral);

			//----------------------------------------------------------------------------
			// dcIns
			//----------------------------------------------------------------------------
            dcIns.CommandText = "Insert into VIGILANCIAEPIDEMIOSVE_TSS(CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODEMPLEADO, FECHAELABORACION, CODJEFE, DOMINANCIAMANUAL, CLASIFICACIONSVE, FECHADIAGNOSTICO, ORIGEN, CODCIE10, SILLAERGONOMICA, PLANOTRABAJO, APOYAPIES, ELEVADORPANTALLA, CAPACITACIONE, SEGUIMIENTOF, SEGUIMIENTOT, CONTROLESI, FECHACIERRE, MOTIVOCIERRE, OBSERVACIONCIERRE, ANTIGUEDAD)" +
                                    " values(" + Motor.CrearParam(dcIns, "CODREGISTRO") +
                                    "," + Motor.CrearParam(dcIns, "CODSECCIONAL") +
                                    "," + Motor.CrearParam(dcIns, "CODCIUDAD") +
                                    "," + Motor.CrearParam(dcIns, "CODEDIFICIO") +
                                    "," + Motor.CrearParam(dcIns, "CODEMPLEADO") +
                                    "," + Motor.CrearParam(dcIns, "FECHAELABORACION") +
                                    "," + Motor.CrearParam(dcIns, "CODJEFE") +
                                    "," + Motor.CrearParam(dcIns, "DOMINANCIAMANUAL") +
                                    "," + Motor.CrearParam(dcIns, "CLASIFICACIONSVE") +
                                    "," + Motor.CrearParam(dcIns, "FECHADIAGNOSTICO") +
                                    "," + Motor.CrearParam(dcIns, "ORIGEN") +
                                    "," + Motor.CrearParam(dcIns, "CODCIE10") +
                                    ", " + Motor.CrearParam(dcIns, "SILLAERGONOMICA") +
                                    "," + Motor.CrearParam(dcIns, "PLANOTRABAJO") +
                                    "," + Motor.CrearParam(dcIns, "APOYAPIES") +
                                    "," + Motor.CrearParam(dcIns, "ELEVADORPANTALLA") +
                                    "," + Motor.CrearParam(dcIns, "CAPACITACIONE") +
                                    "," + Motor.CrearParam(dcIns, "SEGUIMIENTOF") +
                                    "," + Motor.CrearParam(dcIns, "SEGUIMIENTOT") +
                                    "," + Motor.CrearParam(dcIns, "CONTROLESI") +
                                    "," + Motor.CrearParam(dcIns, "FECHACIERRE") +
                                    "," + Motor.CrearParam(dcIns, "MOTIVOCIERRE") +
                                    "," + Motor.CrearParam(dcIns, "OBSERVACIONCIERRE") +
                                    "," + Motor.CrearParam(dcIns, "ANTIGUEDAD") + ")";


			//----------------------------------------------------------------------------
			// dcUpd
			//----------------------------------------------------------------------------
            dcUpd.CommandText = "Update VIGILANCIAEPIDEMIOSVE_TSS set CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") +
                            ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") +
                            ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") +
                            ", CODEMPLEADO=" + Motor.CrearParam(dcUpd, "CODEMPLEADO") +
                            ", FECHAELABORACION=" + Motor.CrearParam(dcUpd, "FECHAELABORACION") +
                            ", CODJEFE=" + Motor.CrearParam(dcUpd, "CODJEFE") +
                            ", DOMINANCIAMANUAL=" + Motor.CrearParam(dcUpd, "DOMINANCIAMANUAL") +
                            ", CLASIFICACIONSVE=" + Motor.CrearParam(dcUpd, "CLASIFICACIONSVE") +
                            ", FECHADIAGNOSTICO=" + Motor.CrearParam(dcUpd, "FECHADIAGNOSTICO") +
                            ", ORIGEN=" + Motor.CrearParam(dcUpd, "ORIGEN") +
                            ", CODCIE10=" + Motor.CrearParam(dcUpd, "CODCIE10") +
                            ", SILLAERGONOMICA=" + Motor.CrearParam(dcUpd, "SILLAERGONOMICA") +
                            ", PLANOTRABAJO=" + Motor.CrearParam(dcUpd, "PLANOTRABAJO") +
                            ", APOYAPIES=" + Motor.CrearParam(dcUpd, "APOYAPIES") +
                            ", ELEVADORPANTALLA=" + Motor.CrearParam(dcUpd, "ELEVADORPANTALLA") +
                            ", CAPACITACIONE=" + Motor.CrearParam(dcUpd, "CAPACITACIONE") +
                            ",SEGUIMIENTOF=" + Motor.CrearParam(dcUpd, "SEGUIMIENTOF") +
                            ",SEGUIMIENTOT=" + Motor.CrearParam(dcUpd, "SEGUIMIENTOT") +
                            ",CONTROLESI=" + Motor.CrearParam(dcUpd, "CONTROLESI") +
                            ",FECHACIERRE=" + Motor.CrearParam(dcUpd, "FECHACIERRE") +
                            ", MOTIVOCIERRE=" + Motor.CrearParam(dcUpd, "MOTIVOCIERRE") +
                            ", OBSERVACIONCIERRE=" + Motor.CrearParam(dcUpd, "OBSERVACIONCIERRE") +
                            ", ANTIGUEDAD=" + Motor.CrearParam(dcUpd, "ANTIGUEDAD") +
                            " where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");

			//----------------------------------------------------------------------------
			// dcDel
			//----------------------------------------------------------------------------
			dcDel.CommandText="Delete from VIGILANCIAEPIDEMIOSVE_TSS "+" where CODREGISTRO="+Motor.CrearParam(dcDel,"CODREGISTRO");


			//----------------------------------------------------------------------------
			// dcSel
			//----------------------------------------------------------------------------
            dcSel.CommandText = "Select CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODEMPLEADO, FECHAELABORACION, CODJEFE, DOMINANCIAMANUAL, CLASIFICACIONSVE, FECHADIAGNOSTICO, ORIGEN, CODCIE10, SILLAERGONOMICA, PLANOTRABAJO, APOYAPIES, ELEVADORPANTALLA, CAPACITACIONE, SEGUIMIENTOF, SEGUIMIENTOT, CONTROLESI, FECHACIERRE, MOTIVOCIERRE, OBSERVACIONCIERRE, ANTIGUEDAD from VIGILANCIAEPIDEMIOSVE_TSS " + " where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
		}

		/// <summary>
		/// Libera la memoria de la clase de acceso a datos.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// When disposing is true, the connection, the dataset and the commands are disposed;
			// the fields are set to null in either case, so any method that uses them afterwards
			// fails on a null reference, and base.Dispose runs last.
			if (disposing)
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
			cnBD=null;
			dsPrincipal=null;
			dcIns=null;
			dcInsDatos=null;
            dcUpd = null;
			dcDel=null;
			dcSel=null;
			dcSelFechas = null;
			dcSelCC = null;
			base.Dispose(disposing);
		}
		/// <summary>
		/// Adds one follow-up row; oCodigoGrupo is stored in CODREGISTROSVE, the column
		/// CargarSeguimiento filters on, so the new row appears when that parent's follow-ups are
		/// loaded. The permission check comes before the insert and the audit entry after it.
		/// </summary>
		public void InsertarSeguimiento(object oCodigoRegistro, object oCodigoGrupo, object oFecha, object oSeguimientoPor, object oObservacion, object oCodSoporte)
		{
			//-----------------------------------------
			//Permisos
			//-----------------------------------------
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVESEG_TSS ", "I");

			//-----------------------------------------
			dcInsDatos.Parameters.Clear();
			// Parameters are cleared before the text is rebuilt because CrearParam is called again
			// here with each value; without the clear, parameters left from an earlier call on
			// this shared command would stay attached.
			dcInsDatos.CommandText = "INSERT INTO VIGILANCIAEPIDEMIOSVESEG_TSS (CODREGISTRO, CODREGISTROSVE, FECHA, SEGUIMIENTOPOR, OBSERVACION, CODSOPORTE) "
									+ " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODREGISTROSVE", oCodigoGrupo) + ", " 
									+ Motor.CrearParam(dcInsDatos, "FECHA", oFecha) + ", " + Motor.CrearParam(dcInsDatos, "SEGUIMIENTOPOR", oSeguimientoPor) + ", " + Motor.CrearParam(dcInsDatos, "OBSERVACION", oObservacion) + ", "
									+ Motor.CrearParam(dcInsDatos, "CODSOPORTE", oCodSoporte) + ")";
			// The statement runs before the audit text is built, so the row is already inserted
			// when the ToString calls below are evaluated; a null argument would throw there,
			// after the write.
			Motor.EjecutarNoQuery(dcInsDatos);

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			string que = string.Format("CODREGISTRO={0},CODREGISTROSVE={1},FECHA={2},SEGUIMIENTOPOR={3},OBSERVACION={4},CODSOPORTE={5}",
									new object[] {oCodigoRegistro.ToString(), oCodigoGrupo.ToString(),oFecha.ToString(),oSeguimientoPor.ToString(),oObservacion.ToString(),oCodSoporte.ToString()});
			// For arguments (10, 3, d, "x", "obs", 7) the recorded text is
			// CODREGISTRO=10,CODREGISTROSVE=3,FECHA= followed by d's string form, then
			// SEGUIMIENTOPOR=x,OBSERVACION=obs,CODSOPORTE=7.
			Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOSVESEG_TSS ", "I", que);
		}
		/// <summary>
		/// Follows the same order as InsertarSeguimiento (permission, insert, audit) for the
		/// three-column recommendation table; oCodigoGrupo goes into CODREGISTROSVE, the value
		/// CargarRecomendacion filters on.
		/// </summary>
		public void InsertarRecomendacion(object oCodigoRegistro, object oCodigoGrupo, object oCodSoporte)
		{
			//-----------------------------------------
			//Permisos
			//-----------------------------------------
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVEREC_TSS ", "I");

			//-----------------------------------------
			dcInsDatos.Parameters.Clear();
			// The text and parameters are rebuilt from scratch because the previous use of
			// dcInsDatos may have left another table's statement in it.
			dcInsDatos.CommandText = "INSERT INTO VIGILANCIAEPIDEMIOSVEREC_TSS (CODREGISTRO, CODREGISTROSVE, CODSOPORTE) "
									+ " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODREGISTROSVE", oCodigoGrupo) + ", "
									+ Motor.CrearParam(dcInsDatos, "CODSOPORTE", oCodSoporte) + ")";
			// The insert runs before the audit text is built, so an argument whose ToString fails
			// leaves the row inserted without an audit entry.
			Motor.EjecutarNoQuery(dcInsDatos);

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			string que = string.Format("CODREGISTRO={0},CODREGISTROSVE={1},CODSOPORTE={2}",
									new object[] { oCodigoRegistro.ToString(), oCodigoGrupo.ToString(),oCodSoporte.ToString() });
			// For arguments (12, 3, 7) the recorded text is
			// CODREGISTRO=12,CODREGISTROSVE=3,CODSOPORTE=7.
			Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOSVEREC_TSS ", "I", que);
		}
		/// <summary>
		/// Fucnión utilizada para hacer la inserción en la Tabla.
		/// </summary>
		public void Insertar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object CODEMPLEADO, object FECHAELABORACION,  object CODJEFE, object DOMINANCIAMANUAL, object CLASIFICACIONSVE, object FECHADIAGNOSTICO, object ORIGEN, object CODCIE10, object SILLAERGONOMICA, object PLANOTRABAJO, object APOYAPIES, object ELEVADORPANTALLA, object CAPACITACIONE, object SEGUIMIENTOF, object SEGUIMIENTOT, object CONTROLESI, object FECHACIERRE, object MOTIVOCIERRE, object OBSERVACIONCIERRE, object ANTIGUEDAD)
		{
			//-----------------------------------------
			//Explicación 
			//-----------------------------------------
			string que=" CODREGISTRO="+CODREGISTRO.ToString()+
			" CODSECCIONAL="+CODSECCIONAL.ToString()+
			" CODCIUDAD="+CODCIUDAD.ToString()+
            " CODEDIFICIO="+CODEDIFICIO.ToString()+
			" CODEMPLEADO="+CODEMPLEADO.ToString()+
			" FECHAELABORACION="+FECHAELABORACION.ToString()+
			" CODJEFE="+CODJEFE.ToString()+
            " DOMINANCIAMANUAL=" + DOMINANCIAMANUAL.ToString() +
            " CLASIFICACIONSVE=" + CLASIFICACIONSVE.ToString() +
            " FECHADIAGNOSTICO=" + FECHADIAGNOSTICO.ToString() +
            " ORIGEN=" + ORIGEN.ToString() +
            " CODCIE10=" + CODCIE10.ToString() +
            " SILLAERGONOMICA=" + SILLAERGONOMICA.ToString() +
            " PLANOTRABAJO=" + PLANOTRABAJO.ToString() +
            " APOYAPIES=" + APOYAPIES.ToString() +
            " ELEVADORPANTALLA=" + ELEVADORPANTALLA.ToString() +
            " CAPACITACIONE=" + CAPACITACIONE.ToString() +
			"SEGUIMIENTOF="+SEGUIMIENTOF.ToString()+
			"SEGUIMIENTOT="+SEGUIMIENTOT.ToString()+
			"CONTROLESI="+CONTROLESI.ToString()+
			" FECHACIERRE="+FECHACIERRE.ToString()+
			" MOTIVOCIERRE="+MOTIVOCIERRE.ToString()+
			" OBSERVACIONCIERRE="+OBSERVACIONCIERRE.ToString()+
			" ANTIGUEDAD="+ANTIGUEDAD.ToString();


			//-----------------------------------------
			//Permisos
			//-----------------------------------------
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVE_TSS", "I");

			//-----------------------------------------
			// Se procesan  los parametros para insertar
			//-----------------------------------------
			Motor.ValorParam(dcIns,"CODREGISTRO",CODREGISTRO);
			// Each value is matched to the parameter created under the same name in the
			// constructor, so renaming a column means changing both the CrearParam call and this
			// call.
			Motor.ValorParam(dcIns,"CODSECCIONAL",CODSECCIONAL);
			Motor.ValorParam(dcIns,"CODCIUDAD",CODCIUDAD);
            Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO); 
			Motor.ValorParam(dcIns,"CODEMPLEADO",CODEMPLEADO);
			Motor.ValorParam(dcIns,"FECHAELABORACION",FECHAELABORACION);
			Motor.ValorParam(dcIns,"CODJEFE",CODJEFE);
            Motor.ValorParam(dcIns, "DOMINANCIAMANUAL", DOMINANCIAMANUAL);
            Motor.ValorParam(dcIns, "CLASIFICACIONSVE", CLASIFICACIONSVE);
            Motor.ValorParam(dcIns, "FECHADIAGNOSTICO", FECHADIAGNOSTICO);
            Motor.ValorParam(dcIns, "ORIGEN", ORIGEN);
            Motor.ValorParam(dcIns, "CODCIE10", CODCIE10);
            Motor.ValorParam(dcIns, "SILLAERGONOMICA", SILLAERGONOMICA);
            Motor.ValorParam(dcIns, "PLANOTRABAJO", PLANOTRABAJO);
            Motor.ValorParam(dcIns, "APOYAPIES", APOYAPIES);
            Motor.ValorParam(dcIns, "ELEVADORPANTALLA", ELEVADORPANTALLA);
            Motor.ValorParam(dcIns, "CAPACITACIONE", CAPACITACIONE);
			Motor.ValorParam(dcIns,"SEGUIMIENTOF",SEGUIMIENTOF);
			Motor.ValorParam(dcIns,"SEGUIMIENTOT",SEGUIMIENTOT);
			Motor.ValorParam(dcIns,"CONTROLESI",CONTROLESI);
			Motor.ValorParam(dcIns,"FECHACIERRE",FECHACIERRE);
			Motor.ValorParam(dcIns,"MOTIVOCIERRE",MOTIVOCIERRE);
			Motor.ValorParam(dcIns,"OBSERVACIONCIERRE",OBSERVACIONCIERRE);
			// All 24 values are set on every call because dcIns and its parameters persist between
			// calls; a value left unset would keep whatever the previous insert put there.
			Motor.ValorParam(dcIns,"ANTIGUEDAD",ANTIGUEDAD);


			//-----------------------------------------
			//Se ejecuta la consulta 
			//-----------------------------------------
			Motor.EjecutarNoQuery(dcIns);

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			Motor.Auditoria.Pista("SO","VIGILANCIAEPIDEMIOSVE_TSS","I",que);
		}

		/// <summary>
		/// Función para actulizar un registro en la tabla.
		/// </summary>
        public void Actualizar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object CODEMPLEADO, object FECHAELABORACION,  object CODJEFE, object DOMINANCIAMANUAL, object CLASIFICACIONSVE, object FECHADIAGNOSTICO, object ORIGEN, object CODCIE10, object SILLAERGONOMICA, object PLANOTRABAJO, object APOYAPIES, object ELEVADORPANTALLA, object CAPACITACIONE, object SEGUIMIENTOF, object SEGUIMIENTOT, object CONTROLESI, object FECHACIERRE, object MOTIVOCIERRE, object OBSERVACIONCIERRE, object ANTIGUEDAD)
		{
			//-----------------------------------------
			//Explicación 
			//-----------------------------------------
				string que=" CODREGISTRO="+CODREGISTRO.ToString()+
				" CODSECCIONAL="+CODSECCIONAL.ToString()+
				" CODCIUDAD="+CODCIUDAD.ToString()+
                 " CODEDIFICIO="+CODEDIFICIO.ToString()+
				" CODEMPLEADO="+CODEMPLEADO.ToString()+
				" FECHAELABORACION="+FECHAELABORACION.ToString()+
				" CODJEFE="+CODJEFE.ToString()+
                " DOMINANCIAMANUAL=" + DOMINANCIAMANUAL.ToString() +
                " CLASIFICACIONSVE=" + CLASIFICACIONSVE.ToString() +
                " FECHADIAGNOSTICO=" + FECHADIAGNOSTICO.ToString() +
                " ORIGEN=" + ORIGEN.ToString() +
                " CODCIE10=" + CODCIE10.ToString() +
                " SILLAERGONOMICA=" + SILLAERGONOMICA.ToString() +
                " PLANOTRABAJO=" + PLANOTRABAJO.ToString() +
                " APOYAPIES=" + APOYAPIES.ToString() +
                " ELEVADORPANTALLA=" + ELEVADORPANTALLA.ToString() +
                " CAPACITACIONE=" + CAPACITACIONE.ToString() +
				"SEGUIMIENTOF="+SEGUIMIENTOF.ToString()+
				"SEGUIMIENTOT="+SEGUIMIENTOT.ToString()+
				"CONTROLESI="+CONTROLESI.ToString()+
				" FECHACIERRE="+FECHACIERRE.ToString()+
				" MOTIVOCIERRE="+MOTIVOCIERRE.ToString()+
				" OBSERVACIONCIERRE="+OBSERVACIONCIERRE.ToString()+
				" ANTIGUEDAD="+ANTIGUEDAD.ToString();


			//-----------------------------------------
			//Permisos
			//-----------------------------------------
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVE_TSS", "U");

			//-----------------------------------------
			// Se procesan los parametros para actualizar 
			//-----------------------------------------
			Motor.ValorParam(dcUpd,"CODREGISTRO",CODREGISTRO);
			// CODREGISTRO, set just above, feeds only the WHERE clause; the other 23 values
			// overwrite every column of that row. A caller changing one field must therefore pass
			// the current values of all the others. A code that matches no row changes nothing.
			Motor.ValorParam(dcUpd,"CODSECCIONAL",CODSECCIONAL);
			Motor.ValorParam(dcUpd,"CODCIUDAD",CODCIUDAD);
            Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
			Motor.ValorParam(dcUpd,"CODEMPLEADO",CODEMPLEADO);
			Motor.ValorParam(dcUpd,"FECHAELABORACION",FECHAELABORACION);
			Motor.ValorParam(dcUpd,"CODJEFE",CODJEFE);
            Motor.ValorParam(dcUpd, "DOMINANCIAMANUAL", DOMINANCIAMANUAL);
            Motor.ValorParam(dcUpd, "CLASIFICACIONSVE", CLASIFICACIONSVE);
            Motor.ValorParam(dcUpd, "FECHADIAGNOSTICO", FECHADIAGNOSTICO);
            Motor.ValorParam(dcUpd, "ORIGEN", ORIGEN);
            Motor.ValorParam(dcUpd, "CODCIE10", CODCIE10);
            Motor.ValorParam(dcUpd, "SILLAERGONOMICA", SILLAERGONOMICA);
            Motor.ValorParam(dcUpd, "PLANOTRABAJO", PLANOTRABAJO);
            Motor.ValorParam(dcUpd, "APOYAPIES", APOYAPIES);
            Motor.ValorParam(dcUpd, "ELEVADORPANTALLA", ELEVADORPANTALLA);
            Motor.ValorParam(dcUpd, "CAPACITACIONE", CAPACITACIONE);
			Motor.ValorParam(dcUpd,"SEGUIMIENTOF",SEGUIMIENTOF);
			Motor.ValorParam(dcUpd,"SEGUIMIENTOT",SEGUIMIENTOT);
			Motor.ValorParam(dcUpd,"CONTROLESI",CONTROLESI);
			Motor.ValorParam(dcUpd,"FECHACIERRE",FECHACIERRE);
			Motor.ValorParam(dcUpd,"MOTIVOCIERRE",MOTIVOCIERRE);
			Motor.ValorParam(dcUpd,"OBSERVACIONCIERRE",OBSERVACIONCIERRE);
			// As with dcIns, the parameters live on the command between calls, so every one of the
			// 24 values has to be set again here.
			Motor.ValorParam(dcUpd,"ANTIGUEDAD",ANTIGUEDAD);

			//-----------------------------------------
			//Se ejecuta la consulta 
			//-----------------------------------------
			Motor.EjecutarNoQuery(dcUpd);

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			Motor.Auditoria.Pista("SO","VIGILANCIAEPIDEMIOSVE_TSS","U",que);
		}

		/// <summary>
		/// Función para seleccionar un registro en la tabla.
		/// </summary>
		public void Seleccionar(decimal CodRegistro)
		{
			//-----------------------------------------
			//Explicación 
			//-----------------------------------------
			string que=" CodRegistro="+CodRegistro.ToString();

			//-----------------------------------------
			//Permisos
			//-----------------------------------------
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVE_TSS", "S");

			//-----------------------------------------
			//Se procesan los parámetros 
			//-----------------------------------------
			Motor.ValorParam(dcSel,"CodRegistro",CodRegistro);

			//-----------------------------------------
			//Se ejecuta la consulta 
			//-----------------------------------------
			Motor.CargarDatos(dsPrincipal,daDatos,"VIGILANCIAEPIDEMIOSVE_TSS");

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			Motor.Auditoria.Pista("SO","VIGILANCIAEPIDEMIOSVE_TSS","S",que);
		}

		/// <summary>
		/// Función para borrar un registro de la tabla
		/// </summary>
		public void Borrar(decimal CodRegistro)
		{
			//-----------------------------------------
			//Explicación 
			//-----------------------------------------
			string que=" CodRegistro="+CodRegistro.ToString();

			//-----------------------------------------
			//Permisos
			//-----------------------------------------
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVE_TSS", "D");

			//-----------------------------------------
			//Se procesan los parámetros 
			//-----------------------------------------
			Motor.ValorParam(dcDel,"CodRegistro",CodRegistro);

			//-----------------------------------------
			//Se ejecuta la consulta 
			//-----------------------------------------
			Motor.EjecutarNoQuery(dcDel);

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			Motor.Auditoria.Pista("SO","VIGILANCIAEPIDEMIOSVE_TSS","D",que);
		}

        /// <summary>
        /// Creates a new command on the shared connection on each call and appends a condition only
        /// for each argument whose string form is non-empty. An empty string adds nothing. A null
        /// argument throws at ToString.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodSeccional)
		{
			// This command is not one of the fields, so Dispose does not release it; it belongs to
			// the caller once returned.
			IDbCommand Selecciones = Motor.CrearCommand(cnBD);
			{
                // The CODEMPLEADO condition and any parameters it needs come from
                // Motor.Sql.DividirParaLike, which receives the command itself.
                if (CodEmpleado.ToString() != "") Selecciones.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEmpleado.ToString(), "CODEMPLEADO", Selecciones);
                // The CodSeccional argument is compared against column CODEMPRESA and is bound as
                // a string parameter named CODEMPRESA.
                if (CodSeccional.ToString() != "") Selecciones.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(Selecciones, "CODEMPRESA", CodSeccional.ToString());
                
				// Returned without being executed; running or disposing it is left to the caller.
				return Selecciones;
			}
		}

		/// <summary>
		/// Exposes the Filtro table of dsFiltro, not of dsPrincipal.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get
			{
				// Reading this throws if dsFiltro was never assigned; the Tables indexer yields
				// null when no table has that name.
				return dsFiltro.Tables["Filtro"];
			}
		}

		/// <summary>
		/// Retorna el Data Source
		/// </summary>
		public DataTable DataSource
		{
			// The rows reflect the most recent Seleccionar call.
			get
			{
				// Rows loaded by Seleccionar include the ANTIGUEDAD column that Insertar and
				// Actualizar write.
				return dsPrincipal.Tables["VIGILANCIAEPIDEMIOSVE_TSS"];
			}
		}

		/// <summary>
		/// Loads every follow-up row whose CODREGISTROSVE equals oCodGrupo into dsPrincipal. Unlike
		/// Seleccionar, it checks permission but writes no audit entry.
		/// </summary>
		public void CargarSeguimiento(decimal oCodGrupo)
		{
			// The permission check comes before the command is touched, so a refusal leaves
			// dcSelFechas as it was.
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVESEG_TSS", "S");

			// The clear must come before CrearParam below; otherwise a CODREGISTROSVE parameter
			// from an earlier load would remain on the shared command.
			dcSelFechas.Parameters.Clear();
			// The text is replaced because CargarRecomendacion points the same command at another
			// table.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODREGISTROSVE, FECHA, SEGUIMIENTOPOR, OBSERVACION, CODSOPORTE from  VIGILANCIAEPIDEMIOSVESEG_TSS  t1  \r\n"
										+ "                where CODREGISTROSVE = " + Motor.CrearParam(dcSelFechas, "CODREGISTROSVE", oCodGrupo);


			// daDatosFecha picks up the text just set on dcSelFechas; the table name sends the
			// rows to the follow-up table, apart from the main record.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "VIGILANCIAEPIDEMIOSVESEG_TSS");
		}

		/// <summary>
		/// Holds whatever the last CargarSeguimiento call loaded; reading it first gives whatever
		/// dsPrincipal holds under that name, or null if no such table exists.
		/// </summary>
		public DataTable DataSourceSeguimiento
		{
			get
			{
				// Read from dsPrincipal by name, so this must match the name passed to CargarDatos
				// in CargarSeguimiento.
				return dsPrincipal.Tables["VIGILANCIAEPIDEMIOSVESEG_TSS"];
			}
		}
		/// <summary>
		/// Loads the recommendation rows of parent oCodGrupo, sharing dcSelFechas and daDatosFecha
		/// with CargarSeguimiento; the two calls must therefore not run at the same time on one
		/// instance.
		/// </summary>
		public void CargarRecomendacion(decimal oCodGrupo)
		{
			// Permission is checked against the recommendation table, separately from the
			// follow-up table.
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVEREC_TSS", "S");

			// Clearing removes the CODREGISTROSVE parameter a previous CargarSeguimiento or
			// CargarRecomendacion left behind before a new one is created.
			dcSelFechas.Parameters.Clear();
			// Only three columns are selected; DataSourceRecomendacion exposes exactly these.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODREGISTROSVE, CODSOPORTE from  VIGILANCIAEPIDEMIOSVEREC_TSS  t1  \r\n"
										+ "                where CODREGISTROSVE = " + Motor.CrearParam(dcSelFechas, "CODREGISTROSVE", oCodGrupo);


			// A different table name lets the same adapter fill a separate table, so follow-ups
			// and recommendations for a parent can be held in dsPrincipal at once.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "VIGILANCIAEPIDEMIOSVEREC_TSS");
		}

		/// <summary>
		/// Holds whatever the last CargarRecomendacion call loaded; it must match the table name
		/// used there.
		/// </summary>
		public DataTable DataSourceRecomendacion
		{
			get
			{
				// Returns null when dsPrincipal has no table with this name.
				return dsPrincipal.Tables["VIGILANCIAEPIDEMIOSVEREC_TSS"];
			}
		}
		#region Asociaciones

		/// <summary>
		/// Deletes follow-up rows by their own CODREGISTRO, not by parent, so only rows whose code
		/// equals oCodRegistro are removed and the parent's other follow-ups stay.
		/// </summary>
		public void EliminarSeguimiento(object oCodRegistro)
		{
            // The permission check precedes the delete, and the audit entry follows it.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVESEG_TSS ", "D");

            // Uses the shared dcInsDatos, so its parameters are cleared and the text replaced, as
            // in the insert methods.
            dcInsDatos.Parameters.Clear();
            // The code is bound as a parameter value, not joined into the SQL text.
            dcInsDatos.CommandText = "DELETE FROM VIGILANCIAEPIDEMIOSVESEG_TSS  WHERE CODREGISTRO = "+ Motor.CrearParam(dcInsDatos,"CODREGISTRO",oCodRegistro);
			// The delete runs before the audit text is built; a code whose ToString fails leaves
			// the rows deleted without an audit entry.
			Motor.EjecutarNoQuery(dcInsDatos);

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			string que = string.Format("CODREGISTRO={0}", new object[] { oCodRegistro.ToString() });
            // For a code of 15 the recorded text is CODREGISTRO=15.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOSVESEG_TSS ", "D", que);
		}

		/// <summary>
		/// Deletes recommendation rows by their own CODREGISTRO, following the same steps as
		/// EliminarSeguimiento on the same shared command.
		/// </summary>
		public void EliminarRecomendacion(object oCodRegistro)
		{
			Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOSVEREC_TSS ", "D");

			// The parameters are cleared because the last use of dcInsDatos may have left any of
			// the child-table parameter sets on it.
			dcInsDatos.Parameters.Clear();
			// Only rows whose CODREGISTRO matches are removed; other recommendations of the same
			// parent stay.
			dcInsDatos.CommandText = "DELETE FROM VIGILANCIAEPIDEMIOSVEREC_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
			// Runs on the shared connection created in the constructor.
			Motor.EjecutarNoQuery(dcInsDatos);

			//-----------------------------------------
			//Pista de Auditoria
			//-----------------------------------------
			string que = string.Format("CODREGISTRO={0}", new object[] { oCodRegistro.ToString() });
			// The audit entry names the recommendation table with action D and the deleted code.
			Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOSVEREC_TSS ", "D", que);
		}
		#endregion
	}
}
