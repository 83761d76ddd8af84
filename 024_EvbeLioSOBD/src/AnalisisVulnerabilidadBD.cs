/*
 * Reads and writes vulnerability-analysis records in ANVULNERABILIDAD_TSS and their threat rows in
 * ANVULNERABILIDADAMEN_TSS and ANVULNERABILIDADAMEN2_TSS, all through the Motor helper inherited
 * from BaseBD. The constructor builds the insert, update, delete and select commands for the main
 * table once, and the main-table methods only fill their parameters and run them. The threat
 * methods instead rewrite the text of two shared commands on every call: dcInsDatos for writes and
 * dcSelFechas for reads. The insert, update, delete, Seleccionar and Cargar methods call
 * Motor.Seguridad.Permiso before touching the database, and the write methods and Seleccionar
 * record an audit entry through Motor.Auditoria after the statement runs. Loaded rows land in
 * tables of dsPrincipal that the DataSource properties return by name, so a Seleccionar or Cargar
 * call must come before reading the matching property.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	/// <summary>
	///  Tabla: ANVULNERABILIDAD_TSS	
	/// </summary>
	public class AnalisisVulnerabilidadBD : EVROLIN.HG.BD.BaseBD
	{
        #region Variables internas
        /// <summary>DataSet principal.</summary>
		private AnalisisVulnerabilidadDs dsPrincipal;

		/// <summary>Cdena de Insercion a la BD para un dato: ANVULNERABILIDAD_TSS.</summary>
		private IDbCommand dcIns;
        /// <summary>Comando de insercion y eliminacion de amenazas.</summary>
        private IDbCommand dcInsDatos;
        /// <summary>Cdena de Actualizacin a la BD para un dato: ANVULNERABILIDAD_TSS.</summary>
		private IDbCommand dcUpd;
		/// <summary>Cdena de Eliminacion a la BD para un dato: ANVULNERABILIDAD_TSS.</summary>
		private IDbCommand dcDel;
		/// <summary>Cdena de Seleccion a la BD para un dato: ANVULNERABILIDAD_TSS.</summary>
		private IDbCommand dcSel;

        /// <summary>Cdena de Seleccion a la BD para las amenazas de un analisis.</summary>
        private IDbCommand dcSelFechas;

        /// <summary>Cdena de Seleccion a la BD.</summary>
        private IDbCommand dcSelCC;

        /// <summary>Cdena de Seleccion a la BD para un dato: ANVULNERABILIDAD_TSS.</summary>
        private IDbCommand dcSelGeneral;

        /// <summary>Cdena de Seleccion a la BD para un dato: ANVULNERABILIDAD_TSS.</summary>
        private IDbCommand dcSelFiltro;

        /// <summary>Cdena de conexion.</summary>
        private IDbConnection cnBD;
		/// <summary>Adaptador principal.</summary>
		private IDbDataAdapter daDatos;
        /// <summary>Adaptador principal.</summary>
        private IDbDataAdapter daDatosFecha;
        /// <summary>Adaptador principal.</summary>
        private IDbDataAdapter daDatosCC;
        /// <summary>Adaptador principal.</summary>
        private IDbDataAdapter daFiltro;

        /// <summary>Adaptador principal.</summary>
        private IDbDataAdapter daSelGeneral;

        /// <summary>DataSet del filtro.</summary>
        public System.Data.DataSet dsFiltro;
        #endregion
        #region Constructores
        /// <summary>
        /// Creates one connection from Motor and binds every command to it, then wraps the select
        /// commands in data adapters. It then writes the fixed SQL of the four main-table commands
        /// with placeholders made by CrearParam; the access methods supply the values later through
        /// ValorParam, using the same parameter names.
        /// </summary>
        public AnalisisVulnerabilidadBD(EVROLIN.HG.BD.Motor MotorBD) :
			base(MotorBD)
		{
			// DataSet principal
			dsPrincipal = new AnalisisVulnerabilidadDs();

			// Creacion de los objetos de comando
			cnBD = Motor.CrearConnection();
			// dcIns, dcUpd, dcDel and dcSel receive fixed text further down, while dcInsDatos and
			// dcSelFechas get their text rewritten on each call by the threat methods.
			dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);

            // Creacion de los adaptadores
            daDatos = Motor.CrearDataAdapter(dcSel);
            // daDatosFecha wraps dcSelFechas, so each threat load runs whatever text the last
            // Cargar method wrote into that shared command.
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
                
            // Especificacion de los comandos
            
		// Cadena de Insercion a la BD
		dcIns.CommandText = "Insert into " +
				"ANVULNERABILIDAD_TSS" +
				"(CODREGISTRO, " +
				"	FECHAELABORACION, " +
                "FECHAULTIMAEVALUACION, " + 
                "CODSECCIONAL, " +
				"	CODCIUDAD, " +
				"	CODEDIFICIO, " +
				"	CORREOINFORMA, " +
				"	IDENTIFICACIONRESPONSABLE, " +
				"	NOMBRERESPONSABLE, " +
				"	PERSONASLABORAN, " +
				"	VISITANTESDIA, " +
				"	PERSONASCONTRATISTAS, " +
				"	PERSONASJUDICANTES, " +
				"	ANTIGUEDADSEDE, " +
				"	NIT, " +
				"	CLASERIESGO, TELEFONO) " +
				"values(" +
				Motor.CrearParam(dcIns,"CODREGISTRO") + "," +
				Motor.CrearParam(dcIns,"FECHAELABORACION") + "," +
                Motor.CrearParam(dcIns,"FECHAULTIMAEVALUACION") + "," +
                Motor.CrearParam(dcIns,"CODSECCIONAL") + "," +
				Motor.CrearParam(dcIns,"CODCIUDAD") + "," +
				Motor.CrearParam(dcIns,"CODEDIFICIO") + "," +
				Motor.CrearParam(dcIns,"CORREOINFORMA") + "," + 
				Motor.CrearParam(dcIns,"IDENTIFICACIONRESPONSABLE") + "," +
				Motor.CrearParam(dcIns,"NOMBRERESPONSABLE") + "," +
				Motor.CrearParam(dcIns,"PERSONASLABORAN") + "," +
				Motor.CrearParam(dcIns,"VISITANTESDIA") + "," +
				Motor.CrearParam(dcIns,"PERSONASCONTRATISTAS") + "," +
				Motor.CrearParam(dcIns,"PERSONASJUDICANTES") + "," +
				Motor.CrearParam(dcIns,"ANTIGUEDADSEDE") + "," +
				Motor.CrearParam(dcIns,"NIT") + "," +
				Motor.CrearParam(dcIns,"CLASERIESGO") + "," +
				Motor.CrearParam(dcIns,"TELEFONO") + ")";
		
                // Cadena de Actualizacion a la BD
		dcUpd.CommandText = 	"Update " +
				"ANVULNERABILIDAD_TSS set " +
				"FECHAELABORACION=" + Motor.CrearParam(dcUpd,"FECHAELABORACION") + ", " +
                "FECHAULTIMAEVALUACION=" + Motor.CrearParam(dcUpd,"FECHAULTIMAEVALUACION") + ", " + 
                "CODSECCIONAL=" + Motor.CrearParam(dcUpd,"CODSECCIONAL") + ", " +
				"CODCIUDAD=" + Motor.CrearParam(dcUpd,"CODCIUDAD") + ", " +
				"CODEDIFICIO=" + Motor.CrearParam(dcUpd,"CODEDIFICIO") + ", " +
				"CORREOINFORMA=" + Motor.CrearParam(dcUpd,"CORREOINFORMA") + ", " +
				"IDENTIFICACIONRESPONSABLE=" + Motor.CrearParam(dcUpd,"IDENTIFICACIONRESPONSABLE") + ", " +
				"NOMBRERESPONSABLE=" + Motor.CrearParam(dcUpd,"NOMBRERESPONSABLE") + ", " +
				"PERSONASLABORAN=" + Motor.CrearParam(dcUpd,"PERSONASLABORAN") + ", " +
				"VISITANTESDIA=" + Motor.CrearParam(dcUpd,"VISITANTESDIA") + ", " +
				"PERSONASCONTRATISTAS=" + Motor.CrearParam(dcUpd,"PERSONASCONTRATISTAS") + ", " +
				"PERSONASJUDICANTES=" + Motor.CrearParam(dcUpd,"PERSONASJUDICANTES") + ", " +
				"ANTIGUEDADSEDE=" + Motor.CrearParam(dcUpd,"ANTIGUEDADSEDE") + ", " +
				"NIT=" + Motor.CrearParam(dcUpd,"NIT") + ", " +
				"CLASERIESGO=" + Motor.CrearParam(dcUpd,"CLASERIESGO") + ", " +
				"TELEFONO=" + Motor.CrearParam(dcUpd,"TELEFONO") + " " + 
				"where CODREGISTRO=" + Motor.CrearParam(dcUpd,"CODREGISTRO");
		
                // Cadena de Eliminacion a la BD
		dcDel.CommandText = 	"Delete from " +
				"ANVULNERABILIDAD_TSS  where CODREGISTRO=" + Motor.CrearParam(dcDel,"CODREGISTRO");
		
                // Cadena de Seleccion a la BD
		dcSel.CommandText = 	"Select " +
				"CODREGISTRO, " +
				"	FECHAELABORACION, " +
                "FECHAULTIMAEVALUACION, " + 
                "CODSECCIONAL, " +
				"	CODCIUDAD, " +
				"	CODEDIFICIO, " +
				"	CORREOINFORMA, " +
				"	IDENTIFICACIONRESPONSABLE, " +
				"	NOMBRERESPONSABLE, " +
				"	PERSONASLABORAN, " +
				"	VISITANTESDIA, " +
				"	PERSONASCONTRATISTAS, " +
				"	PERSONASJUDICANTES, " +
				"	ANTIGUEDADSEDE, " +
				"	NIT, " +
				"	CLASERIESGO, TELEFONO" +
				" from ANVULNERABILIDAD_TSS " + 
				" where CODREGISTRO=" + Motor.CrearParam(dcSel,"CODREGISTRO");
		}
		#endregion

		#region Destructores
		/// <summary>
		/// With disposing true, the connection, the dataset and the commands are disposed. In both
		/// cases the references are cleared, and the parent's cleanup runs last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Destruccion de los objetos de comando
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

			// Limpiar referencias
			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
            dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;

            // Liberar objetos del a clase madre
			base.Dispose( disposing );
		}
		#endregion

		#region Metodos de acceso a la BD
		/// <summary>
		/// Insertar un registro ANVULNERABILIDAD_TSS en la BD.
		/// </summary>
		 public void Insertar( object CODREGISTRO, object FECHAELABORACION, object FECHAULTIMAEVALUACION, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object CORREOINFORMA, object IDENTIFICACIONRESPONSABLE, object NOMBRERESPONSABLE, object PERSONASLABORAN, object VISITANTESDIA, object PERSONASCONTRATISTAS, object PERSONASJUDICANTES, object ANTIGUEDADSEDE, object NIT, object CLASERIESGO, object TELEFONO)
		{
            // The audit text is built first, from ToString of every argument. A null argument
            // therefore throws NullReferenceException before the permission check or any SQL runs.
            // DBNull.Value is accepted and appears as an empty value after its name.
            string sCampos = " CODREGISTRO=" +  CODREGISTRO.ToString() +   " CODSECCIONAL=" + CODSECCIONAL.ToString()
            +  " CODCIUDAD=" +  CODCIUDAD.ToString() +  " CODEDIFICIO=" +  CODEDIFICIO.ToString() + " FECHAELABORACION=" + FECHAELABORACION.ToString() +
                "FECHAULTIMAEVALUACION=" + FECHAULTIMAEVALUACION.ToString() + "CORREOINFORMA=" + CORREOINFORMA.ToString() + " IDENTIFICACIONRESPONSABLE=" + IDENTIFICACIONRESPONSABLE.ToString() + " NOMBRERESPONSABLE=" + NOMBRERESPONSABLE.ToString() + " PERSONASLABORAN=" + PERSONASLABORAN.ToString() +" VISITANTESDIA=" + VISITANTESDIA.ToString() + " PERSONASCONTRATISTAS=" + PERSONASCONTRATISTAS.ToString() + " PERSONASJUDICANTES=" + PERSONASJUDICANTES.ToString() + " ANTIGUEDADSEDE=" + ANTIGUEDADSEDE.ToString() + " NIT=" + NIT.ToString() +  " CLASERIESGO=" + CLASERIESGO.ToString () + " TELEFONO=" + TELEFONO.ToString();

            // The operation letters I, U, S and D used here and in the other methods are passed
            // the same way to both Permiso and Pista, identifying insert, update, select and
            // delete on the given table.
            Motor.Seguridad.Permiso("ANVULNERABILIDAD_TSS","I");
            // Values are assigned by name to the parameters created in the constructor, so each
            // name here must match the one given to CrearParam for dcIns.
            Motor.ValorParam(dcIns,"CODREGISTRO",  CODREGISTRO);
            Motor.ValorParam(dcIns,"FECHAELABORACION",  FECHAELABORACION);
            Motor.ValorParam(dcIns, "FECHAULTIMAEVALUACION", FECHAULTIMAEVALUACION);
            Motor.ValorParam(dcIns,"CODSECCIONAL",  CODSECCIONAL);
			Motor.ValorParam(dcIns,"CODCIUDAD",  CODCIUDAD);
			Motor.ValorParam(dcIns,"CODEDIFICIO",  CODEDIFICIO);
			Motor.ValorParam(dcIns,"CORREOINFORMA",  CORREOINFORMA);
			Motor.ValorParam(dcIns,"IDENTIFICACIONRESPONSABLE",  IDENTIFICACIONRESPONSABLE);
			Motor.ValorParam(dcIns,"NOMBRERESPONSABLE",  NOMBRERESPONSABLE);
			Motor.ValorParam(dcIns,"PERSONASLABORAN",  PERSONASLABORAN);
			Motor.ValorParam(dcIns,"VISITANTESDIA",  VISITANTESDIA);
			Motor.ValorParam(dcIns,"PERSONASCONTRATISTAS",  PERSONASCONTRATISTAS);
			Motor.ValorParam(dcIns,"PERSONASJUDICANTES",  PERSONASJUDICANTES);
			Motor.ValorParam(dcIns,"ANTIGUEDADSEDE",  ANTIGUEDADSEDE);
			Motor.ValorParam(dcIns,"NIT",  NIT);
			Motor.ValorParam(dcIns,"CLASERIESGO",  CLASERIESGO);
			Motor.ValorParam(dcIns,"TELEFONO",  TELEFONO);
			// The insert runs with the values just assigned; parameters stay on dcIns between
			// calls and are overwritten by the next Insertar.
			Motor.EjecutarNoQuery( dcIns );
            // The audit entry is written only after EjecutarNoQuery returns, so a statement that
            // throws leaves no trail entry for this insert.
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDAD_TSS", "I", sCampos);
		}

		/// <summary>
		/// Actualizar un registro ANVULNERABILIDAD_TSS en la BD.
		/// </summary>
		 public void Actualizar( object CODREGISTRO, object FECHAELABORACION, object FECHAULTIMAEVALUACION, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object CORREOINFORMA, object IDENTIFICACIONRESPONSABLE, object NOMBRERESPONSABLE, object PERSONASLABORAN, object VISITANTESDIA, object PERSONASCONTRATISTAS, object PERSONASJUDICANTES, object ANTIGUEDADSEDE, object NIT, object CLASERIESGO, object TELEFONO)
        {
            // As in Insertar, every argument must be non-null because ToString is called on each
            // before anything else.
            string sCampos = " CODREGISTRO=" + CODREGISTRO.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString()
            + " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " FECHAELABORACION=" + FECHAELABORACION.ToString()  + 
                 "FECHAULTIMAEVALUACION=" + FECHAULTIMAEVALUACION.ToString() + "CORREOINFORMA=" + CORREOINFORMA.ToString() + " IDENTIFICACIONRESPONSABLE=" + IDENTIFICACIONRESPONSABLE.ToString() + " NOMBRERESPONSABLE=" + NOMBRERESPONSABLE.ToString() + " PERSONASLABORAN=" + PERSONASLABORAN.ToString() + " VISITANTESDIA=" + VISITANTESDIA.ToString() + " PERSONASCONTRATISTAS=" + PERSONASCONTRATISTAS.ToString() + " PERSONASJUDICANTES=" + PERSONASJUDICANTES.ToString() + " ANTIGUEDADSEDE=" + ANTIGUEDADSEDE.ToString() + " NIT=" + NIT.ToString() + " CLASERIESGO=" + CLASERIESGO.ToString() + " TELEFONO=" + TELEFONO.ToString();

            Motor.Seguridad.Permiso("ANVULNERABILIDAD_TSS", "U");
            // CODREGISTRO fills the WHERE parameter that picks the row. Every other column is
            // overwritten with the value given, so callers pass the full record, not only the
            // changed fields.
            Motor.ValorParam(dcUpd,"CODREGISTRO",  CODREGISTRO);
            Motor.ValorParam(dcUpd, "FECHAELABORACION", FECHAELABORACION);
            Motor.ValorParam(dcUpd, "FECHAULTIMAEVALUACION", FECHAULTIMAEVALUACION);
            Motor.ValorParam(dcUpd,"CODSECCIONAL",  CODSECCIONAL);
			Motor.ValorParam(dcUpd,"CODCIUDAD",  CODCIUDAD);
			Motor.ValorParam(dcUpd,"CODEDIFICIO",  CODEDIFICIO);
			Motor.ValorParam(dcUpd,"CORREOINFORMA",  CORREOINFORMA);
			Motor.ValorParam(dcUpd,"IDENTIFICACIONRESPONSABLE",  IDENTIFICACIONRESPONSABLE);
			Motor.ValorParam(dcUpd,"NOMBRERESPONSABLE",  NOMBRERESPONSABLE);
			Motor.ValorParam(dcUpd,"PERSONASLABORAN",  PERSONASLABORAN);
			Motor.ValorParam(dcUpd,"VISITANTESDIA",  VISITANTESDIA);
			Motor.ValorParam(dcUpd,"PERSONASCONTRATISTAS",  PERSONASCONTRATISTAS);
			Motor.ValorParam(dcUpd,"PERSONASJUDICANTES",  PERSONASJUDICANTES);
			Motor.ValorParam(dcUpd,"ANTIGUEDADSEDE",  ANTIGUEDADSEDE);
			Motor.ValorParam(dcUpd,"NIT",  NIT);
			Motor.ValorParam(dcUpd,"CLASERIESGO",  CLASERIESGO);
			Motor.ValorParam(dcUpd,"TELEFONO",  TELEFONO);
			// If no row has the given CODREGISTRO, the update changes nothing, and the audit entry
			// below is still written.
			Motor.EjecutarNoQuery( dcUpd );
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDAD_TSS", "U", sCampos);
        }

        /// <summary>
        /// Obtener un resgistro de la entidad ANVULNERABILIDAD_TSS
        /// </summary>
        public void Seleccionar(decimal CodRegistro)
        {
            // Only the key is recorded for a select, so the audit shows which record was read.
            string sCampos = " CodRegistro=" + CodRegistro.ToString();
            
            Motor.Seguridad.Permiso("ANVULNERABILIDAD_TSS", "S");
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            // CargarDatos fills the ANVULNERABILIDAD_TSS table of dsPrincipal through daDatos,
            // which runs dcSel; read the loaded row through DataSource.
            Motor.CargarDatos(dsPrincipal, daDatos, "ANVULNERABILIDAD_TSS");
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDAD_TSS", "S", sCampos);
        }

        /// <summary>
        /// Eliminar un registro en ANVULNERABILIDAD_TSS en la BD.
        /// </summary>
        public void Borrar(decimal CodRegistro)
        {
            // The key is rendered with decimal ToString for the audit text only; the SQL receives
            // it as a parameter.
            string sCampos = " CodRegistro=" + CodRegistro.ToString();

            Motor.Seguridad.Permiso("ANVULNERABILIDAD_TSS", "D");
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
            // This deletes the main row only. Rows in the two threat tables are not touched here
            // and are removed through EliminarAmenaza and EliminarAmenazaAdicional.
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDAD_TSS", "D", sCampos);
        }

        #endregion


        /// <summary>
        /// Builds a new command whose text is a chain of " AND ..." conditions, one for each
        /// non-empty criterion, with their parameters attached to the same command. For example,
        /// ("3", "", "") gives " AND CodSeccional = " followed by one placeholder, and three empty
        /// values give empty text. The arguments are compared through ToString, so null throws,
        /// while DBNull.Value counts as empty.
        /// </summary>
        public IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
        {
            IDbCommand dc = Motor.CrearCommand(cnBD);
            {
                if (CodSeccional.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND CodSeccional = " + Motor.CrearParam(dc, "CodSeccional", CodSeccional.ToString());
                
                // For CODCIUDAD and CODEDIFICIO, the condition text and any parameters come from
                // Motor.Sql.DividirParaLike, which receives dc to attach them to.
                if (CodCiudad.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dc);
                
                if (CodEdificio.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODEDIFICIO", dc);
                
                // The returned command uses cnBD, shared with this instance; the caller holds the
                // only reference to it.
                return dc;
            }
        }
        /// <summary>
        /// dsFiltro is a public field that this class never fills, so it must be assigned before
        /// this property is read, or a NullReferenceException follows.
        /// </summary>
        public System.Data.DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        public System.Data.DataTable DataSource
        {
            // Returns the main-table rows that Seleccionar loaded into dsPrincipal.
            get { return dsPrincipal.Tables["ANVULNERABILIDAD_TSS"]; }
        }

        /// <summary>
        /// Insertar un registro en  ANVULNERABILIDADAMEN_TSS en la BD.
        /// </summary>
        public void InsertarAmenaza(object oCodigoRegistro, object oCodigoLista, object oAmenaza, object oSubtipo, object oInterno, object oDescripcion, object oCalificacion)
        {
            // Inserts one threat row for an analysis. oCodigoLista goes into CODANALISIS, the
            // column CargarAmenaza filters on, and oCodigoRegistro into CODREGISTRO, the column
            // EliminarAmenaza deletes by.
            Motor.Seguridad.Permiso("ANVULNERABILIDADAMEN_TSS ", "I");

            // dcInsDatos is shared by all threat insert and delete methods. Clearing drops
            // parameters left from the previous statement before the new text adds its own.
            dcInsDatos.Parameters.Clear();
            // Here CrearParam both creates the placeholder and gives it its value, so no separate
            // ValorParam step is needed.
            dcInsDatos.CommandText = "INSERT INTO ANVULNERABILIDADAMEN_TSS (CODREGISTRO, CODANALISIS, AMENAZA, SUBTIPO, INTERNO, DESCRIPCION, CALIFICACION) " +
            " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODANALISIS", oCodigoLista) + 
           ", " + Motor.CrearParam(dcInsDatos, "AMENAZA", oAmenaza) + ", " + Motor.CrearParam(dcInsDatos, "SUBTIPO", oSubtipo) +
            ", " + Motor.CrearParam(dcInsDatos, "INTERNO", oInterno) + ", " + Motor.CrearParam(dcInsDatos, "DESCRIPCION", oDescripcion) +
            ", " + Motor.CrearParam(dcInsDatos, "CALIFICACION", oCalificacion) + 
            ")";

            Motor.EjecutarNoQuery(dcInsDatos);

            // The audit text is built after execution, so a null argument would already have gone
            // into the insert before ToString throws here.
            string sCampos = string.Format("CODREGISTRO={0},CODANALISIS={1},AMENAZA={2},SUBTIPO={3},INTERNO={4},DESCRIPCION={5},CALIFICACION={6}",
                oCodigoRegistro.ToString(), oCodigoLista.ToString(), oAmenaza.ToString(), oSubtipo.ToString(), oInterno.ToString(), oDescripcion.ToString(), oCalificacion.ToString());
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDADAMEN_TSS ", "I", sCampos);
        }

        /// <summary>
        /// consultar un registro en ANVULNERABILIDADAMEN_TSS en la BD.
        /// </summary>
        public void CargarAmenaza(decimal oCodigoLista)
        {
            // This load is checked for permission but writes no audit entry.
            Motor.Seguridad.Permiso("ANVULNERABILIDADAMEN_TSS", "S");


            // dcSelFechas is also used by the two ANVULNERABILIDADAMEN2_TSS loads, so both its
            // parameters and its text are replaced on every call.
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = "SELECT CODREGISTRO, CODANALISIS, AMENAZA, SUBTIPO, INTERNO, DESCRIPCION, CALIFICACION" +
                                              "\r\n\t\t\t\tfrom  ANVULNERABILIDADAMEN_TSS" +
                                              "\r\n                where CODANALISIS = " + Motor.CrearParam(dcSelFechas, "CODANALISIS", oCodigoLista);
            // Rows go into the ANVULNERABILIDADAMEN_TSS table of dsPrincipal, which
            // DataSourceAmenaza returns.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "ANVULNERABILIDADAMEN_TSS");

        }

        public System.Data.DataTable DataSourceAmenaza
        {
            // Holds the threat rows of the analysis last passed to CargarAmenaza.
            get { return dsPrincipal.Tables["ANVULNERABILIDADAMEN_TSS"]; }
        }
        /// <summary>
        /// Eliminar un registro en ANVULNERABILIDADAMEN_TSS en la BD.
        /// </summary>
        public void EliminarAmenaza(object oCodAmenaza)
        {
            Motor.Seguridad.Permiso("ANVULNERABILIDADAMEN_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            // This deletes by CODREGISTRO, the threat row's own key, so one call removes one row,
            // not every threat of an analysis.
            dcInsDatos.CommandText = "DELETE FROM ANVULNERABILIDADAMEN_TSS " +
                                     " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodAmenaza);       
            Motor.EjecutarNoQuery(dcInsDatos);

            string sCampos = string.Format("CODREGISTRO={0}",oCodAmenaza.ToString());
            // This is written after the delete returns, even when no row matched.
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDADAMEN_TSS ", "D", sCampos);

        }

        /// <summary>
        /// Devuelve el codigo como literal numerico o NULL si no es numerico.
        /// </summary>
        private static string CodigoNumerico(string Codigo)
        {
            // Parses with NumberStyles.Float and the invariant culture. " 7 " gives "7" and
            // "12.50" gives "12.50", while "12,5" fails because Float does not allow thousands
            // separators, and it returns "NULL".
            decimal dCodigo;
            if (decimal.TryParse(Codigo, NumberStyles.Float, CultureInfo.InvariantCulture, out dCodigo))
                return dCodigo.ToString(CultureInfo.InvariantCulture);
            // The literal NULL ends up in "= NULL", a comparison SQL never treats as true, so a
            // non-numeric code yields no row instead of a syntax error.
            return "NULL";
        }

        public string ObtenerNumeroEmpleados(string CodCentroTrabajo)
        {
            // The code is spliced into the SQL only as the text CodigoNumerico returns, which is
            // either a number or NULL.
            string sCampos = "SELECT NUMEROEMPLEADOS from  CENTROTRABAJO_TSS  t1 where CODCENTROTRABAJO = " + CodigoNumerico(CodCentroTrabajo);

            // Convert.ToString turns a null or DBNull result into an empty string, so a missing
            // work centre reads as "".
            string saux = Convert.ToString(Motor.LeerEscalar(sCampos,string.Empty));

            return saux;
        }

        public string ObtenerAntiguedad(string CodCentroTrabajo)
        {
            // ConvChar turns ANTIGUEDAD into text, and Concat appends " AÑOS ". If the conversion
            // yields "5", the value reads "5 AÑOS " with a trailing space.
            string sCampos = "SELECT " + Motor.Sql.ConvChar("ANTIGUEDAD") + Motor.Sql.Concat() + " ' AÑOS '  ANTIGUEDAD  from  CENTROTRABAJO_TSS  t1 where T1.CODCENTROTRABAJO = " + CodigoNumerico(CodCentroTrabajo);

            string saux = Convert.ToString(Motor.LeerEscalar(sCampos, string.Empty));

            return saux;
        }

        public string ObtenerRiesgo(string CodCentroTrabajo)
        {
            // The inner join returns nothing when the centre has no CODNIVELRIESGO or no matching
            // NIVELRIESGO_TSO row, and the result is then an empty string after Convert.ToString.
            string sCampos = "SELECT t2.NIVELRIESGO from  CENTROTRABAJO_TSS  t1  INNER JOIN NIVELRIESGO_TSO t2 on t2.CODNIVELRIESGO = t1.CODNIVELRIESGO where t1.CODCENTROTRABAJO = " + CodigoNumerico(CodCentroTrabajo);

            string saux = Convert.ToString(Motor.LeerEscalar(sCampos, string.Empty));

            return saux;
        }

        public string ObtenerNumeroContratistas(string CodCentroTrabajo)
        {
            // Same pattern as ObtenerNumeroEmpleados, reading NUMEROCONTRATISTAS instead.
            string sCampos = "SELECT NUMEROCONTRATISTAS from  CENTROTRABAJO_TSS  t1 where CODCENTROTRABAJO = " + CodigoNumerico(CodCentroTrabajo);

            string saux = Convert.ToString(Motor.LeerEscalar(sCampos, string.Empty));

            return saux;
        }

        /// <summary>
        /// Insertar un registro en  ANVULNERABILIDADAMEN2_TSS en la BD.
        /// </summary>
        public void InsertarAmenazaAdicional(object oCodigoRegistro, object oCodigoLista, object oTipo, object oPuntoEvaluar, object oRespuesta,  object oCalificacion, object oObservacion, object oRecomendacion, object oTipoRegistro, object oGeneraAccion)
        {
            // Inserts one row of ANVULNERABILIDADAMEN2_TSS. TIPOREGISTRO is what
            // CargarAmenazaAdicional and CargarAmenazaAdicionalResultado later filter on together
            // with CODANALISIS.
            Motor.Seguridad.Permiso("ANVULNERABILIDADAMEN2_TSS ", "I");

            // The command is shared with the other threat writes, so its old parameters are
            // dropped before new ones are created.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO ANVULNERABILIDADAMEN2_TSS (CODREGISTRO, CODANALISIS, TIPO, PUNTOEVALUAR, RESPUESTA, CALIFICACION, OBSERVACION, RECOMENDACION, TIPOREGISTRO, GENERAACCION) " +
            " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODANALISIS", oCodigoLista) +
           ", " + Motor.CrearParam(dcInsDatos, "TIPO", oTipo) + ", " + Motor.CrearParam(dcInsDatos, "PUNTOEVALUAR", oPuntoEvaluar) + ", " + Motor.CrearParam(dcInsDatos, "RESPUESTA", oRespuesta) +
            ", " + Motor.CrearParam(dcInsDatos, "CALIFICACION", oCalificacion) + ", " + Motor.CrearParam(dcInsDatos, "OBSERVACION", oObservacion) +
            ", " + Motor.CrearParam(dcInsDatos, "RECOMENDACION", oRecomendacion) + ", " + Motor.CrearParam(dcInsDatos, "TIPOREGISTRO", oTipoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "GENERAACCION", oGeneraAccion) +
            ")";

            Motor.EjecutarNoQuery(dcInsDatos);

            // The audit text lists eight of the ten values; RESPUESTA and GENERAACCION are not
            // included in it.
            string sCampos = string.Format("CODREGISTRO={0},CODANALISIS={1},TIPO={2},PUNTOEVALUAR={3},CALIFICACION={4},OBSERVACION={5},RECOMENDACION={6},TIPOREGISTRO={7}",
                oCodigoRegistro.ToString(), oCodigoLista.ToString(), oTipo.ToString(), oPuntoEvaluar.ToString(), oCalificacion.ToString(), oObservacion.ToString(), oRecomendacion.ToString(), oTipoRegistro.ToString());
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDADAMEN2_TSS ", "I", sCampos);
        }

        /// <summary>
        /// consultar un registro en ANVULNERABILIDADAMEN2_TSS en la BD.
        /// </summary>
        public void CargarAmenazaAdicional(decimal oCodigoLista, string TipoRegistro)
        {
            Motor.Seguridad.Permiso("ANVULNERABILIDADAMEN2_TSS", "S");


            // The select command is shared with CargarAmenaza and CargarAmenazaAdicionalResultado,
            // so its parameters are cleared before the text is rewritten.
            dcSelFechas.Parameters.Clear();
            // Two LEFT JOINs to ANVULNERABILIDADPARAMETRO_TSS replace the TIPO and PUNTOEVALUAR
            // codes with the matching VALOR text under the same column names. LEFT keeps rows
            // whose code has no parameter row, showing NULL there. DISTINCT collapses rows
            // duplicated by the joins.
            dcSelFechas.CommandText = "SELECT DISTINCT t1.CODREGISTRO, t1.CODANALISIS, t2.VALOR TIPO, t3.VALOR PUNTOEVALUAR, t1.RESPUESTA, t1.CALIFICACION, t1.OBSERVACION, t1.RECOMENDACION, t1.TIPOREGISTRO, t1.GENERAACCION" +
                                              "\r\n\t\t\t\tfrom  ANVULNERABILIDADAMEN2_TSS t1 LEFT JOIN ANVULNERABILIDADPARAMETRO_TSS t2 ON (t1.TIPO = t2.CODREGISTRO) LEFT JOIN ANVULNERABILIDADPARAMETRO_TSS t3 ON (t1.PUNTOEVALUAR = t3.CODREGISTRO)" +
                                              "\r\n                where t1.TIPOREGISTRO = " + Motor.CrearParam(dcSelFechas, "TIPOREGISTRO", TipoRegistro) + " AND t1.CODANALISIS = " + Motor.CrearParam(dcSelFechas, "CODANALISIS", oCodigoLista);
            // This load and CargarAmenazaAdicionalResultado fill the same dsPrincipal table name,
            // so DataSourceAmenazaAdicional reflects whichever of them ran last.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "ANVULNERABILIDADAMEN2_TSS");

        }


        /// <summary>
        /// Computes a summary for one analysis and record type. It returns one "Promedio
        /// &lt;VALOR&gt;" row per TIPO with the average CALIFICACION, plus a "SUMA TOTAL PROMEDIOS"
        /// row. That last row adds those averages and labels the sum in Calculo as Alta for 0 to 1,
        /// Media for above 1 up to 2, and Baja for above 2 up to 3. A sum outside 0 to 3 leaves
        /// Calculo NULL.
        /// </summary>
        public void CargarAmenazaAdicionalResultado(decimal oCodigoLista, string TipoRegistro)
        {
            Motor.Seguridad.Permiso("ANVULNERABILIDADAMEN2_TSS", "S");

            // Oracle gets its own SQL because it uses || for concatenation and because it is
            // written to parse text scores using the session's decimal and group separators.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient)
            {
                dcSelFechas.Parameters.Clear();
                // Each CALIFICACION is cast to DECIMAL(10,1) before averaging. For example, type
                // averages 0.3, 0.4 and 0.2 sum to 0.9, which reads Alta, while 0.8, 0.7 and 0.6
                // sum to 2.1, which reads Baja. The same two values are bound twice, as
                // TIPOREGISTRO and TIPOREGISTRO2 and as CODANALISIS and CODANALISIS2, because each
                // placeholder in the union is its own parameter.
                dcSelFechas.CommandText = "select 'Promedio '" + Motor.Sql.Concat() + " t1.VALOR Etiqueta, AVG(CAST(CALIFICACION AS DECIMAL(10,1))) Promedio, '' Calculo from ANVULNERABILIDADAMEN2_TSS t " +
                                            "\r\n\t\t\t\t\t\t\t\t\t\tINNER JOIN ANVULNERABILIDADPARAMETRO_TSS t1 ON (t.TIPO = t1.CODREGISTRO)" +
                                            "\r\n\t\t\t\t\t\t\t\t\t\tWHERE TIPOREGISTRO = " + Motor.CrearParam(dcSelFechas, "TIPOREGISTRO", TipoRegistro) + " AND t.CODANALISIS = " + Motor.CrearParam(dcSelFechas, "CODANALISIS", oCodigoLista) + " GROUP BY t1.VALOR" +
                                            "\r\n\t\t\t\t\t\t\t\t\t\tUNION ALL" +
                                            "\r\n\t\t\t\t\t\t\t\t\t\tSELECT 'SUMA TOTAL PROMEDIOS' Etiqueta, SUM(Promedio), CASE WHEN SUM(Promedio) >= 0 AND SUM(Promedio) <= 1 THEN 'Alta'" +
                                              "\r\n\t\t\t\t\t\t\t\t\t\tWHEN SUM(Promedio) > 1 AND SUM(Promedio) <= 2 THEN 'Media'" +
                                              "\r\n\t\t\t\t\t\t\t\t\t\tWHEN SUM(Promedio) > 2 AND SUM(Promedio) <= 3 THEN 'Baja' END Calculo" +
                                            "\r\n\t\t\t\t\t\t\t\t\t\tFROM (select t1.VALOR, AVG(CAST(CALIFICACION AS DECIMAL(10,1))) Promedio, '' Calculo from ANVULNERABILIDADAMEN2_TSS t " +
                                            "\r\n\t\t\t\t\t\t\t\t\t\tINNER JOIN ANVULNERABILIDADPARAMETRO_TSS t1 ON (t.TIPO = t1.CODREGISTRO)" +
                                              "\r\n\t\t\t\t\t\t\t\t\t\tWHERE TIPOREGISTRO = " + Motor.CrearParam(dcSelFechas, "TIPOREGISTRO2", TipoRegistro) + " AND t.CODANALISIS = " + Motor.CrearParam(dcSelFechas, "CODANALISIS2", oCodigoLista) + " GROUP BY t1.VALOR) t";
            }
            else
            {
                dcSelFechas.Parameters.Clear();
                // NLS_NUMERIC_CHARACTERS holds the decimal character first and the group character
                // second. REPLACE swaps the group character for the decimal one so the CAST
                // parses, and SUBSTR with position 0 reads the first character in Oracle. The
                // averages come out as text through TO_CHAR with a '.' format. The outer query
                // therefore replaces SEPARADORMIL with SEPARADORDECIMAL again before summing.
                // Grouping by the two constant separator columns reduces the sum to a single row.
                dcSelFechas.CommandText = "SELECT \r\n    'Promedio ' || t1.VALOR AS Etiqueta,  \r\n     TO_CHAR(AVG(CAST(REPLACE(CALIFICACION, (SELECT SUBSTR(value,2,1) FROM nls_session_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS'),  (SELECT SUBSTR(value,0,1) FROM nls_session_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS')) AS DECIMAL(10, 1))), '0.9') AS Promedio,\r\n    '' AS Calculo \r\nFROM \r\n    ANVULNERABILIDADAMEN2_TSS t \r\n    INNER JOIN ANVULNERABILIDADPARAMETRO_TSS t1 ON (t.TIPO = t1.CODREGISTRO)\r\nWHERE \r\n    t.TIPOREGISTRO = " + Motor.CrearParam(dcSelFechas, "TIPOREGISTRO", TipoRegistro) + " \r\n" +
                    "\r\n\tAND t.CODANALISIS = " + Motor.CrearParam(dcSelFechas, "CODANALISIS", oCodigoLista) + " \r\n" +
                    "GROUP BY \r\n    t1.VALOR\r\n\r\nUNION ALL\r\n\r\nSELECT \r\n    'SUMA TOTAL PROMEDIOS' AS Etiqueta, \r\n" +
                    "  TO_CHAR(SUM(CAST(REPLACE(t.Promedio, t.SEPARADORMIL, t.SEPARADORDECIMAL) AS DECIMAL(10, 1))), '999.9') AS Promedio,\r\n    CASE \r\n" +
                    "        WHEN SUM(CAST(REPLACE(t.Promedio, t.SEPARADORMIL, t.SEPARADORDECIMAL) AS DECIMAL(10, 1))) >= 0 AND SUM(CAST(REPLACE(t.Promedio, t.SEPARADORMIL, t.SEPARADORDECIMAL) AS DECIMAL(10, 1))) <= 1 THEN 'Alta'\r\n" +
                    "        WHEN SUM(CAST(REPLACE(t.Promedio, t.SEPARADORMIL, t.SEPARADORDECIMAL) AS DECIMAL(10, 1))) > 1 AND SUM(CAST(REPLACE(t.Promedio, t.SEPARADORMIL, t.SEPARADORDECIMAL) AS DECIMAL(10, 1))) <= 2 THEN 'Media'\r\n" +
                    "        WHEN SUM(CAST(REPLACE(t.Promedio, t.SEPARADORMIL, t.SEPARADORDECIMAL) AS DECIMAL(10, 1))) > 2 AND SUM(CAST(REPLACE(t.Promedio, t.SEPARADORMIL, t.SEPARADORDECIMAL) AS DECIMAL(10, 1))) <= 3 THEN 'Baja'" +
                    " \r\n    END AS Calculo\r\nFROM (\r\n    SELECT \r\n        t1.VALOR,   \r\n" +
                    "        TO_CHAR(AVG(CAST(REPLACE(CALIFICACION, (SELECT SUBSTR(value,2,1) FROM nls_session_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS'),  (SELECT SUBSTR(value,0,1) FROM nls_session_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS')) AS DECIMAL(10, 1))), '0.9') AS Promedio,\r\n" +
                    "        (SELECT SUBSTR(value,0,1) FROM nls_session_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS') SEPARADORDECIMAL,\r\n" +
                    "        (SELECT SUBSTR(value,2,1) FROM nls_session_parameters WHERE parameter = 'NLS_NUMERIC_CHARACTERS') SEPARADORMIL\r\n" +
                    "    FROM \r\n        ANVULNERABILIDADAMEN2_TSS t \r\n        INNER JOIN ANVULNERABILIDADPARAMETRO_TSS t1 ON (t.TIPO = t1.CODREGISTRO)\r\n" +
                    "    WHERE \r\n        t.TIPOREGISTRO = " + Motor.CrearParam(dcSelFechas, "TIPOREGISTRO2", TipoRegistro) + " \r\n" +
                    "\r\n\t\tAND t.CODANALISIS = " + Motor.CrearParam(dcSelFechas, "CODANALISIS2", oCodigoLista) + "\r\n\r\n\tGROUP BY \r\n        t1.VALOR\r\n) t\r\nGROUP BY t.SEPARADORMIL, t.SEPARADORDECIMAL";
            }
            // The summary rows load into the ANVULNERABILIDADAMEN2_TSS table, with columns
            // Etiqueta, Promedio and Calculo instead of the detail columns.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "ANVULNERABILIDADAMEN2_TSS");
        }

        public System.Data.DataTable DataSourceAmenazaAdicional
        {
            // Returns whichever detail or summary rows the last ANVULNERABILIDADAMEN2_TSS load
            // produced.
            get { return dsPrincipal.Tables["ANVULNERABILIDADAMEN2_TSS"]; }
        }
        /// <summary>
        /// Eliminar un registro en ANVULNERABILIDADAMEN2_TSS en la BD.
        /// </summary>
        public void EliminarAmenazaAdicional(object oCodAmenaza)
        {
            Motor.Seguridad.Permiso("ANVULNERABILIDADAMEN2_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            // This removes one row by its own CODREGISTRO, as EliminarAmenaza does for the other
            // threat table.
            dcInsDatos.CommandText = "DELETE FROM ANVULNERABILIDADAMEN2_TSS " +
                                     " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodAmenaza);
            Motor.EjecutarNoQuery(dcInsDatos);

            string sCampos = string.Format("CODREGISTRO={0}", oCodAmenaza.ToString());
            // The audit entry records only the deleted key and is written after the delete
            // returns.
            Motor.Auditoria.Pista("SO", "ANVULNERABILIDADAMEN2_TSS ", "D", sCampos);

        }

        /// <summary>
        /// Devuelve el nombre de columna si es un identificador valido (opcionalmente calificado).
        /// </summary>
        private static string NombreColumna(string Campo)
        {
            // The column name accepts one optional qualifier and surrounding whitespace. "
            // t1.DESCRIPCION " passes, while "DESCRIPCION, AMENAZA", "1COL" or null throw
            // ArgumentException.
            if (Campo == null || !Regex.IsMatch(Campo, @"^\s*([A-Za-z_][A-Za-z0-9_]*\.)?[A-Za-z_][A-Za-z0-9_]*\s*\z"))
                throw new ArgumentException("Nombre de columna no valido.", "Campo");
            // Trimming removes the whitespace the pattern allowed, so only the bare identifier
            // reaches the SQL.
            return Campo.Trim();
        }

        public string ObtenerInformacionDetalleAmenaza1(decimal oCodigo, string Campo)
        {
            // Only the validated column name is spliced into the SQL. The row key is a decimal
            // rendered with ToString, and the alias t1 is what makes a "t1." qualifier valid.
            string sCampos = "SELECT " + NombreColumna(Campo) + " from  ANVULNERABILIDADAMEN_TSS  t1 where CODREGISTRO = " + oCodigo.ToString();

            // An empty string is returned when no row matches or the column is null, because
            // Convert.ToString maps both to "".
            string saux = Convert.ToString(Motor.LeerEscalar(sCampos, string.Empty));

            return saux;


        }

        public string ObtenerInformacionDetalleAmenaza2(decimal oCodigo, string Campo)
        {
            // Same lookup as ObtenerInformacionDetalleAmenaza1, against ANVULNERABILIDADAMEN2_TSS.
            string sCampos = "SELECT " + NombreColumna(Campo) + " from  ANVULNERABILIDADAMEN2_TSS  t1 where CODREGISTRO = " + oCodigo.ToString();

            string saux = Convert.ToString(Motor.LeerEscalar(sCampos, string.Empty));

            return saux;


        }
    }
}
