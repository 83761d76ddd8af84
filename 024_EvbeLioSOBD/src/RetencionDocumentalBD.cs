/*
 * Handles data access for the RETENCIONDOCUMENTAL_TSS table and its change-control rows in
 * RETENCIONDOCUMENTALCC_TSS. The constructor opens one connection and builds fixed insert, update,
 * delete and select commands for the main table. After that, the public methods only set parameter
 * values on those commands. Each operation calls Motor.Seguridad.Permiso first, then runs the
 * statement, and most of them then write an audit entry through Motor.Auditoria.Pista. Loaded rows
 * go into one shared dataset, so Seleccionar or CargarCC must run before DataSource or
 * DataSourceCC returns anything.
 */
using System;
using System.Data;



namespace EvbeLio.SO.BD
{
	public class RetencionDocumentalBD : EVROLIN.HG.BD.BaseBD
	{
		/// <summary>
		/// Holds the tables filled by Seleccionar and CargarCC, under the same names as the
		/// database tables.
		/// </summary>
		private RetencionDocumentalDs dsRetencionDocumental;
		private IDbCommand dcIns;
		/// <summary>
		/// InsertarControlCambio and EliminarControl both reuse this command, rewriting its text
		/// and parameters on every call.
		/// </summary>
		private IDbCommand dcInsDatos;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbCommand dcSelFechas;
        /// <summary>
        /// CargarCC rewrites this command's text on each call. daDatosCC was bound to this same
        /// object in the constructor, so it always runs the latest text.
        /// </summary>
        private IDbCommand dcSelCC;
		
		private IDbCommand dcSelGeneral;
		private IDbCommand dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos, daDatosFecha, daDatosCC, daFiltro, daSelGeneral;		
		public DataSet dsFiltro;

        public RetencionDocumentalBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			dsRetencionDocumental = new RetencionDocumentalDs();

			// Every command created below shares this single connection.
			cnBD = Motor.CrearConnection();

			dcIns = Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);

			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
			
			dcSelGeneral = Motor.CrearCommand(cnBD);
			
			daDatos = Motor.CrearDataAdapter(dcSel);		
			daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
		  
