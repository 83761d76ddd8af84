/*
 * Provides data access for a hazard and risk matrix. Header rows live in MATRIZPELIGRORIESGO_TSS
 * and are keyed by CODREGISTRO, while person rows and hazard detail rows are tied to a matrix
 * through CODMATRIZ. The header commands get fixed, parameterized text once, in the constructor;
 * the person and hazard methods rewrite shared commands on every call. Each write method calls
 * Motor.Seguridad.Permiso before running its statement and records an entry through
 * Motor.Auditoria.Pista afterwards. Loaded rows go into one typed DataSet, dsPrincipal, and are
 * read back through the DataSource properties once the matching load method has run.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Clase para implementar Matriz de Peligros y Riesgos en la Base de Datos.
	/// </summary>
	public class MatrizPeligroRiesgosBD : EVROLIN.HG.BD.BaseBD
	{
		
		/// <summary>
		/// Holds the tables this class loads. Seleccionar, CargarPersona and CargarPeligro each
		/// fill their own named table here, and the DataSource properties read those tables by the
		/// same names.
		/// </summary>
		private MatrizPeligroRiesgosDs dsPrincipal;
		private IDbCommand dcIns;
		private IDbCommand dcInsDatos;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// CargarPersona and CargarPeligro both rewrite this command, and daDatosFecha runs
		/// whatever text was set last, so the adapter only matches the load method that most
		/// recently set it.
		/// </summary>
		private IDbCommand dcSelFechas;
		private IDbCommand dcSelCC;
		private IDbCommand dcSelGeneral;
		private IDbCommand dcSelFiltro;
		/// <summary>
		/// A single connection shared by every command created in the constructor and by the
		/// commands CargarFiltro creates.
		/// </summary>
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daDatosFecha;
		private IDbDataAdapter daDatosCC;
		private IDbDataAdapter daFiltro;
		private IDbDataAdapter daSelGeneral;
		public DataSet dsFiltro;
		/// <summary>
		/// Creates the long-lived commands on the shared connection and fixes the header
		/// statements' text once. Motor.CrearParam returns the placeholder that is spliced into the
		/// SQL, and ValorParam later fills that placeholder by the same name.
		/// </summary>
		public MatrizPeligroRiesgosBD(EVROLIN.HG.BD.Motor MotorBD)
			: base(MotorBD)
		{
			dsPrincipal=new MatrizPeligroRiesgosDs ();
			cnBD=Motor.CrearConnection();
			dcIns=Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd=Motor.CrearCommand(cnBD);
			dcDel=Motor.CrearCommand(cnBD);
			dcSel=Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
			dcSelCC = Motor.CrearCommand(cnBD);
			dcSelGeneral = Motor.CrearCommand(cnBD);
			daDatos=Motor.CrearDataAdapter(dcSel);
			daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC = Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
			dcIns.CommandText="Insert into MATRIZPELIGRORIESGO_TSS(CODREGISTRO, \tCODSECCIONAL, \tCODCIUDAD, \tCODEDIFICIO, \tFECHAELABORACION, \tVERSION, \tTIPOSEDE, \tPERSONASLABORAN, \tVISITANTESDIA, \tCONTRATISTAS, \tJUDICANTES) values(" +
				Motor.CrearParam(dcIns,"CODREGISTRO") + "," + 
				Motor.CrearParam(dcIns,"CODSECCIONAL") + "," + 
				Motor.CrearParam(dcIns,"CODCIUDAD") + "," + 
				Motor.CrearParam(dcIns,"CODEDIFICIO") + "," + 
				Motor.CrearParam(dcIns,"FECHAELABORACION") + "," + 
				Motor.CrearParam(dcIns,"VERSION") + "," + 
				Motor.CrearParam(dcIns,"TIPOSEDE") + "," + 
				Motor.CrearParam(dcIns,"PERSONASLABORAN") + "," + 
				Motor.CrearParam(dcIns,"VISITANTESDIA") + "," + 
				Motor.CrearParam(dcIns,"CONTRATISTAS") + "," + 
				Motor.CrearParam(dcIns,"JUDICANTES") + ")"; 
		
			// The update rewrites every column except the key, so callers must pass the current
			// values for any fields they do not mean to change.
			dcUpd.CommandText="Update MATRIZPELIGRORIESGO_TSS set CODSECCIONAL=" + Motor.CrearParam(dcUpd,"CODSECCIONAL") + ", CODCIUDAD=" + 
				Motor.CrearParam(dcUpd,"CODCIUDAD") + ", CODEDIFICIO=" + 
				Motor.CrearParam(dcUpd,"CODEDIFICIO") + ", FECHAELABORACION=" + 
				Motor.CrearParam(dcUpd,"FECHAELABORACION") + ", VERSION=" + 
				Motor.CrearParam(dcUpd,"VERSION") + ", TIPOSEDE=" + 
				Motor.CrearParam(dcUpd,"TIPOSEDE") + ", PERSONASLABORAN=" + 
				Motor.CrearParam(dcUpd,"PERSONASLABORAN") + ", VISITANTESDIA=" + 
				Motor.CrearParam(dcUpd,"VISITANTESDIA") + ", CONTRATISTAS=" + 
				Motor.CrearParam(dcUpd,"CONTRATISTAS") + ", JUDICANTES=" + 
				Motor.CrearParam(dcUpd,"JUDICANTES") + " where CODREGISTRO=" + Motor.CrearParam(dcUpd,"CODREGISTRO"); 
		
			dcDel.CommandText="Delete from MATRIZPELIGRORIESGO_TSS " + " where CODREGISTRO=" + Motor.CrearParam(dcDel,"CODREGISTRO"); 
		
			dcSel.CommandText="Select CODREGISTRO, \tCODSECCIONAL, \tCODCIUDAD, \tCODEDIFICIO, \tFECHAELABORACION, \tVERSION, \tTIPOSEDE, \tPERSONASLABORAN, \tVISITANTESDIA, \tCONTRATISTAS, \tJUDICANTES from MATRIZPELIGRORIESGO_TSS " + " where CODREGISTRO=" + Motor.CrearParam(dcSel,"CODREGISTRO"); 
		
		}

		/// <summary>
		/// When disposing, releases the connection, the DataSet and the commands listed here. The
		/// fields are set to null in both paths before control passes to the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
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
			cnBD=null;
			dsPrincipal=null;
			dcIns=null;
			dcInsDatos = null;
			dcUpd=null;
			dcDel=null;
			dcSel=null;
			dcSelFechas = null;
			dcSelCC = null;
			
			base.Dispose (disposing);
		}
		
		/// <summary>
		/// Builds the audit text first, so a null argument throws a NullReferenceException before
		/// the permission check or the insert; DBNull.Value shows up as an empty value there. The
		/// values are then bound by name on the prebuilt dcIns and the statement runs; the audit
		/// entry is written only if execution returns normally. For example, CODREGISTRO 7 and
		/// CODSECCIONAL 3 make Valores start with " CODREGISTRO=7 CODSECCIONAL=3", one space before
		/// each pair.
		/// </summary>
		public void Insertar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object FECHAELABORACION, object VERSION, object TIPOSEDE, object PERSONASLABORAN, object VISITANTESDIA, object CONTRATISTAS, object JUDICANTES)
		{
			string Valores = " CODREGISTRO=" + CODREGISTRO.ToString() +
				" CODSECCIONAL=" + CODSECCIONAL.ToString() +
				" CODCIUDAD=" + CODCIUDAD.ToString() +
				" CODEDIFICIO=" + CODEDIFICIO.ToString() +
				" FECHAELABORACION=" + FECHAELABORACION.ToString() +
				" VERSION=" + VERSION.ToString() +
				" TIPOSEDE=" + TIPOSEDE.ToString() +
				" PERSONASLABORAN=" + PERSONASLABORAN.ToString() +
				" VISITANTESDIA=" + VISITANTESDIA.ToString() +
				" CONTRATISTAS=" + CONTRATISTAS.ToString() +
				" JUDICANTES=" + JUDICANTES.ToString();
			Motor.Seguridad.Permiso("MATRIZPELIGRORIESGO_TSS", "I");
			Motor.ValorParam(dcIns,"CODREGISTRO",CODREGISTRO);
			Motor.ValorParam(dcIns,"CODSECCIONAL",CODSECCIONAL);
			Motor.ValorParam(dcIns,"CODCIUDAD",CODCIUDAD);
			Motor.ValorParam(dcIns,"CODEDIFICIO",CODEDIFICIO);
			Motor.ValorParam(dcIns,"FECHAELABORACION",FECHAELABORACION);
			Motor.ValorParam(dcIns,"VERSION",VERSION);
			Motor.ValorParam(dcIns,"TIPOSEDE",TIPOSEDE);
			Motor.ValorParam(dcIns,"PERSONASLABORAN",PERSONASLABORAN);
			Motor.ValorParam(dcIns,"VISITANTESDIA",VISITANTESDIA);
			Motor.ValorParam(dcIns,"CONTRATISTAS",CONTRATISTAS);
			Motor.ValorParam(dcIns,"JUDICANTES",JUDICANTES);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SO", "MATRIZPELIGRORIESGO_TSS", "I", Valores);
		}
		
		/// <summary>
		/// Follows the same order as Insertar, against dcUpd: audit text, permission "U", parameter
		/// values, execution, then audit. CODREGISTRO picks the row to change and is never changed
		/// itself.
		/// </summary>
		public void Actualizar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object FECHAELABORACION, object VERSION, object TIPOSEDE, object PERSONASLABORAN, object VISITANTESDIA, object CONTRATISTAS, object JUDICANTES)
		{
			string Valores = " CODREGISTRO=" + CODREGISTRO.ToString() +
				" CODSECCIONAL=" + CODSECCIONAL.ToString() +
				" CODCIUDAD=" + CODCIUDAD.ToString() +
				" CODEDIFICIO=" + CODEDIFICIO.ToString() +
				" FECHAELABORACION=" + FECHAELABORACION.ToString() +
				" VERSION=" + VERSION.ToString() +
				" TIPOSEDE=" + TIPOSEDE.ToString() +
				" PERSONASLABORAN=" + PERSONASLABORAN.ToString() +
				" VISITANTESDIA=" + VISITANTESDIA.ToString() +
				" CONTRATISTAS=" + CONTRATISTAS.ToString() +
				" JUDICANTES=" + JUDICANTES.ToString();
			Motor.Seguridad.Permiso("MATRIZPELIGRORIESGO_TSS", "U");
			Motor.ValorParam(dcUpd,"CODREGISTRO",CODREGISTRO);
			Motor.ValorParam(dcUpd,"CODSECCIONAL",CODSECCIONAL);
			Motor.ValorParam(dcUpd,"CODCIUDAD",CODCIUDAD);
			Motor.ValorParam(dcUpd,"CODEDIFICIO",CODEDIFICIO);
			Motor.ValorParam(dcUpd,"FECHAELABORACION",FECHAELABORACION);
			Motor.ValorParam(dcUpd,"VERSION",VERSION);
			Motor.ValorParam(dcUpd,"TIPOSEDE",TIPOSEDE);
			Motor.ValorParam(dcUpd,"PERSONASLABORAN",PERSONASLABORAN);
			Motor.ValorParam(dcUpd,"VISITANTESDIA",VISITANTESDIA);
			Motor.ValorParam(dcUpd,"CONTRATISTAS",CONTRATISTAS);
			Motor.ValorParam(dcUpd,"JUDICANTES",JUDICANTES);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "MATRIZPELIGRORIESGO_TSS", "U", Valores);
		}
		
		/// <summary>
		/// Loads the header row with this key into dsPrincipal's MATRIZPELIGRORIESGO_TSS table
		/// through daDatos, which runs dcSel; callers read the result through DataSource. For
		/// CodRegistro 15 the audit text is " CodRegistro=15".
		/// </summary>
		public void Seleccionar(decimal CodRegistro)
		{
			string Valores = " CodRegistro=" + CodRegistro.ToString();

			Motor.Seguridad.Permiso("MATRIZPELIGRORIESGO_TSS", "S");
			Motor.ValorParam(dcSel,"CodRegistro",CodRegistro);
			Motor.CargarDatos(dsPrincipal, daDatos, "MATRIZPELIGRORIESGO_TSS");
			Motor.Auditoria.Pista("SO", "MATRIZPELIGRORIESGO_TSS", "S", Valores);
		}

		/// <summary>
		/// Deletes one header row by key after permission "D". This method runs no statement
		/// against the person or hazard tables.
		/// </summary>
		public void Borrar(decimal CodRegistro)
		{
			string Valores = " CodRegistro=" + CodRegistro.ToString();

			Motor.Seguridad.Permiso("MATRIZPELIGRORIESGO_TSS", "D");
			Motor.ValorParam(dcDel,"CodRegistro",CodRegistro);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "MATRIZPELIGRORIESGO_TSS", "D", Valores);
		}

		/// <summary>
		/// Creates a new command on every call and appends one " AND ..." condition for each
		/// argument whose text is not empty, in the order seccional, ciudad, edificio. The command
		/// returned holds only those conditions, and its text is empty when all three arguments are
		/// empty. CodSeccional is bound to a CODEMPRESA parameter; ciudad and edificio go through
		/// Motor.Sql.DividirParaLike against CODCIUDAD and CODCENTROTRABAJO. The returned command
		/// is not disposed here and passes to the caller.
		/// </summary>
		public IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
		{
			IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
			{
				// Comparing ToString() with "" means both empty strings and DBNull.Value skip the
				// condition, while a null argument throws at the ToString call.
				if (CodSeccional.ToString() != "")
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODEMPRESA = " + Motor.CrearParam(dcSelFiltro, "CODEMPRESA", CodSeccional.ToString());

				if (CodCiudad.ToString() != "")
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dcSelFiltro);

				if (CodEdificio.ToString() != "")
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODCENTROTRABAJO", dcSelFiltro);

				return dcSelFiltro;
			}
		}

		/// <summary>
		/// Returns the table named "Filtro" from the public dsFiltro field; the Tables indexer
		/// gives null when no table has that name.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get { return dsFiltro.Tables["Filtro"]; }
		}

		/// <summary>
		/// Gives the header rows loaded by Seleccionar.
		/// </summary>
		public DataTable DataSource
		{
			get
			{
				return dsPrincipal.Tables["MATRIZPELIGRORIESGO_TSS"];
			}
		}

		/// <summary>
		/// Checks permission, builds and runs the insert, then writes the audit entry. The audit
		/// text is built only after execution, so a null argument that reaches the ToString calls
		/// below throws there, after the statement has run and before any audit entry is written.
		/// </summary>
		public void InsertarPersona(object oCodigoRegistro, object oCodigoLista, object oIdentificacion , object oNombre, object oCargo)
		{
			Motor.Seguridad.Permiso("MATRIZPELIGROSPERSONA_TSS ", "I");

			// This command is shared by the person and hazard insert and delete methods. Each call
			// replaces its parameters and CommandText before executing. oCodigoRegistro fills CODPERSONA and
			// oCodigoLista fills CODMATRIZ.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO MATRIZPELIGROSPERSONA_TSS (CODPERSONA, CODMATRIZ, IDENTIFICACION, NOMBRE, CARGO) " +
				" VALUES (" +
				Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodigoRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODMATRIZ", oCodigoLista) + ", " +
				Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIdentificacion) + ", " +
				Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) + ", " +
				Motor.CrearParam(dcInsDatos, "CARGO", oCargo)
				+ ")";
			Motor.EjecutarNoQuery(dcInsDatos);

			string Valores = string.Format("CODPERSONA={0},CODMATRIZ={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4}", oCodigoRegistro.ToString(), oCodigoLista.ToString(), oIdentificacion.ToString(), oNombre.ToString(), oCargo.ToString());
			Motor.Auditoria.Pista("SO", "MATRIZPELIGROSPERSONA_TSS ", "I", Valores);
		}

		/// <summary>
		/// Loads every person row for one matrix into the MATRIZPELIGROSPERSONA_TSS table, read
		/// through DataSourcePersona; this load writes no audit entry. The parameters are cleared
		/// first because dcSelFechas may still carry the parameter CargarPeligro left on it.
		/// </summary>
		public void CargarPersona(decimal oCodigoLista)
		{
			Motor.Seguridad.Permiso("MATRIZPELIGROSPERSONA_TSS", "S");

			dcSelFechas.Parameters.Clear();
			dcSelFechas.CommandText = @"SELECT CODPERSONA, CODMATRIZ, IDENTIFICACION, NOMBRE, CARGO
				from  MATRIZPELIGROSPERSONA_TSS
                where CODMATRIZ = " + Motor.CrearParam(dcSelFechas, "CODMATRIZ", oCodigoLista);
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "MATRIZPELIGROSPERSONA_TSS");
		}

		public DataTable DataSourcePersona
		{
			get { return dsPrincipal.Tables["MATRIZPELIGROSPERSONA_TSS"]; }
		}

		/// <summary>
		/// Deletes one person row by CODPERSONA, reusing dcInsDatos after clearing its parameters;
		/// the audit entry follows the delete.
		/// </summary>
		public void EliminarPersona(object oCodPersona)
		{
			Motor.Seguridad.Permiso("MATRIZPELIGROSPERSONA_TSS ", "D");

			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "DELETE FROM MATRIZPELIGROSPERSONA_TSS " +
				" WHERE CODPERSONA = " + Motor.CrearParam(dcInsDatos, "CODPERSONA", oCodPersona);
			Motor.EjecutarNoQuery(dcInsDatos);

			string Valores = string.Format("CODPERSONA={0}", oCodPersona.ToString());
			Motor.Auditoria.Pista("SO", "MATRIZPELIGROSPERSONA_TSS ", "D", Valores);
		}

		/// <summary>
		/// Inserts one hazard detail row with 27 columns, each bound in the same order as the
		/// argument list. The audit text records only the first five values, CODPELIGRO through
		/// DESCRIPCIONPELIGRO2, so only those five arguments are passed to ToString.
		/// </summary>
		public void InsertarPeligro(object oCODPELIGRO, object oCODMATRIZ, object oCLASIFICACIONPELIGRO, object oDESCRIPCIONPELIGRO, object oDESCRIPCIONPELIGRO2, object oDETALLESITUACION, object oTIPOACTIVIDAD, object oAREA, object oPISO, object oSERVIDORESEXPUESTOS, object oCONTRATISTASEXPUESTOS, object oESTUDIANTESEXPUESTOS, object oVALORNIVELEXPOSICION, object oNIVELEXPOSICION , object oFUENTE,  object oMEDIO, object oINDIVIDUO, object oCONSECUENCIAEXPOSICION, object oPROBABILIDADOCURRENCIA, object oNIVELRIESGO, object oELIMINACION, object oSUSTITUCION, object oCONTROLESINGENIERIA, object oCONTROLESADMINISTRATIVOS, object oELEMENTOSPROTECCION, object oGeneraAccion, object oGeneraCambioActividad)
		{
			Motor.Seguridad.Permiso("MATRIZPELIGROSDETA_TSS ", "I");

			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO MATRIZPELIGROSDETA_TSS (CODPELIGRO, CODMATRIZ," +
										" CLASIFICACIONPELIGRO, DESCRIPCIONPELIGRO, " +
										" DESCRIPCIONPELIGRO2, DETALLESITUACION, TIPOACTIVIDAD, " +
										" AREA, PISO, SERVIDORESEXPUESTOS, CONTRATISTASEXPUESTOS, " +
										" ESTUDIANTESEXPUESTOS, VALORNIVELEXPOSICION, NIVELEXPOSICION, " +
										" FUENTE, MEDIO, INDIVIDUO, CONSECUENCIAEXPOSICION, PROBABILIDADOCURRENCIA, " +
										" NIVELRIESGO, ELIMINACION, SUSTITUCION, CONTROLESINGENIERIA, CONTROLESADMINISTRATIVOS, " +
										" ELEMENTOSPROTECCION, GENERAACCION, GENERACAMBIOACTIVIDAD) " +
				" VALUES (" +
				Motor.CrearParam(dcInsDatos, "CODPELIGRO", oCODPELIGRO) + ", " +
				Motor.CrearParam(dcInsDatos, "CODMATRIZ", oCODMATRIZ) + ", " + 
				Motor.CrearParam(dcInsDatos, "CLASIFICACIONPELIGRO", oCLASIFICACIONPELIGRO) + ", " +
				Motor.CrearParam(dcInsDatos, "DESCRIPCIONPELIGRO", oDESCRIPCIONPELIGRO) + ", " +
				Motor.CrearParam(dcInsDatos, "DESCRIPCIONPELIGRO2", oDESCRIPCIONPELIGRO2) + ", " +
				Motor.CrearParam(dcInsDatos, "DETALLESITUACION", oDETALLESITUACION) + ", " +
				Motor.CrearParam(dcInsDatos, "TIPOACTIVIDAD", oTIPOACTIVIDAD) + ", " +
				Motor.CrearParam(dcInsDatos, "AREA", oAREA) + ", " +
				Motor.CrearParam(dcInsDatos, "PISO", oPISO) + ", " +
				Motor.CrearParam(dcInsDatos, "SERVIDORESEXPUESTOS", oSERVIDORESEXPUESTOS) + ", " + 
				Motor.CrearParam(dcInsDatos, "CONTRATISTASEXPUESTOS", oCONTRATISTASEXPUESTOS) + ", " +
				Motor.CrearParam(dcInsDatos, "ESTUDIANTESEXPUESTOS", oESTUDIANTESEXPUESTOS) + ", " + 
				Motor.CrearParam(dcInsDatos, "VALORNIVELEXPOSICION", oVALORNIVELEXPOSICION) + ", " + 
				Motor.CrearParam(dcInsDatos, "NIVELEXPOSICION", oNIVELEXPOSICION) + ", " +
				Motor.CrearParam(dcInsDatos, "FUENTE", oFUENTE) + ", " +
				Motor.CrearParam(dcInsDatos, "MEDIO", oMEDIO) + ", " +
				Motor.CrearParam(dcInsDatos, "INDIVIDUO", oINDIVIDUO) + ", " +
				Motor.CrearParam(dcInsDatos, "CONSECUENCIAEXPOSICION", oCONSECUENCIAEXPOSICION) + ", " +
				Motor.CrearParam(dcInsDatos, "PROBABILIDADOCURRENCIA", oPROBABILIDADOCURRENCIA) + ", " +
				Motor.CrearParam(dcInsDatos, "NIVELRIESGO", oNIVELRIESGO) + ", " +
				Motor.CrearParam(dcInsDatos, "ELIMINACION", oELIMINACION) + ", " +
				Motor.CrearParam(dcInsDatos, "SUSTITUCION", oSUSTITUCION) + ", " +
				Motor.CrearParam(dcInsDatos, "CONTROLESINGENIERIA", oCONTROLESINGENIERIA) + ", " + 
				Motor.CrearParam(dcInsDatos, "CONTROLESADMINISTRATIVOS", oCONTROLESADMINISTRATIVOS) + ", " +
				Motor.CrearParam(dcInsDatos, "ELEMENTOSPROTECCION", oELEMENTOSPROTECCION) + ", " +
				Motor.CrearParam(dcInsDatos, "GENERAACCION", oGeneraAccion) + ", " +
				Motor.CrearParam(dcInsDatos, "GENERACAMBIOACTIVIDAD", oGeneraCambioActividad)
				+ ")";
			Motor.EjecutarNoQuery(dcInsDatos);

			string Valores = string.Format("CODPELIGRO={0},CODMATRIZ={1},CLASIFICACIONPELIGRO={2},DESCRIPCIONPELIGRO={3},DESCRIPCIONPELIGRO2={4}", oCODPELIGRO.ToString(), oCODMATRIZ.ToString(), oCLASIFICACIONPELIGRO.ToString(), oDESCRIPCIONPELIGRO.ToString(), oDESCRIPCIONPELIGRO2.ToString());
			Motor.Auditoria.Pista("SO", "MATRIZPELIGROSDETA_TSS ", "I", Valores);
		}

		/// <summary>
		/// Loads the hazard rows of one matrix into MATRIZPELIGROSDETA_TSS and adds lookup text.
		/// The VALOR columns come from CLASIFICACIONPELIGROSTIPO_TSS for the classification and for
		/// both descriptions, and AREA comes from AREAMATRIZPRELIGRO_TSS. Because the joins are
		/// LEFT JOINs, a hazard row stays in the result even when a code has no match, and the
		/// lookup column is then null.
		/// </summary>
		public void CargarPeligro(decimal oCodigoLista)
		{
			Motor.Seguridad.Permiso("MATRIZPELIGROSDETA_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// A null description is replaced with 0 before matching, and both sides of that join
			// pass through Motor.Sql.ConvChar, so a stored description of 12 is compared with
			// CODCLASIFICACION 12 in the same converted form. The AREA returned is t5's, so it is
			// null when the stored area is missing from the area table. ESTUDIANTESEXPUESTOS is
			// written by InsertarPeligro but is not part of this select list.
			dcSelFechas.CommandText = @"SELECT t1.CODPELIGRO, t1.CODMATRIZ, t1.CLASIFICACIONPELIGRO, t2.VALOR VALORCLASIFICACIONPELIGRO, t1.DESCRIPCIONPELIGRO,  t3.VALOR VALORDESCRIPCIONPELIGRO, t1.DESCRIPCIONPELIGRO2,  t4.VALOR VALORDESCRIPCIONPELIGRO2, t1.DETALLESITUACION, t1.TIPOACTIVIDAD, t5.AREA, 
										t1.PISO, t1.SERVIDORESEXPUESTOS, t1.CONTRATISTASEXPUESTOS, t1.VALORNIVELEXPOSICION, t1.NIVELEXPOSICION, t1.FUENTE, t1.MEDIO, t1.INDIVIDUO, t1.CONSECUENCIAEXPOSICION, 
										t1.PROBABILIDADOCURRENCIA, t1.NIVELRIESGO, t1.ELIMINACION, t1.SUSTITUCION, t1.CONTROLESINGENIERIA, t1.CONTROLESADMINISTRATIVOS, t1.ELEMENTOSPROTECCION, t1.GENERAACCION, t1.GENERACAMBIOACTIVIDAD
										from  MATRIZPELIGROSDETA_TSS t1
										LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t2 ON (t1.CLASIFICACIONPELIGRO = t2.CODCLASIFICACION)
                                        LEFT JOIN AREAMATRIZPRELIGRO_TSS T5 ON t1.AREA = T5.AREA
										LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t3 ON (COALESCE(t1.DESCRIPCIONPELIGRO," + Motor.Sql.ConvChar(0.ToString()) + ") = " + Motor.Sql.ConvChar("t3.CODCLASIFICACION") + @")
										LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t4 ON (COALESCE(t1.DESCRIPCIONPELIGRO2, " + Motor.Sql.ConvChar(0.ToString()) + ") = " + Motor.Sql.ConvChar("t4.CODCLASIFICACION") + @")
										where CODMATRIZ = " + Motor.CrearParam(dcSelFechas, "CODMATRIZ", oCodigoLista);
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "MATRIZPELIGROSDETA_TSS");
		}

		public DataTable DataSourcePeligro
		{
			get { return dsPrincipal.Tables["MATRIZPELIGROSDETA_TSS"]; }
		}

		/// <summary>
		/// Deletes one hazard row by CODPELIGRO, reusing dcInsDatos after clearing its parameters;
		/// the audit entry follows the delete.
		/// </summary>
		public void EliminarPeligro(object oCodPeligro)
		{
			Motor.Seguridad.Permiso("MATRIZPELIGROSDETA_TSS ", "D");

			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "DELETE FROM MATRIZPELIGROSDETA_TSS " +
				" WHERE CODPELIGRO = " + Motor.CrearParam(dcInsDatos, "CODPELIGRO", oCodPeligro);
			Motor.EjecutarNoQuery(dcInsDatos);

			string Valores = string.Format("CODPELIGRO={0}", oCodPeligro.ToString());
			Motor.Auditoria.Pista("SO", "MATRIZPELIGROSDETA_TSS ", "D", Valores);
		}

		/// <summary>
		/// Reads one column of one hazard row as text. Campo must be an identifier, optionally
		/// dotted, such as t1.NIVELRIESGO; a null name, or one like "1AREA" or "NIVEL RIESGO",
		/// returns an empty string without any query. The key is written into the SQL through
		/// decimal ToString rather than as a parameter. Convert.ToString turns a null or DBNull
		/// result into an empty string.
		/// </summary>
		public string ObtenerInformacionDetallePeligro(decimal oCodGrupo, string Campo)
		{
			if (Campo == null || !Regex.IsMatch(Campo, @"^[A-Za-z_][A-Za-z0-9_.]*$"))
				return string.Empty;
			string Sql = "SELECT " + Campo + " from  MATRIZPELIGROSDETA_TSS  t1 where CODPELIGRO = " + oCodGrupo.ToString();
			string sNombreGrupo = Convert.ToString(Motor.LeerEscalar(Sql, string.Empty));
			return sNombreGrupo;
		}

	}
}
