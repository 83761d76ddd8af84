/*
 * Data access for the GESTIONRECURSOS_TSS header rows and their GESTIONRECURSOSDETA_TSS contract
 * rows, plus a few lookups against activity tables. The constructor opens no data itself: it
 * builds one connection from the Motor, a set of commands on it and adapters over some of them,
 * and fixes the header SQL once. Header writes only set values on those prebuilt parameters, while
 * the contract and date methods rewrite the shared dcInsDatos text on every call. Each operation
 * first asks Motor.Seguridad.Permiso for a table and an action letter (I, U, D, S), then executes
 * and, for writes and the header select, records a trail through Motor.Auditoria.Pista. Reads fill
 * tables in dsGestionRecursos, so a load call must come before the matching DataSource property is
 * read.
 */
using System;
using System.Data;
using System.Data.OleDb;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Clase de acceso a datos
	/// Tabla mapeada: GESTIONRECURSOS_TSS 
	/// </summary>
	public class GestionRecursosBD : BaseBD
	{
		/// <summary>
		/// The order here matters: cnBD must exist before any command is created on it, and each
		/// select command must exist before the adapter wrapping it. Only the header commands get
		/// fixed SQL here. The others receive their text later, in the methods that use them.
		/// </summary>
		public GestionRecursosBD(Motor MotorBD): base(MotorBD) 
		{ 
			dsGestionRecursos = new GestionRecursosDs();
			cnBD = this.Motor.CrearConnection();		
			dcIns = this.Motor.CrearCommand(this.cnBD);
			dcInsDatos = this.Motor.CrearCommand(this.cnBD);
			dcUpd = this.Motor.CrearCommand(this.cnBD);
			dcDel = this.Motor.CrearCommand(this.cnBD);
			dcSel = this.Motor.CrearCommand(this.cnBD);
			dcSelFechas = this.Motor.CrearCommand(this.cnBD);
			dcSelCC = this.Motor.CrearCommand(this.cnBD);
			dcSelGeneral = this.Motor.CrearCommand(this.cnBD);
			daDatos = this.Motor.CrearDataAdapter(dcSel);
			daDatosFecha = this.Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC = this.Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral = this.Motor.CrearDataAdapter(dcSelGeneral);
			
			// Each CrearParam call is passed the command and returns the placeholder spliced into
			// the text. Insertar later sets values by these same names, so renaming one here means
			// changing it there too. Placeholders follow the column list order.
			dcIns.CommandText =
					"Insert into GESTIONRECURSOS_TSS(CODGESTION, CODPLAN, CODIGODOCUMENTO, VALORRECURSOS" + 
					", FECHADOCUMENTO) values(" + Motor.CrearParam(dcIns, "CODGESTION") + "," + Motor.CrearParam(dcIns, "CODPLAN") + "," + Motor.CrearParam(dcIns, "CODIGODOCUMENTO") + "," + Motor.CrearParam(dcIns, "VALORRECURSOS") + "," + Motor.CrearParam(dcIns, "FECHADOCUMENTO") + ")";

			// Keyed on CODGESTION, and every other header column is overwritten. The key parameter
			// is created last, matching its position at the end of the text.
			dcUpd.CommandText =
					"Update GESTIONRECURSOS_TSS set CODPLAN=" + Motor.CrearParam(dcUpd, "CODPLAN") + ", CODIGODOCUMENTO=" + Motor.CrearParam(dcUpd, "CODIGODOCUMENTO") + ", VALORRECURSOS" + 
					"=" + Motor.CrearParam(dcUpd, "VALORRECURSOS") + ", FECHADOCUMENTO=" + Motor.CrearParam(dcUpd, "FECHADOCUMENTO") + " where CODGESTION=" + Motor.CrearParam(dcUpd, "CODGESTION");

			// Removes only the header row with the given CODGESTION.
			dcDel.CommandText =
					"Delete from GESTIONRECURSOS_TSS " + " where CODGESTION=" + Motor.CrearParam(dcDel, "CODGESTION");

			// The select used by Seleccionar through daDatos; it returns at most the rows matching
			// one CODGESTION.
			dcSel.CommandText =
					"Select CODGESTION, CODPLAN, CODIGODOCUMENTO, VALORRECURSOS, FECHADOCUMENTO from GESTIONRECURSOS_TSS " + " where CODGESTION=" + Motor.CrearParam(dcSel, "CODGESTION");
		
		}

		
		/// <summary>
		/// m칠todo libre de disposici칩n.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Managed objects are released only when called with disposing true. The fields are
			// set to null either way, and base.Dispose runs last.
			if(disposing) 
			{
				cnBD.Dispose();
				dsGestionRecursos.Dispose();
				dcIns.Dispose();
				dcInsDatos.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcSelFechas.Dispose();
				dcSelCC.Dispose();
			}				
			this.cnBD = null; 
			this.dsGestionRecursos = null; 
			this.dcIns = null; 
			this.dcInsDatos = null; 
			this.dcUpd = null; 
			this.dcDel = null; 
			this.dcSel = null;
			this.dcSelFechas = null;
			this.dcSelCC = null;

			base.Dispose(disposing);			
		}
	
		public void InsertarFecha(Object oCODFECHA, Object oCODDOCUMENTO, Object oFECHA)
		{
			Motor.Seguridad.Permiso("GESTIONRECURSOS_TSS ", "I");
			
			// oFECHA passes through Convert.ToDateTime before binding, so a value that cannot
			// convert throws before the insert runs.
			this.dcInsDatos.CommandText = "INSERT INTO NORMOGRAMAFECHA_TSS (CODFECHA, CODDOCUMENTO, FECHA) " + " VALUES (" + Motor.CrearParam(this.dcInsDatos, "CODFECHA", oCODFECHA) + ", " + Motor.CrearParam(this.dcInsDatos, "CODDOCUMENTO", oCODDOCUMENTO) + ", " + Motor.CrearParam(this.dcInsDatos, "FECHA", Convert.ToDateTime(oFECHA)) + ")";
			Motor.EjecutarNoQuery(this.dcInsDatos);
			
			// The trail is built after the insert, so a null argument throws here with the row
			// already written and no trail recorded.
			string sPista = string.Format("CODFECHA=={0},CODDOCUMENTO={1},FECHA={2}",oCODFECHA.ToString(),oCODDOCUMENTO.ToString(),oFECHA.ToString());
			Motor.Auditoria.Pista("SO", "NORMOGRAMAFECHA_TSS ", "I", sPista);
		}

		/// <summary>
		/// Inserts one contract row with all thirteen columns. Values are bound through new
		/// parameters created inline, in the same order as the column list.
		/// </summary>
		public void InsertarContrato(Object CODDETALLE, Object CODGESTION, Object CODACTIVIDAD, Object CODMETODOLOGIA, Object ESTADOACTUAL, Object FECHAESTIMADA, Object FECHACONTRATO, Object NUMEROCONTRATO, Object VALORCONTRATO, Object VALORJECUTADO, Object BENEFICIADOSINT, Object BENEFICIADOSEXT, Object OBSERVACIONES)
		{
			Motor.Seguridad.Permiso("GESTIONRECURSOSDETA_TSS ", "I");
			
			// dcInsDatos is shared by InsertarFecha, InsertarContrato, ActualizarContrato and
			// BorrarContrato, and each one replaces its text. Calls on one instance must not
			// overlap.
			this.dcInsDatos.CommandText = "INSERT INTO GESTIONRECURSOSDETA_TSS (CODDETALLE, CODGESTION, CODACTIVIDAD, CODMETODOLOGIA, ESTADOACTUAL, FECHAESTIMADA, FECHACONTRATO, NUMEROCONTRATO, VALORCONTRATO, VALOREJECUTADO, BENEFICIADOSINT, BENEFICIADOSEXT, OBSERVACIONES)" + 
				" VALUES (" + Motor.CrearParam(this.dcInsDatos, "CODDETALLE", CODDETALLE) + ", " + Motor.CrearParam(this.dcInsDatos, "CODGESTION", CODGESTION) + ", " + Motor.CrearParam(this.dcInsDatos, "CODACTIVIDAD", CODACTIVIDAD) + ", " + 
				Motor.CrearParam(this.dcInsDatos, "CODMETODOLOGIA", CODMETODOLOGIA) + ", " + Motor.CrearParam(this.dcInsDatos, "ESTADOACTUAL", ESTADOACTUAL) + ", " + Motor.CrearParam(this.dcInsDatos, "FECHAESTIMADA", FECHAESTIMADA) + ", " + 
				Motor.CrearParam(this.dcInsDatos, "FECHACONTRATO", FECHACONTRATO) + ", " + Motor.CrearParam(this.dcInsDatos, "NUMEROCONTRATO", NUMEROCONTRATO) + ", " + Motor.CrearParam(this.dcInsDatos, "VALORCONTRATO", VALORCONTRATO) + ", " + 
				Motor.CrearParam(this.dcInsDatos, "VALORJECUTADO", VALORJECUTADO) + ", " + Motor.CrearParam(this.dcInsDatos, "BENEFICIADOSINT", BENEFICIADOSINT) + ", " + Motor.CrearParam(this.dcInsDatos, "BENEFICIADOSEXT", BENEFICIADOSEXT) + ", " + 
				Motor.CrearParam(this.dcInsDatos, "OBSERVACIONES", OBSERVACIONES) + ")";
			Motor.EjecutarNoQuery(this.dcInsDatos);
			
			// All thirteen arguments go through ToString, so any null argument throws after the
			// insert has already executed.
			string sPista = string.Format("CODDETALLE={0},CODGESTION={1},CODACTIVIDAD={2},CODMETODOLOGIA={3},ESTADOACTUAL={4},FECHAESTIMADA={5},FECHACONTRATO={6},NUMEROCONTRATO={7},VALORCONTRATO={8},VALORJECUTADO={9},BENEFICIADOSINT={10},BENEFICIADOSEXT={11},OBSERVACIONES={12}",CODDETALLE.ToString(),CODGESTION.ToString(),CODACTIVIDAD.ToString(),CODMETODOLOGIA.ToString(),ESTADOACTUAL.ToString(),FECHAESTIMADA.ToString(),FECHACONTRATO.ToString(),NUMEROCONTRATO.ToString(),VALORCONTRATO.ToString(),VALORJECUTADO.ToString(),BENEFICIADOSINT.ToString(),BENEFICIADOSEXT.ToString(),OBSERVACIONES.ToString());
			Motor.Auditoria.Pista("SO", "GESTIONRECURSOSDETA_TSS ", "I", sPista);
		}

		/// <summary>
		/// Rewrites every column of the contract row identified by CODDETALLE, including
		/// CODGESTION, which lets a row be moved to another header.
		/// </summary>
		public void ActualizarContrato(Object CODDETALLE, Object CODGESTION, Object CODACTIVIDAD, Object CODMETODOLOGIA, Object ESTADOACTUAL, Object FECHAESTIMADA, Object FECHACONTRATO, Object NUMEROCONTRATO, Object VALORCONTRATO, Object VALORJECUTADO, Object BENEFICIADOSINT, Object BENEFICIADOSEXT, Object OBSERVACIONES)
		{
			Motor.Seguridad.Permiso("GESTIONRECURSOSDETA_TSS ", "U");
			
			// CODDETALLE appears only in the WHERE clause, so its parameter is created last, after
			// all the SET values.
			this.dcInsDatos.CommandText = "UPDATE GESTIONRECURSOSDETA_TSS SET CODGESTION = " + Motor.CrearParam(this.dcInsDatos, "CODGESTION", CODGESTION) + ", CODACTIVIDAD = " + Motor.CrearParam(this.dcInsDatos, "CODACTIVIDAD", CODACTIVIDAD) + ", " + 
				"CODMETODOLOGIA = " + Motor.CrearParam(this.dcInsDatos, "CODMETODOLOGIA", CODMETODOLOGIA) + ", ESTADOACTUAL = " + Motor.CrearParam(this.dcInsDatos, "ESTADOACTUAL", ESTADOACTUAL) + ", FECHAESTIMADA = " + Motor.CrearParam(this.dcInsDatos, "FECHAESTIMADA", FECHAESTIMADA) + ", " + 
				"FECHACONTRATO = " + Motor.CrearParam(this.dcInsDatos, "FECHACONTRATO", FECHACONTRATO) + ", NUMEROCONTRATO = " + Motor.CrearParam(this.dcInsDatos, "NUMEROCONTRATO", NUMEROCONTRATO) + ", VALORCONTRATO = " + Motor.CrearParam(this.dcInsDatos, "VALORCONTRATO", VALORCONTRATO) + ", " + 
				"VALOREJECUTADO = " + Motor.CrearParam(this.dcInsDatos, "VALOREJECUTADO", VALORJECUTADO) + ", BENEFICIADOSINT = " + Motor.CrearParam(this.dcInsDatos, "BENEFICIADOSINT", BENEFICIADOSINT) + ", BENEFICIADOSEXT = " + Motor.CrearParam(this.dcInsDatos, "BENEFICIADOSEXT", BENEFICIADOSEXT) + ", " + 
				"OBSERVACIONES = " + Motor.CrearParam(this.dcInsDatos, "OBSERVACIONES", OBSERVACIONES) + " WHERE CODDETALLE = " + Motor.CrearParam(this.dcInsDatos, "CODDETALLE", CODDETALLE);
			Motor.EjecutarNoQuery(this.dcInsDatos);
			
			string sPista = string.Format("CODDETALLE={0},CODGESTION={1},CODACTIVIDAD={2},CODMETODOLOGIA={3},ESTADOACTUAL={4},FECHAESTIMADA={5},FECHACONTRATO={6},NUMEROCONTRATO={7},VALORCONTRATO={8},VALORJECUTADO={9},BENEFICIADOSINT={10},BENEFICIADOSEXT={11},OBSERVACIONES={12}",CODDETALLE.ToString(),CODGESTION.ToString(),CODACTIVIDAD.ToString(),CODMETODOLOGIA.ToString(),ESTADOACTUAL.ToString(),FECHAESTIMADA.ToString(),FECHACONTRATO.ToString(),NUMEROCONTRATO.ToString(),VALORCONTRATO.ToString(),VALORJECUTADO.ToString(),BENEFICIADOSINT.ToString(),BENEFICIADOSEXT.ToString(),OBSERVACIONES.ToString());
			Motor.Auditoria.Pista("SO", "GESTIONRECURSOSDETA_TSS ", "U", sPista);
		}

		/// <summary>
		/// Deletes one contract row by CODDETALLE, then records the key in the trail.
		/// </summary>
		public void BorrarContrato(Object CODDETALLE)
		{
			Motor.Seguridad.Permiso("GESTIONRECURSOSDETA_TSS ", "D");
			
			dcInsDatos.CommandText = "DELETE FROM GESTIONRECURSOSDETA_TSS WHERE CODDETALLE = " + Motor.CrearParam(this.dcInsDatos, "CODDETALLE", CODDETALLE);
			Motor.EjecutarNoQuery(this.dcInsDatos);
			
			string sPista = string.Format("CODDETALLE={0}",CODDETALLE.ToString());
			Motor.Auditoria.Pista("SO", "GESTIONRECURSOSDETA_TSS ", "D", sPista);
		}

		/// <summary>
		/// The trail string is built before the permission check. A null argument therefore throws
		/// NullReferenceException before any permission or database work. ValorRecursos appears
		/// twice in the trail.
		/// </summary>
		public void Insertar(Object CodGestion, Object CodPlan, Object CodigoDocumento, Object ValorRecursos, Object FechaDocumento) 
		{
			string sPista = " CodGestion=" + CodGestion.ToString() + " CodPlan=" + CodPlan.ToString() + " ValorRecursos=" + ValorRecursos.ToString() + " CodigoDocumento=" + CodigoDocumento.ToString()
			+ " FechaDocumento=" + FechaDocumento.ToString() + " ValorRecursos=" + ValorRecursos.ToString();

			Motor.Seguridad.Permiso("GESTIONRECURSOS_TSS", "I");
			
			// Only the values change on each call; the parameters themselves were created once in
			// the constructor.
			Motor.ValorParam(dcIns, "CODGESTION", CodGestion);
			Motor.ValorParam(dcIns, "CODPLAN", CodPlan);
			Motor.ValorParam(dcIns, "CODIGODOCUMENTO", CodigoDocumento);
			Motor.ValorParam(dcIns, "VALORRECURSOS", ValorRecursos);
			Motor.ValorParam(dcIns, "FECHADOCUMENTO", FechaDocumento);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SO", "GESTIONRECURSOS_TSS", "I", sPista);
		}
		
		/// <summary>
		/// Same flow as Insertar, but uses dcUpd, so the row is matched on CodGestion and its other
		/// columns are replaced.
		/// </summary>
		public void Actualizar(Object CodGestion, Object CodPlan, Object CodigoDocumento, Object ValorRecursos, Object FechaDocumento) 
		{
			string sPista = " CodGestion=" + CodGestion.ToString() + " CodPlan=" + CodPlan.ToString() + " ValorRecursos=" + ValorRecursos.ToString() + " CodigoDocumento=" + CodigoDocumento.ToString()
			+ " FechaDocumento=" + FechaDocumento.ToString() + " ValorRecursos=" + ValorRecursos.ToString();

			Motor.Seguridad.Permiso("GESTIONRECURSOS_TSS", "U");
			
			Motor.ValorParam(dcUpd, "CodGestion", CodGestion);
			Motor.ValorParam(dcUpd, "CodPlan", CodPlan);
			Motor.ValorParam(dcUpd, "ValorRecursos", ValorRecursos);
			Motor.ValorParam(dcUpd, "CodigoDocumento", CodigoDocumento);
			Motor.ValorParam(dcUpd, "FECHADOCUMENTO", FechaDocumento);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "GESTIONRECURSOS_TSS", "U", sPista);
		}
		
		/// <summary>
		/// Binds the key and fills the GESTIONRECURSOS_TSS table of dsGestionRecursos through
		/// daDatos. Callers then read the rows from DataSource.
		/// </summary>
		public void Seleccionar(decimal CodGestion) 
		{
			string sPista = " CodGestion=" + CodGestion.ToString();

			Motor.Seguridad.Permiso("GESTIONRECURSOS_TSS", "S");
			Motor.ValorParam(this.dcSel, "CodGestion", CodGestion); 
			Motor.CargarDatos(this.dsGestionRecursos, this.daDatos, "GESTIONRECURSOS_TSS");
			Motor.Auditoria.Pista("SO", "GESTIONRECURSOS_TSS", "S", sPista);
		}
		
		/// <summary>
		/// Deletes the header by key. No contract rows are touched here.
		/// </summary>
		public void Borrar(decimal CodGestion) 
		{
			string sPista = " CodGestion=" + CodGestion.ToString();

			Motor.Seguridad.Permiso("GESTIONRECURSOS_TSS", "D");
			Motor.ValorParam(this.dcDel, "CodGestion", CodGestion); 
			Motor.EjecutarNoQuery(this.dcDel);
			Motor.Auditoria.Pista("SO", "GESTIONRECURSOS_TSS", "D", sPista);
		}

		/// <summary>
		/// Returns a new command on cnBD for each call; the caller owns it. Its text starts empty.
		/// With CodPlan "" it stays empty, otherwise it becomes " AND " followed by the fragment
		/// built by Motor.Sql.DividirParaLike. A null CodPlan throws on ToString.
		/// </summary>
		public IDbCommand CargarFiltro(Object CodPlan, Object CodEmpresa)
		{
			IDbCommand dcFiltro;

			dcFiltro = Motor.CrearCommand(this.cnBD);
			{
				if (!CodPlan.ToString().Equals("")) 
				{
					dcFiltro.CommandText = dcFiltro.CommandText + " AND " +
						Motor.Sql.DividirParaLike(CodPlan.ToString(), "CodPlan", dcFiltro);
				}
		  		return dcFiltro;
			}  
	  }
		
		/// <summary>
		/// dsFiltro starts null and is a public field, so a caller must assign it, with a table
		/// named Filtro, before reading this property.
		/// </summary>
		public System.Data.DataTable DataSourceFiltro
		{
			get
			{
				return dsFiltro.Tables["Filtro"];
			}
		}
		
		/// <summary>
		/// Exposes the header rows loaded by Seleccionar.
		/// </summary>
		public DataTable DataSource
		{
			get 
			{
				return dsGestionRecursos.Tables["GESTIONRECURSOS_TSS"];
			}
		}

		/// <summary>
		/// The key is formatted into the SQL text rather than bound. LeerEscalar gets "" as its
		/// second argument, and the result is cast to string, so a non-string value throws
		/// InvalidCastException.
		/// </summary>
		public string Ejecutante(decimal CodActividad)
		{
			string SQL = "Select Ejecutante From ACTIVIDADCRONOGRAMA_TSO where CodActividad=" + CodActividad.ToString();

			string ejecutante = (string)Motor.LeerEscalar(SQL, "");

			return ejecutante;
		}

		/// <summary>
		/// Same pattern as Ejecutante, reading NombreEjecutante for the same activity key.
		/// </summary>
		public string NombreEjecutante(decimal CodActividad)
		{
			string SQL = "Select NombreEjecutante From ACTIVIDADCRONOGRAMA_TSO where CodActividad=" + CodActividad.ToString();

			string ejecutante = (string)Motor.LeerEscalar(SQL, "");

			return ejecutante;
		}

		/// <summary>
		/// LeerEscalar gets 0 as its second argument. The result is converted to decimal and back
		/// to text, so a stored 1500 comes back as "1500".
		/// </summary>
		public string Costos(decimal CodActividad)
		{
			
			string SQL = "Select Costos From ACTIVIDADCRONOGRAMA_TSO where CodActividad=" + CodActividad.ToString();

			string costos = Convert.ToDecimal(Motor.LeerEscalar(SQL, 0)).ToString();

			
			return costos;
		}

		public string Participantes(decimal CodActividad)
		{
			
			// Sums PERSONASASISTENTES over every event of the activity. For example, events with
			// 10 and 15 attendees give "25". The sum is returned as text, the same way as in
			// Costos.
			string SQL = "select SUM(PERSONASASISTENTES) from ACTIVIDADCRONOGRAMAEVENTO_TSO WHERE CODACTIVIDAD = "  + CodActividad.ToString();

			string costos = Convert.ToDecimal(Motor.LeerEscalar(SQL, 0)).ToString();
			
			return costos;
		}

		/// <summary>
		/// Loads every contract row of one header, adding the activity name and the methodology
		/// name and executor.
		/// </summary>
		public void CargarContrato(string oCodGestion)
		 {
			 Motor.Seguridad.Permiso("GESTIONRECURSOSDETA_TSS", "S");			
		     // The comma-separated FROM with equality conditions acts as inner joins. A contract
		     // row is left out if its CODMETODOLOGIA has no ACTIVIDADCRONOGRAMA_TSO match or its
		     // CODACTIVIDAD has no ACTIVIDADPLANSEGSAL_TSO match.
		     this.dcSelFechas.CommandText = "SELECT t1.CODDETALLE, t1.CODGESTION, t1.CODACTIVIDAD, t3.ACTIVIDAD, t1.CODMETODOLOGIA, t2.METODOLOGIA, t2.EJECUTANTE, t1.ESTADOACTUAL, t1.FECHAESTIMADA, t1.FECHACONTRATO, t1.NUMEROCONTRATO, t1.VALORCONTRATO, t1.VALOREJECUTADO, t1.BENEFICIADOSINT, t1.BENEFICIADOSEXT, t1.OBSERVACIONES  \r\n\t\t\t\tfrom  GESTIONRECURSOSDETA_TSS  t1, ACTIVIDADCRONOGRAMA_TSO t2, ACTIVIDADPLANSEGSAL_TSO t3\r\n                where t1.CODMETODOLOGIA = t2.CODACTIVIDAD AND t1.CODACTIVIDAD = t3.CODACTIVIDAD AND t1.CODGESTION = " + Motor.CrearParam(this.dcSelFechas, "CODGESTION", oCodGestion);
		     // Fills the GESTIONRECURSOSDETA_TSS table, which is later read through
		     // DataSourceFechas.
		     Motor.CargarDatos(this.dsGestionRecursos, this.daDatosFecha, "GESTIONRECURSOSDETA_TSS");
		 }

		/// <summary>
		/// Same query as CargarContrato but filtered on a single CODDETALLE. It also rewrites
		/// dcSelFechas and fills the same table through daDatosFecha.
		/// </summary>
		public void CargarContratoSolo(string oCodDetalle)
		{
			Motor.Seguridad.Permiso("GESTIONRECURSOSDETA_TSS", "S");
			this.dcSelFechas.CommandText = "SELECT t1.CODDETALLE, t1.CODGESTION, t1.CODACTIVIDAD, t3.ACTIVIDAD, t1.CODMETODOLOGIA, t2.METODOLOGIA, t2.EJECUTANTE, t1.ESTADOACTUAL, t1.FECHAESTIMADA, t1.FECHACONTRATO, t1.NUMEROCONTRATO, t1.VALORCONTRATO, t1.VALOREJECUTADO, t1.BENEFICIADOSINT, t1.BENEFICIADOSEXT, t1.OBSERVACIONES  \r\n\t\t\t\tfrom  GESTIONRECURSOSDETA_TSS  t1, ACTIVIDADCRONOGRAMA_TSO t2, ACTIVIDADPLANSEGSAL_TSO t3\r\n                where t1.CODMETODOLOGIA = t2.CODACTIVIDAD AND t1.CODACTIVIDAD = t3.CODACTIVIDAD AND t1.CODDETALLE = " + Motor.CrearParam(this.dcSelFechas, "CODDETALLE", oCodDetalle);
			Motor.CargarDatos(this.dsGestionRecursos, this.daDatosFecha, "GESTIONRECURSOSDETA_TSS");
		}


		/// <summary>
		/// Exposes the contract rows loaded by CargarContrato or CargarContratoSolo.
		/// </summary>
		public DataTable DataSourceFechas
		{
			get
			{
				return dsGestionRecursos.Tables["GESTIONRECURSOSDETA_TSS"];
			}           
		} 
		
		#region Declaraci칩n de variables 
		
		/// <summary>
		/// One dataset holds both the header table and the contract table, filled by the different
		/// load methods.
		/// </summary>
		private GestionRecursosDs dsGestionRecursos = null;	
		private System.Data.IDbCommand dcIns = null;
		/// <summary>
		/// Has no fixed text; its SQL is rewritten by every contract and date method.
		/// </summary>
		private System.Data.IDbCommand dcInsDatos = null;
		private System.Data.IDbCommand dcUpd = null;
		private System.Data.IDbCommand dcDel = null;
		private System.Data.IDbCommand dcSel = null;		
		private System.Data.IDbCommand dcSelFechas = null;
		private System.Data.IDbCommand dcSelCC = null;
		private System.Data.IDbCommand dcSelGeneral = null;
		private System.Data.IDbCommand dcSelFiltro;

		private System.Data.IDbConnection cnBD = null;
		private System.Data.IDbDataAdapter daDatos = null;
		private System.Data.IDbDataAdapter daDatosFecha = null;
		private System.Data.IDbDataAdapter daDatosCC = null;
		private System.Data.IDbDataAdapter daFiltro = null;
		private System.Data.IDbDataAdapter daSelGeneral = null;
		/// <summary>
		/// Public and never assigned in this class; DataSourceFiltro depends on a caller setting
		/// it.
		/// </summary>
		public System.Data.DataSet dsFiltro = null;
		
		#endregion		
	}
}