			// Each CrearParam call adds a parameter to the command and returns its placeholder
			// text, which is spliced into the SQL. Later methods only set the values, by name,
			// with ValorParam.
			dcIns.CommandText = "Insert into RETENCIONDOCUMENTAL_TSS(CODDOCUMENTO, NOMBRE) values(" + Motor.CrearParam(dcIns, "CODDOCUMENTO") + "," + Motor.CrearParam(dcIns, "NOMBRE") + ")";
			dcUpd.CommandText = "Update RETENCIONDOCUMENTAL_TSS set NOMBRE=" + Motor.CrearParam(dcUpd, "NOMBRE") + " where CODDOCUMENTO=" + Motor.CrearParam(dcUpd, "CODDOCUMENTO");
			dcDel.CommandText = "Delete from RETENCIONDOCUMENTAL_TSS  where CODDOCUMENTO=" + Motor.CrearParam(dcDel, "CODDOCUMENTO");
			dcSel.CommandText = "Select CODDOCUMENTO, NOMBRE from RETENCIONDOCUMENTAL_TSS  where CODDOCUMENTO=" + Motor.CrearParam(dcSel, "CODDOCUMENTO");
        }
		
		
		/// <summary>
		/// When disposing is true, the connection, dataset and commands are released. The fields
		/// are set to null either way, and then the base class runs its own cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				cnBD.Dispose();
				dsRetencionDocumental.Dispose();
				dcIns.Dispose();
				dcInsDatos.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcSelFechas.Dispose();
                dcSelCC.Dispose();
			}
			cnBD = null;
			dsRetencionDocumental = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas = null;
            dcSelCC = null;
			
			base.Dispose(disposing);
		}
      
   		public void InsertarControlCambio(Object oCODCONTROL, Object oCODDOCUMENTO, Object oCODIGO, Object oFECHA, Object oNOMBRE, Object oRESPONSABLE, Object oSOPORTE)
		 {
			Motor.Seguridad.Permiso("RETENCIONDOCUMENTALCC_TSS ", "I");			
			// Clearing is needed because this command is shared. Without it, the seven parameters
			// added here or the one added in EliminarControl would pile up across calls.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO RETENCIONDOCUMENTALCC_TSS (CODCONTROL, CODDOCUMENTO, CODIGO, FECHA, NOMBRE, RESPONSABLE, SOPORTE)" + 
                "  VALUES (" + Motor.CrearParam(dcInsDatos, "CODCONTROL", oCODCONTROL) + 
                ", " + Motor.CrearParam(dcInsDatos, "CODDOCUMENTO", oCODDOCUMENTO) + 
                ", " + Motor.CrearParam(dcInsDatos, "CODIGO", oCODIGO) + 
                ", " + Motor.CrearParam(dcInsDatos, "FECHA", Convert.ToDateTime(oFECHA)) + 
                ", " + Motor.CrearParam(dcInsDatos, "NOMBRE", oNOMBRE) + 
                ", " + Motor.CrearParam(dcInsDatos, "RESPONSABLE", oRESPONSABLE) + 
                ", " + Motor.CrearParam(dcInsDatos, "SOPORTE", oSOPORTE) + ")";			
			Motor.EjecutarNoQuery(dcInsDatos);
			// The audit text is built only after the insert has run. Every argument has ToString
			// called on it, so none of them may be null.
			string tsFilaNueva = string.Format("CODCONTROL=={0},CODDOCUMENTO={1},CODIGO={2},FECHA={3},NOMBRE={4},RESPONSABLE={5},SOPORTE={6}", 	oCODCONTROL.ToString(), oCODDOCUMENTO.ToString(), oCODIGO.ToString(), oFECHA.ToString(), oNOMBRE.ToString(), oRESPONSABLE.ToString(), oSOPORTE.ToString());						
			Motor.Auditoria.Pista("SO", "RETENCIONDOCUMENTALCC_TSS ", "I", tsFilaNueva);
		 }
		 
		 
		public void Insertar(Object CodDocumento, Object Nombre)
		 {
			// The audit text is built before the permission check, so a null argument throws
			// before anything is executed.
			string tsFilaNueva = " CodDocumento=" + CodDocumento.ToString()+" Nombre=" + Nombre.ToString();
			Motor.Seguridad.Permiso("RETENCIONDOCUMENTAL_TSS", "I");
			Motor.ValorParam(dcIns, "CODDOCUMENTO", CodDocumento);
			Motor.ValorParam(dcIns,  "NOMBRE", Nombre);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SO", "RETENCIONDOCUMENTAL_TSS", "I", tsFilaNueva);
		}
        
        public void Actualizar(Object CodDocumento, Object Nombre)
        {
            string tsFilaNueva = " CodDocumento=" + CodDocumento.ToString()+" Nombre=" + Nombre.ToString();
            Motor.Seguridad.Permiso("RETENCIONDOCUMENTAL_TSS", "U");
            Motor.ValorParam(dcUpd, "CODDOCUMENTO", CodDocumento);
            Motor.ValorParam(dcUpd, "NOMBRE", Nombre);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "RETENCIONDOCUMENTAL_TSS", "U", tsFilaNueva);
        }
        
        /// <summary>
        /// Fills the RETENCIONDOCUMENTAL_TSS table of the shared dataset through daDatos, which
        /// wraps dcSel. DataSource then exposes the result.
        /// </summary>
        public void Seleccionar(decimal CodDocumento)
        {
            string tsFilaNueva = " CodDocumento=" + CodDocumento.ToString();
            Motor.Seguridad.Permiso("RETENCIONDOCUMENTAL_TSS", "S");
            Motor.ValorParam(dcSel, "CodDocumento", CodDocumento);
            Motor.CargarDatos(dsRetencionDocumental, daDatos, "RETENCIONDOCUMENTAL_TSS");
            Motor.Auditoria.Pista("SO", "RETENCIONDOCUMENTAL_TSS", "S", tsFilaNueva);
        }
		 
		
		 public void Borrar(decimal CodDocumento )
		 {
			string tsFilaNueva = " CodDocumento=" + CodDocumento.ToString();			
			Motor.Seguridad.Permiso("RETENCIONDOCUMENTAL_TSS", "D");
			Motor.ValorParam(dcDel, "CodDocumento" , CodDocumento );
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "RETENCIONDOCUMENTAL_TSS", "D", tsFilaNueva);
		 }

		 /// <summary>
		 /// The local dcSel hides the field of the same name, so the field is left untouched. The
		 /// caller receives a new command on the shared connection and owns it from then on.
		 /// </summary>
		 public IDbCommand CargarFiltro(object CodDocumento )
		{
			IDbCommand dcSel = Motor.CrearCommand(cnBD);
			{
					// Only non-empty text adds a condition, built by DividirParaLike. An empty
					// value returns the command with its text unchanged.
					if(CodDocumento.ToString() != "")
						dcSel.CommandText = dcSel.CommandText + " AND " + Motor.Sql.DividirParaLike(CodDocumento.ToString(),"CodDocumento", dcSel);
												
				return dcSel;					 			
			}			
		}

		/// <summary>
		/// dsFiltro is public and is never filled in this class, so callers must assign it before
		/// reading this property.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get
			{
				return dsFiltro.Tables["Filtro"];
			}
		}

		public DataTable DataSource
		{
			get
			{
				return dsRetencionDocumental.Tables["RETENCIONDOCUMENTAL_TSS"];
			}
		}

		public string Documento(decimal CodDocumento)
		{
			// Returns the Nombre column as a single value, cast to string.
			string lsSQL = "Select Nombre From RETENCIONDOCUMENTAL_TSS where CodDocumento=" + CodDocumento.ToString(); 
			string lsDocumento = (string)Motor.LeerEscalar(lsSQL, "");
			return lsDocumento;
		}

		public void CargarCC(string oCODDOCUMENTO)
		{
			Motor.Seguridad.Permiso("RETENCIONDOCUMENTALCC_TSS", "S");
			dcSelCC.Parameters.Clear();
			dcSelCC.CommandText = "SELECT CODCONTROL, CODDOCUMENTO, CODIGO, FECHA, NOMBRE, RESPONSABLE, SOPORTE,";
			// SQL Server joins strings with +, while other engines use ||. COALESCE turns a
			// missing second name or second surname into an empty string, so the whole full name
			// does not become null. For example, "A", null, "B", null becomes "A  B ".
			if(Motor.Certificado.TipoBD == EVROLIN.HG.BD.EnumTipoBD.SqlServer)
			{
					dcSelCC.CommandText += "t2.NOMBRE1 + ' ' + COALESCE(t2.NOMBRE2, '') + ' ' + t2.APELLIDO1 + ' ' + COALESCE(t2.APELLIDO2, '') as NombreResponsable";
          
			}
				else
			{
					dcSelCC.CommandText += "t2.NOMBRE1 || ' ' || COALESCE(t2.NOMBRE2, '') || ' ' || t2.APELLIDO1 || ' ' || COALESCE(t2.APELLIDO2, '') as NombreResponsable";
			}
			// This is an inner join on RESPONSABLE = CODEMPLEADO, so any control row whose
			// responsible person has no EMPLEADO_TPP row is left out.
			dcSelCC.CommandText += " from  RETENCIONDOCUMENTALCC_TSS  t1, EMPLEADO_TPP t2 WHERE t1.RESPONSABLE = t2.CODEMPLEADO";

      
        dcSelCC.CommandText += " AND CODDOCUMENTO = " + Motor.CrearParam(dcSelCC, "CODDOCUMENTO", oCODDOCUMENTO);
			// The result goes into the RETENCIONDOCUMENTALCC_TSS table, which DataSourceCC reads.
			Motor.CargarDatos(dsRetencionDocumental, daDatosCC, "RETENCIONDOCUMENTALCC_TSS");
		}

		public DataTable DataSourceCC
		{
			get
			{
				return dsRetencionDocumental.Tables["RETENCIONDOCUMENTALCC_TSS"];
			}
		}

		/// <summary>
		/// Deletes a single control row by CODCONTROL, reusing dcInsDatos after clearing its
		/// parameters. The audit entry records only the key.
		/// </summary>
		public void EliminarControl(object oCodCC)
		{
			Motor.Seguridad.Permiso("RETENCIONDOCUMENTALCC_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "DELETE FROM RETENCIONDOCUMENTALCC_TSS  WHERE CODCONTROL = " + Motor.CrearParam(dcInsDatos, "CODCONTROL", oCodCC);
			Motor.EjecutarNoQuery(dcInsDatos);
			string tsFilaNueva = string.Format("CODCONTROL={0}",	oCodCC.ToString());						
			Motor.Auditoria.Pista("SO", "RETENCIONDOCUMENTALCC_TSS ", "D", tsFilaNueva);
		}
	}
}
