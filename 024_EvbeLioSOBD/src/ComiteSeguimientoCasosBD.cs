/*
 * Data access for committee case follow-up records in COMITESEGUIMIENTOCASOS_TSS and in the child
 * tables for persons who present a case, persons implicated in it, and the conducts linked to it.
 * The constructor builds fixed parameterized insert, update, delete and select commands on one
 * shared connection taken from Motor. Each public operation checks a permission through
 * Motor.Seguridad, sets parameter values, runs the command through Motor, and then writes an audit
 * entry through Motor.Auditoria. Child-table operations rebuild the text of a few reused commands
 * on every call. Loaded rows go into the typed dataset dsPrincipal under the source table's name,
 * and the DataSource properties read them back, so the matching load call must run before its
 * property is read.
 */
using System;
using System.Data;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Objeto: ComiteSeguimientoCasos
	/// Hereda: EVROLIN.HG.BD
	/// LLave: CODSEGUIMIENTO
	/// </summary>

	public class ComiteSeguimientoCasosBD : EVROLIN.HG.BD.BaseBD
	{
		#region Atributos

		// Atributos del Objeto Business
		private ComiteSeguimientoCasosDs dsPrincipal;

		// SqlCommands que se usan en la clase
		private IDbCommand dcIns;
		/// <summary>
		/// Shared by every child-table insert and delete below, and its text and parameters are
		/// replaced on each call, so one instance cannot serve two such calls at once.
		/// </summary>
		private IDbCommand dcInsDatos;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// Reused by CargarServidores for both person tables; its text is rebuilt on each call.
		/// </summary>
		private IDbCommand dcSelFechas;
		/// <summary>
		/// Used only by CargarConducta, which rebuilds its text on each call.
		/// </summary>
		private IDbCommand dcSelCC;
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;

        // Conexion
        private IDbConnection cnBD;

		// SqlDataAdapters que se usan en la clase
		private IDbDataAdapter daDatos;
		/// <summary>
		/// Bound to dcSelFechas, so a fill runs whatever text CargarServidores last set on that
		/// command.
		/// </summary>
		private IDbDataAdapter daDatosFecha;
		private IDbDataAdapter daDatosCC;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daSelGeneral;

        /// <summary>
        /// DataSourceFiltro reads the Filtro table from this public dataset instead of from
        /// dsPrincipal.
        /// </summary>
        public DataSet dsFiltro;

		#endregion Atributos

        #region Creadores y Destructores

        /// <summary>
        /// Every command shares cnBD. The adapters hold their select commands, so text set on those
        /// commands later takes effect when the adapter fills. CrearParam returns the placeholder
        /// text that goes into the SQL and ties a named parameter to the command; the methods below
        /// later set those parameters by name with ValorParam.
        /// </summary>
        public ComiteSeguimientoCasosBD(EVROLIN.HG.BD.Motor MotorBD): base (MotorBD) {
			// Creacion de la clase typed dataset
			dsPrincipal= new ComiteSeguimientoCasosDs();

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


			// Writes six columns. Insertar fills each placeholder by the name given here.
			dcIns.CommandText = "Insert into COMITESEGUIMIENTOCASOS_TSS (CODSEGUIMIENTO, QUEJA, CODCOMITE, CODCIUDAD, CODEMPRESA, FECHARADICACION) values("+
				Motor.CrearParam(dcIns,"CODSEGUIMIENTO") +","	       
				+Motor.CrearParam(dcIns,"QUEJA") +","	                 
                + Motor.CrearParam(dcIns, "CODCOMITE") + ","	                 
				+Motor.CrearParam(dcIns,"CODCIUDAD") +","
				+Motor.CrearParam(dcIns,"CODEMPRESA") +","	       
				+Motor.CrearParam(dcIns,"FECHARADICACION")+")";	

			// Every listed column is overwritten on each call, so Actualizar's callers must pass
			// the current value of any field they are not changing. CODCOMITE is not in this list,
			// so a case keeps the committee it was inserted with.
			dcUpd.CommandText = "Update COMITESEGUIMIENTOCASOS_TSS set QUEJA=" + Motor.CrearParam(dcUpd,"QUEJA") +", CODCIUDAD="	       
				+Motor.CrearParam(dcUpd,"CODCIUDAD") +", CODEMPRESA=" +Motor.CrearParam(dcUpd,"CODEMPRESA") +", FECHARADICACION="  +Motor.CrearParam(dcUpd,"FECHARADICACION")
				+", DESCRIPCIONSITUACION="  +Motor.CrearParam(dcUpd,"DESCRIPCIONSITUACION")
				+", ENTREVISTAPRESENTA=" +Motor.CrearParam(dcUpd,"ENTREVISTAPRESENTA")
				+", ENTREVISTAIMPLICADO="  +Motor.CrearParam(dcUpd,"ENTREVISTAIMPLICADO")
				+", DIALOGOPARTES="  +Motor.CrearParam(dcUpd,"DIALOGOPARTES")
				+", ACUERDOSREALIZADOS=" +Motor.CrearParam(dcUpd,"ACUERDOSREALIZADOS")
				+", HUBOACUERDO=" +Motor.CrearParam(dcUpd,"HUBOACUERDO")
			    +", FECHASEGUIMIENTO="  	       
				+Motor.CrearParam(dcUpd,"FECHASEGUIMIENTO") +", SEGUIMIENTOACUERDO="  +Motor.CrearParam(dcUpd,"SEGUIMIENTOACUERDO")
				+", TRASLADOQUEJA=" +Motor.CrearParam(dcUpd,"TRASLADOQUEJA")
				+", QUEJACERRADA=" +Motor.CrearParam(dcUpd,"QUEJACERRADA")
				+", FECHACIERRE=" +Motor.CrearParam(dcUpd,"FECHACIERRE")
				+", OBSERVACIONES=" +Motor.CrearParam(dcUpd,"OBSERVACIONES")
				+", TIEMPOTRAMITE=" +Motor.CrearParam(dcUpd,"TIEMPOTRAMITE")
				+ " where CODSEGUIMIENTO=" + Motor.CrearParam(dcUpd,"CODSEGUIMIENTO");	

			// Removes only the main row for the key. Rows in the PRE, IMP and CON child tables are
			// left as they are.
			dcDel.CommandText = "Delete from COMITESEGUIMIENTOCASOS_TSS " 
				+ " where CODSEGUIMIENTO=" + Motor.CrearParam(dcDel,"CODSEGUIMIENTO");	


			// Loads at most one row by key into dsPrincipal. CODCOMITE and TIEMPOTRAMITE are not
			// selected, so those columns are not filled in loaded rows.
			dcSel.CommandText = "Select CODSEGUIMIENTO, QUEJA, CODCIUDAD, CODEMPRESA, FECHARADICACION, DESCRIPCIONSITUACION, "
				+"ENTREVISTAPRESENTA, ENTREVISTAIMPLICADO, DIALOGOPARTES, ACUERDOSREALIZADOS, HUBOACUERDO, "
				+"FECHASEGUIMIENTO, SEGUIMIENTOACUERDO, TRASLADOQUEJA, QUEJACERRADA, FECHACIERRE, OBSERVACIONES "
				+ " from COMITESEGUIMIENTOCASOS_TSS " 
				+ " where CODSEGUIMIENTO=" + Motor.CrearParam(dcSel,"CODSEGUIMIENTO");	

		}

		/// <summary>
		/// When disposing, releases the connection, the dataset and the commands. References are
		/// set to null on both paths, so any later use fails with a null reference instead of
		/// reaching a disposed object. The base class is disposed last.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas = null;
			dcSelCC = null;
			base.Dispose(disposing);
		}
		#endregion
		#region Metodos

        /// <summary>
        /// oTipo picks the target table: "Presenta" writes to COMITESEGUIMIENTOCASOSPRE_TSS and
        /// "Implica" writes to COMITESEGUIMIENTOCASOSIMP_TSS. The match is exact and
        /// case-sensitive, and any other value inserts nothing and writes no audit entry. A null
        /// oTipo throws at ToString.
        /// </summary>
        public void InsertarPresentaImplicado(object oCodPersona, object oCodSeguimiento, object oDocumento, object oNombre,
                    object oSexo, object oCargo, object oDespacho, object oEdad, object oTipo)
        {

            if (oTipo.ToString() == "Presenta")
            {
                // The permission check comes before the command is built, so the insert and the
                // audit entry only follow it.
                Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSPRE_TSS ", "I");

                // CrearParam adds parameters to dcInsDatos, so the parameters left by the previous
                // call must be cleared first or they would sit beside the new ones.
                dcInsDatos.Parameters.Clear();
                dcInsDatos.CommandText = "INSERT INTO COMITESEGUIMIENTOCASOSPRE_TSS (CODPERSONA, CODSEGUIMIENTO, DOCUMENTO, NOMBRE, " +
                "SEXO, CARGO, DESPACHO, EDAD)  VALUES (" +
                Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodPersona) + ", " +
                Motor.CrearParam(dcInsDatos, "CODSEGUIMIENTO", oCodSeguimiento) + ", " +
                Motor.CrearParam(dcInsDatos, "DOCUMENTO", oDocumento) + ", " +
                Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) + ", " +
                Motor.CrearParam(dcInsDatos, "SEXO", oSexo) + ", " +
                Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ", " +
                Motor.CrearParam(dcInsDatos, "DESPACHO", oDespacho) + ", " +
                Motor.CrearParam(dcInsDatos, "EDAD", oEdad) + ")";
                Motor.EjecutarNoQuery(dcInsDatos);

                // Built after the insert has run, so a null argument throws here once the row is
                // already written. For example, 5, 12, "80", "Ana" give text beginning
                // "CODPERSONA=5,CODSEGUIMIENTO=12,DOCUMENTO=80,NOMBRE=Ana".
                string sAuditoria = string.Format("CODPERSONA={0},CODSEGUIMIENTO={1},DOCUMENTO={2},NOMBRE={3},SEXO={4}," +
                "CARGO={5},DESPACHO={6}, EDAD={7}", oCodPersona.ToString(), oCodSeguimiento.ToString(), oDocumento.ToString(), oNombre.ToString(),
                oSexo.ToString(), oCargo.ToString(), oDespacho.ToString(), oEdad.ToString());
                Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOSPRE_TSS ", "I", sAuditoria);
            }
            else if (oTipo.ToString() == "Implica")
            {
                Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSIMP_TSS ", "I");

                // Same clearing and rebuild as the Presenta branch, aimed at the
                // implicated-persons table.
                dcInsDatos.Parameters.Clear();
                dcInsDatos.CommandText = "INSERT INTO COMITESEGUIMIENTOCASOSIMP_TSS (CODPERSONA, CODSEGUIMIENTO, DOCUMENTO, NOMBRE, " +
                "SEXO, CARGO, DESPACHO, EDAD)  VALUES (" +
                Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodPersona) + ", " +
                Motor.CrearParam(dcInsDatos, "CODSEGUIMIENTO", oCodSeguimiento) + ", " +
                Motor.CrearParam(dcInsDatos, "DOCUMENTO", oDocumento) + ", " +
                Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) + ", " +
                Motor.CrearParam(dcInsDatos, "SEXO", oSexo) + ", " +
                Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ", " +
                Motor.CrearParam(dcInsDatos, "DESPACHO", oDespacho) + ", " +
                Motor.CrearParam(dcInsDatos, "EDAD", oEdad) + ")";
                Motor.EjecutarNoQuery(dcInsDatos);

                string sAuditoria = string.Format("CODPERSONA={0},CODSEGUIMIENTO={1},DOCUMENTO={2},NOMBRE={3},SEXO={4}," +
                "CARGO={5},DESPACHO={6}, EDAD={7}", oCodPersona.ToString(), oCodSeguimiento.ToString(), oDocumento.ToString(),
                oNombre.ToString(), oSexo.ToString(), oCargo.ToString(), oDespacho.ToString(), oEdad.ToString());
                Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOSIMP_TSS ", "I", sAuditoria);
            }
        }

        /// <summary>
        /// Adds one row that links a conduct code to a case under the key oCodigo. It follows the
        /// same sequence as the person inserts: permission, cleared parameters, new text, execute,
        /// audit.
        /// </summary>
        public void InsertarConducta(object oCodigo, object oCodSeguimiento, object oCodConducta) {
            Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSCON_TSS ", "I");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO COMITESEGUIMIENTOCASOSCON_TSS (CODIGO, CODSEGUIMIENTO, CODCONDUCTA)  VALUES (" +
            Motor.CrearParam(dcInsDatos, "CODIGO", oCodigo) + ", " +
            Motor.CrearParam(dcInsDatos, "CODSEGUIMIENTO", oCodSeguimiento) + ", " +
            Motor.CrearParam(dcInsDatos, "CODCONDUCTA", oCodConducta) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);

            // Built after execution, so a null argument throws only after the row has been
            // written.
            string sAuditoria = string.Format("CODIGO={0},CODSEGUIMIENTO={1},CODCONDUCTA={2}", oCodigo.ToString(), oCodSeguimiento.ToString(),
            oCodConducta.ToString());
            Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOSCON_TSS ", "I", sAuditoria);
        }

        /// <summary>
        /// Unlike the child inserts, the audit text is built first, so a null argument throws
        /// before the permission check and before any write. oCODCOMITE is stored but not included
        /// in the audit text.
        /// </summary>
        public void Insertar(object oCODSEGUIMIENTO, object oCODCOMITE, object oQUEJA, object oCODCIUDAD, object oCODEMPRESA, object oFECHA) {

			string sAuditoria = string.Format("CODSEGUIMIENTO={0},QUEJA={1},CODCIUDAD={2},CODEMPRESA={3}," +
				"FECHA={4}",
				oCODSEGUIMIENTO.ToString(), oQUEJA.ToString() , oCODCIUDAD.ToString() , oCODEMPRESA.ToString(), oFECHA.ToString());

			Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOS_TSS" , "I"  );		
			// These set values on the parameters the constructor created for dcIns, so every call
			// overwrites the previous call's values.
			Motor.ValorParam(dcIns , "CODSEGUIMIENTO" , oCODSEGUIMIENTO); 
            Motor.ValorParam(dcIns, "CODCOMITE", oCODCOMITE); 
            Motor.ValorParam(dcIns , "QUEJA" , oQUEJA);    
			Motor.ValorParam(dcIns , "CODCIUDAD" , oCODCIUDAD); 
			Motor.ValorParam(dcIns , "CODEMPRESA" , oCODEMPRESA); 
			// Convert.ToDateTime parses a string value using the current culture. An unparsable
			// value throws FormatException after the permission check but before the insert.
			Motor.ValorParam(dcIns , "FECHARADICACION" , Convert.ToDateTime(oFECHA)); 
			
			Motor.EjecutarNoQuery(dcIns);

			Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOS_TSS","I" ,sAuditoria );
		}
		/// <summary>
		/// Updates every column in dcUpd for one key. The audit text is built first, so a null
		/// argument throws before anything is written, and oCODEMPRESA is left out of it. oFECHA is
		/// passed without conversion, unlike in Insertar.
		/// </summary>
		public void Actualizar( object oCODSEGUIMIENTO , object oQUEJA , object oCODCIUDAD , object oCODEMPRESA
			, object oFECHA , object oDESCRIPCIONSITUACION , object oENTREVISTAPRESENTA , object oENTREVISTAIMPLICADO 
			, object oDIALOGOPARTES , object oACUERDOSREALIZADOS , object oHUBOACUERDO , object oFECHASEGUIMIENTO 
			, object oSEGUIMIENTOACUERDO , object oTRASLADOQUEJA , object oQUEJACERRADA , object oFECHACIERRA 
			, object oOBSERVACIONES , object oTIEMPOTRAMITE ) {

			string sAuditoria =" CodSeguimiento=" + oCODSEGUIMIENTO.ToString()+ " Queja=" + oQUEJA.ToString() + " CodCiudad=" + oCODCIUDAD.ToString()+ " Fecha=" + oFECHA.ToString() 
				+ " DescripcioNsituacion=" + oDESCRIPCIONSITUACION.ToString() 
				+ " EntrevistaPresenta=" + oENTREVISTAPRESENTA.ToString() + " EntrevistaImplicado=" + oENTREVISTAIMPLICADO.ToString() 
				+ " DialogoPartes=" + oDIALOGOPARTES.ToString()+ " Acuerdosrealizados=" + oACUERDOSREALIZADOS.ToString() 
				+ " HuboAcuerdo=" + oHUBOACUERDO.ToString() + " FechaSeguimiento=" + oFECHASEGUIMIENTO.ToString()
				+ " SeguimientoAcuerdo=" + oSEGUIMIENTOACUERDO.ToString()+ " TrasladoQueja=" + oTRASLADOQUEJA.ToString()+ " QuejaCerrada=" + oQUEJACERRADA.ToString() 
				+ " FechaCierra=" + oFECHACIERRA.ToString()+ " Observaciones=" + oOBSERVACIONES.ToString() 
				+ " TiempoTramite=" + oTIEMPOTRAMITE.ToString();

			// The permission check runs after the audit text is built but before any parameter is
			// set.
			Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOS_TSS" , "U"  );		
			Motor.ValorParam(dcUpd , "CODSEGUIMIENTO" , oCODSEGUIMIENTO); 
			Motor.ValorParam(dcUpd , "QUEJA" , oQUEJA);    
			Motor.ValorParam(dcUpd , "CODCIUDAD" , oCODCIUDAD); 
			Motor.ValorParam(dcUpd , "CODEMPRESA" , oCODEMPRESA); 
			Motor.ValorParam(dcUpd , "FECHARADICACION" , oFECHA); 
			Motor.ValorParam(dcUpd , "DESCRIPCIONSITUACION" , oDESCRIPCIONSITUACION); 
			Motor.ValorParam(dcUpd , "ENTREVISTAPRESENTA" , oENTREVISTAPRESENTA); 
			Motor.ValorParam(dcUpd , "ENTREVISTAIMPLICADO" , oENTREVISTAIMPLICADO); 
			Motor.ValorParam(dcUpd , "DIALOGOPARTES" , oDIALOGOPARTES); 
			Motor.ValorParam(dcUpd , "ACUERDOSREALIZADOS" , oACUERDOSREALIZADOS); 
			Motor.ValorParam(dcUpd , "HUBOACUERDO" , oHUBOACUERDO); 
			Motor.ValorParam(dcUpd , "FECHASEGUIMIENTO" , oFECHASEGUIMIENTO); 
			Motor.ValorParam(dcUpd , "SEGUIMIENTOACUERDO" , oSEGUIMIENTOACUERDO); 
			Motor.ValorParam(dcUpd , "TRASLADOQUEJA" , oTRASLADOQUEJA); 
			Motor.ValorParam(dcUpd , "QUEJACERRADA" , oQUEJACERRADA); 
			Motor.ValorParam(dcUpd , "FECHACIERRE" , oFECHACIERRA); 
			Motor.ValorParam(dcUpd , "OBSERVACIONES" , oOBSERVACIONES); 
			Motor.ValorParam(dcUpd , "TIEMPOTRAMITE" , oTIEMPOTRAMITE); 
			Motor.EjecutarNoQuery(dcUpd);

			Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOS_TSS" ,"U", sAuditoria);
		}

		/// <summary>
		/// Fills the COMITESEGUIMIENTOCASOS_TSS table of dsPrincipal through daDatos, which runs
		/// dcSel. DataSource then returns the row read.
		/// </summary>
		public void Seleccionar( decimal CodSeguimiento ) {

			string sAuditoria =" CodSeguimiento=" + CodSeguimiento.ToString() ;


			Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOS_TSS" , "S"  );		
			Motor.ValorParam(dcSel , "CodSeguimiento" , CodSeguimiento); 
			Motor.CargarDatos(dsPrincipal , daDatos , "COMITESEGUIMIENTOCASOS_TSS");

			Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOS_TSS" ,"S", sAuditoria);
		}

		/// <summary>
		/// Deletes the main row by key through the prebuilt dcDel, then writes a "D" audit entry.
		/// </summary>
		public void Borrar( decimal CodSeguimiento ) {

			string sAuditoria =" CodSeguimiento=" + CodSeguimiento.ToString() ;

			Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOS_TSS" , "D" );		

			Motor.ValorParam(dcDel , "CodSeguimiento" , CodSeguimiento); 
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOS_TSS" ,"D", sAuditoria);
		}

        /// <summary>
        /// Builds a new command on the shared connection for each call, so the caller owns the
        /// returned command. Each non-empty filter appends a clause that begins with " AND "; empty
        /// values are skipped, and a null value throws at ToString. The text holds only these
        /// conditions. For example, CodComite "", Queja "x", Ciudad "", CodEmpresa 3 gives " AND "
        /// plus the DividirParaLike clause for Queja, then " AND CodEmpresa = " plus a parameter.
        /// </summary>
        public IDbCommand CargarFiltro(object CodComite, object Queja, object Ciudad, object CodEmpresa) {
            IDbCommand dc = Motor.CrearCommand(cnBD);
            {
                if (CodComite.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(CodComite.ToString(), "CodComite", dc);
                if (Queja.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(Queja.ToString(), "Queja", dc);
                if (Ciudad.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(Ciudad.ToString(), "CODCIUDAD", dc);
                // CodEmpresa is an exact match on a parameter, while the other three filters go
                // through DividirParaLike.
                if (CodEmpresa.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND CodEmpresa = " + Motor.CrearParam(dc, "CodEmpresa", CodEmpresa.ToString());
                return dc;
            }
        }
        /// <summary>
        /// Returns the Filtro table of whatever dataset has been assigned to dsFiltro.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

		/// <summary>
		/// Holds the row loaded by Seleccionar.
		/// </summary>
		public DataTable DataSource 
		{
			get
			{
				return dsPrincipal.Tables["COMITESEGUIMIENTOCASOS_TSS"];
			}
        }

		/// <summary>
		/// Reads the Nombre of one NORMOGRAMA_TSS row. The code is written into the SQL text
		/// through decimal.ToString instead of a parameter. No permission check or audit entry is
		/// made, and the scalar result is cast directly to string.
		/// </summary>
		public string Documento( decimal CodDocumento ) {
			string sql="Select Nombre From NORMOGRAMA_TSS "+
						"where CodDocumento=" + CodDocumento.ToString();

			string Documento= (string)Motor.LeerEscalar(sql,"");

			return Documento;
		}

		/// <summary>
		/// Tipo "Presenta" or "Implica" picks the person table, and any other value loads nothing.
		/// Rows go into a dsPrincipal table named after the source table, which
		/// DataSourceServidorPresenta or DataSourceServidorImplica then returns.
		/// </summary>
		public void CargarServidores(string oCodSeguimiento, string Tipo)
		{
            if (Tipo == "Presenta")
            {
                Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSPRE_TSS", "S");
                // daDatosFecha runs this same command, so its old parameters must be cleared
                // before the new text adds one.
                dcSelFechas.Parameters.Clear();
                dcSelFechas.CommandText =
                "SELECT CODPERSONA, CODSEGUIMIENTO, DOCUMENTO, NOMBRE, SEXO, CARGO, DESPACHO, EDAD "  +
                " from "+
                " COMITESEGUIMIENTOCASOSPRE_TSS " +
                " t1 " +
                "where CODSEGUIMIENTO = " + Motor.CrearParam(dcSelFechas, "CODSEGUIMIENTO", oCodSeguimiento);
                Motor.CargarDatos(dsPrincipal, daDatosFecha, "COMITESEGUIMIENTOCASOSPRE_TSS");
            }

            else if (Tipo == "Implica")
            {
                Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSIMP_TSS", "S");
                // Same clearing as the Presenta branch, because both branches share dcSelFechas.
                dcSelFechas.Parameters.Clear();
                dcSelFechas.CommandText =
                "SELECT CODPERSONA, CODSEGUIMIENTO, DOCUMENTO, NOMBRE, SEXO, CARGO, DESPACHO, EDAD " +
                " from " +
                " COMITESEGUIMIENTOCASOSIMP_TSS " +
                " t1 " +
                "where CODSEGUIMIENTO = " + Motor.CrearParam(dcSelFechas, "CODSEGUIMIENTO", oCodSeguimiento);
                Motor.CargarDatos(dsPrincipal, daDatosFecha, "COMITESEGUIMIENTOCASOSIMP_TSS");
            }
		}

        /// <summary>
        /// Joins each conduct row of the case to SEGUIMIENTOCONDUCTA_TSS and then to its type table
        /// to return the type and conduct text. The joins are inner joins, so a row whose conduct
        /// or conduct type has no match is not returned.
        /// </summary>
        public void CargarConducta(string oCodSeguimiento)
        {
            Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSCON_TSS", "S");
            dcSelCC.Parameters.Clear();
            dcSelCC.CommandText =
            "SELECT CODIGO, TIPO, CONDUCTA " +
            " from " +
            " COMITESEGUIMIENTOCASOSCON_TSS t1, SEGUIMIENTOCONDUCTA_TSS t2, SEGUIMIENTOCONDUCTATIPO_TSS t3 " +
            "WHERE t1.CODCONDUCTA = t2.CODCONDUCTA and t2.CODCONDUCTATIPO = t3.CODCONDUCTATIPO " +
            " AND CODSEGUIMIENTO = " + Motor.CrearParam(dcSelCC, "CODSEGUIMIENTO", oCodSeguimiento);
            Motor.CargarDatos(dsPrincipal, daDatosCC, "COMITESEGUIMIENTOCASOSCON_TSS");
        }

        /// <summary>
        /// Filled only by CargarServidores with Tipo "Presenta".
        /// </summary>
        public DataTable DataSourceServidorPresenta
		{
			get   { return dsPrincipal.Tables["COMITESEGUIMIENTOCASOSPRE_TSS"]; }
		}

        /// <summary>
        /// Filled only by CargarServidores with Tipo "Implica".
        /// </summary>
        public DataTable DataSourceServidorImplica
        {
            get { return dsPrincipal.Tables["COMITESEGUIMIENTOCASOSIMP_TSS"]; }
        }

        /// <summary>
        /// Filled only by CargarConducta.
        /// </summary>
        public DataTable DataSourceConducta
        {
            get { return dsPrincipal.Tables["COMITESEGUIMIENTOCASOSCON_TSS"]; }
        }

		/// <summary>
		/// Deletes from NORMOGRAMAFECHA_TSS by CODFECHA through the shared dcInsDatos, and writes
		/// the audit entry after the delete has run.
		/// </summary>
		public void EliminarFecha(object oCodFecha)
		{
            Motor.Seguridad.Permiso("NORMOGRAMAFECHA_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM NORMOGRAMAFECHA_TSS " +
            " WHERE CODFECHA = " + Motor.CrearParam(dcInsDatos, "CODFECHA", oCodFecha);
            Motor.EjecutarNoQuery(dcInsDatos);

            string sAuditoria = string.Format("CODFECHA={0}", oCodFecha.ToString());
			Motor.Auditoria.Pista("SO", "NORMOGRAMAFECHA_TSS ", "D", sAuditoria);
		}

        /// <summary>
        /// Deletes by CODPERSONA alone, not limited to one case, so every row with that code in the
        /// chosen table is removed. Tipo is matched exactly, and any other value deletes nothing.
        /// </summary>
        public void EliminarServidor(object oCodServidor, object Tipo)
        {
            if (Tipo.ToString() == "Presenta")
            {
                Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSPRE_TSS ", "D");

                dcInsDatos.Parameters.Clear();
                dcInsDatos.CommandText = "DELETE FROM COMITESEGUIMIENTOCASOSPRE_TSS " +
                " WHERE CODPERSONA = " + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodServidor);
                Motor.EjecutarNoQuery(dcInsDatos);

                string sAuditoria = string.Format("CODPERSONA={0}", oCodServidor.ToString());
                Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOSPRE_TSS ", "D", sAuditoria);
            }
            else if (Tipo.ToString() == "Implica")
            {
                Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSIMP_TSS ", "D");

                dcInsDatos.Parameters.Clear();
                dcInsDatos.CommandText = "DELETE FROM COMITESEGUIMIENTOCASOSIMP_TSS " +
                " WHERE CODPERSONA = " + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodServidor);
                Motor.EjecutarNoQuery(dcInsDatos);

                string sAuditoria = string.Format("CODPERSONA={0}", oCodServidor.ToString());
                Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOSIMP_TSS ", "D", sAuditoria);
            }
		}

        /// <summary>
        /// Deletes the conduct link by its CODIGO key, then writes the audit entry.
        /// </summary>
        public void EliminarConducta(object oCodConducta)
        {
            Motor.Seguridad.Permiso("COMITESEGUIMIENTOCASOSCON_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM COMITESEGUIMIENTOCASOSCON_TSS " +
            " WHERE CODIGO = " + Motor.CrearParam(dcInsDatos, "CODIGO", oCodConducta);
            Motor.EjecutarNoQuery(dcInsDatos);

            string sAuditoria = string.Format("CODIGO={0}", oCodConducta.ToString());
            Motor.Auditoria.Pista("SO", "COMITESEGUIMIENTOCASOSCON_TSS ", "D", sAuditoria);
        }
        #endregion
    }
}
