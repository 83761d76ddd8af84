/*
 * Reads and writes emergency checklist records in LISTACHEQUEOEMERGENCIA_TSS and their child rows
 * of threats (LISTACHEQUEOEMERGAMENAZA_TSS) and brigade members (LISTACHEQUEOEMERGBRIGA_TSS), all
 * through the Motor object inherited from BaseBD. The constructor opens one connection object and
 * prepares fixed parameterized insert, update, delete and select commands for the main table.
 * Every method that touches the database first calls Motor.Seguridad.Permiso with a table name and
 * an action letter, then binds values and runs a command or loads rows into the shared dataset
 * dsPrincipal. The write methods and Seleccionar finish with an audit entry through
 * Motor.Auditoria.Pista. The child-table methods rewrite two shared commands on every call, and
 * the loaded rows are read back through the DataSource properties.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	/// <summary>
	///Clase de acceso a datos para la Tabla LISTACHEQUEOEMERGENCIA_TSS
	/// </summary>
	public class ListaChequeoEmergenciaBD : EVROLIN.HG.BD.BaseBD
	{
		/// <summary>
		/// Typed dataset that receives every table loaded by this class: the main record under
		/// LISTACHEQUEOEMERGENCIA_TSS, plus the threat and brigade tables under their own table
		/// names, which the matching DataSource properties look up.
		/// </summary>
		private ListaChequeoEmergenciaDs dsPrincipal;
		/// <summary>
		/// All commands are bound to cnBD. dcIns, dcUpd, dcDel and dcSel get fixed SQL in the
		/// constructor and only have values bound later, while dcInsDatos and dcSelFechas have
		/// their SQL and parameters rewritten by the child-table methods on each call.
		/// </summary>
		private System.Data.IDbCommand dcIns, dcInsDatos, dcUpd, dcDel, dcSel, dcSelFechas, dcSelCC, dcSelGeneral, dcSelFiltro;
		/// <summary>
		/// Single connection object created by Motor and shared by every command of this instance,
		/// including the ones CargarFiltro creates; Dispose releases it.
		/// </summary>
		private System.Data.IDbConnection cnBD;
		/// <summary>
		/// Adapters built from the select commands: daDatos runs dcSel for Seleccionar, and
		/// daDatosFecha runs dcSelFechas for both CargarAmenaza and CargarBrigadista, so it runs
		/// whatever query was last written into dcSelFechas.
		/// </summary>
		private System.Data.IDbDataAdapter daDatos, daDatosFecha, daDatosCC, daFiltro, daSelGeneral;
		/// <summary>
		/// Public dataset that DataSourceFiltro reads from; this class never assigns it, so a
		/// caller has to set it before reading that property, or the property throws
		/// NullReferenceException.
		/// </summary>
		public System.Data.DataSet dsFiltro;

		/// <summary>
		/// Motor is handed to the BaseBD constructor first; the body then reaches it through the
		/// inherited Motor member to build the connection, commands and adapters, so all SQL
		/// dialect details come from that object.
		/// </summary>
		public ListaChequeoEmergenciaBD(EVROLIN.HG.BD.Motor MotorBD)
			: base(MotorBD)
		{
			// A new typed dataset per instance, so rows loaded by one instance are not visible
			// through another.
			dsPrincipal = new ListaChequeoEmergenciaDs();
			cnBD = Motor.CrearConnection();
			// Every command is created against the same cnBD, so each statement this class runs
			// goes through that one connection object.
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
			dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);

			// Each adapter is created from its command, so the SQL later written into dcSelFechas
			// is what daDatosFecha runs on its next load.
			daDatos = Motor.CrearDataAdapter(dcSel);
			daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // The column list and the placeholder list must stay in the same order and the same
            // length. Motor.CrearParam returns the placeholder text for a named parameter on
            // dcIns, and those names are the ones Insertar fills through ValorParam. Adding a
            // column means adding it to both lists at the same position, to Insertar's signature
            // and to its ValorParam calls.
            dcIns.CommandText = "Insert into LISTACHEQUEOEMERGENCIA_TSS(" +

			"CODREGISTRO" +				", "	 +
			"CODSECCIONAL" +				", "	 +
			"CODCIUDAD" +				", "	 +
			"CODEDIFICIO" +				", "	 +
			"FECHAELABORACION" +				", "	 +
			"IDENTIFICACIONDILIGENCIA" +				", "	 +
			"NOMBREDILIGENCIA" +				", "	 +
			"CORREOINFORMA" +				", "	 +
			"TIPOSEDE" +				", "	 +
			"IDENTIFICACIONRESPONSABLE" +				", "	 +
			"NOMBRERESPONSABLE" +				", "	 +
			"PERSONASLABORAN" +				", "	 +
			"VISITANTESDIA" +				", "	 +
			"CONTRATISTAS" +				", "	 +
			"JUDICANTES" +				", "	 +
			"EXISTEBOTIQUIN" +				", "	 +
			"BOTIQUINTIPOA" +				", "	 +
			"BOTIQUINTIPOB" +				", "	 +
			"BOTIQUINTIPOC" +				", "	 +
			"BOTIQUINDOTADO" +				", "	 +
			"BOTIQUINELEMENTOFALTA" +				", "	 +
			"BOTIQUINVENCIDO" +				", "	 +
			"BOTIQUINELEMENTOVENCIDO" +				", "	 +
			"EXISTEEXTINTOR" +				", "	 +
			"EXTINTORTIPOA" +				", "	 +
			"EXTINTORTIPOB" +				", "	 +
			"EXTINTORTIPOC" +				", "	 +
			"EXTINTORTIPOD" +				", "	 +
			"EXTINTORTIPOABC" +				", "	 +
			"EXTINTORTIPOBC" +				", "	 +
			"EXTINTORTIPOOTRO" +				", "	 +
			"EXTINTORSENALIZADO" +				", "	 +
			"EXTINTORCOLGADO" +				", "	 +
			"EXTINTORCOLGADOSI" +				", "	 +
			"EXTINTORCOLGADONO" +				", "	 +
			"EXISTEMEDIOAVISAR" +				", "	 +
			"CUALMEDIO" +				", "	 +
			"UBICACIONMEDIO" +				", "	 +
			"TELEFONOSENTIDADES" +				", "	 +
			"TELEFONOSSERVIDORES" +				", "	 +
			"TELEFONOSSERVIDORESOBS" +				", "	 +
			"PERSONALBRIGADISTA" +				", "	 +
			"EXISTENOTROSRECURSOS" +				", "	 +
			"CAMILLA" +				", "	 +
			"PALETA" +				", "	 +
			"INMOVILIZADORES" +				", "	 +
			"GABINETES" +				", "	 +
			"OTROSRECURSOS" +				", "	 +
			"OTROSRECURSOSCUALES" +				", "	 +
			"RUTASSENALIZADAS" +				", "	 +
			"PUNTOENCUENTRO" +				", "	 +
			"PUNTOENCUENTROCONOCEN" +				", "	 +
			"PUNTOENCUENTROMUNICIPIO" +				", "	 +
			"MAPAEVACUACION" +				", "	 +
			"SALIDASENALIZADA" +				", "	 +
			"SALIDAEVACUACION" +				", "	 +
			"CANTIDADSALIDAS" +				", "	 +
			"SALIDANORTE" +				", "	 +
			"CUALNORTE" +				", "	 +
			"SALIDASUR" +				", "	 +
			"CUALSUR" +				", "	 +
			"SALIDAORIENTE" +				", "	 +
			"CUALORIENTE" +				", "	 +
			"SALIDAOCCIDENTE" +				", "	 +
			"CUALOCCIDENTE" +				", "	 +
			"MATERIALESCONSTRUCCION" +				", "	 +
			"REFORZADA" +				", "	 +
			"TIPOREFUERZO" +				", "	 +
			"FECHACONSTRUCCION" +				", "	 +
			"FALLAENERGIA" +				", "	 +
			"RESPALDOENERGIA" +				", "	 +
			"CUALOTRORESPALDO" +				", "	 +
			"AGUASEDE" +				", "	 +
			"CAPACIDADAGUA" +				", "	 +
			"REDTELEFONICA" +				", "	 +
			"REDINTERNET" +				", "	 +
			"VIGILANCIAPRIVADA" +				", "	 +
			"CONTROLACCESO" +				", "	 +
			"VIGILANCIAPOLICIA" +				", "	 +
			"PLANESPECIFICO" +				", "	 +
			"CUALPLANESPECIFICO" +			", " + "COMITE" + ", " + "CUALCOMITE" + ", " + "TELEFONOSENTIDADESOBS" + ") values (" +

			Motor.CrearParam(dcIns,"CODREGISTRO") +			", "  +
			Motor.CrearParam(dcIns,"CODSECCIONAL") +			", "  +
			Motor.CrearParam(dcIns,"CODCIUDAD") +			", "  +
			Motor.CrearParam(dcIns,"CODEDIFICIO") +			", "  +
			Motor.CrearParam(dcIns, "FECHAELABORACION") +			", "  +
			Motor.CrearParam(dcIns, "IDENTIFICACIONDILIGENCIA") +			", "  +
			Motor.CrearParam(dcIns, "NOMBREDILIGENCIA") +			", "  +
			Motor.CrearParam(dcIns, "CORREOINFORMA") +			", "  +
			Motor.CrearParam(dcIns, "TIPOSEDE") +			", "  +
			Motor.CrearParam(dcIns, "IDENTIFICACIONRESPONSABLE") +			", "  +
			Motor.CrearParam(dcIns, "NOMBRERESPONSABLE") +			", "  +
			Motor.CrearParam(dcIns, "PERSONASLABORAN") +			", "  +
			Motor.CrearParam(dcIns, "VISITANTESDIA") +			", "  +
			Motor.CrearParam(dcIns, "CONTRATISTAS") +			", "  +
			Motor.CrearParam(dcIns, "JUDICANTES") +			", "  +
			Motor.CrearParam(dcIns, "EXISTEBOTIQUIN") +			", "  +
			Motor.CrearParam(dcIns, "BOTIQUINTIPOA") +			", "  +
			Motor.CrearParam(dcIns, "BOTIQUINTIPOB") +			", "  +
			Motor.CrearParam(dcIns, "BOTIQUINTIPOC") +			", "  +
			Motor.CrearParam(dcIns, "BOTIQUINDOTADO") +			", "  +
			Motor.CrearParam(dcIns, "BOTIQUINELEMENTOFALTA") +			", "  +
			Motor.CrearParam(dcIns, "BOTIQUINVENCIDO") +			", "  +
			Motor.CrearParam(dcIns, "BOTIQUINELEMENTOVENCIDO") +			", "  +
			Motor.CrearParam(dcIns, "EXISTEEXTINTOR") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORTIPOA") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORTIPOB") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORTIPOC") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORTIPOD") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORTIPOABC") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORTIPOBC") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORTIPOOTRO") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORSENALIZADO") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORCOLGADO") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORCOLGADOSI") +			", "  +
			Motor.CrearParam(dcIns, "EXTINTORCOLGADONO") +			", "  +
			Motor.CrearParam(dcIns, "EXISTEMEDIOAVISAR") +			", "  +
			Motor.CrearParam(dcIns, "CUALMEDIO") +			", "  +
			Motor.CrearParam(dcIns, "UBICACIONMEDIO") +			", "  +
			Motor.CrearParam(dcIns, "TELEFONOSENTIDADES") +			", "  +
			Motor.CrearParam(dcIns, "TELEFONOSSERVIDORES") +			", "  +
			Motor.CrearParam(dcIns, "TELEFONOSSERVIDORESOBS") +			", "  +
			Motor.CrearParam(dcIns, "PERSONALBRIGADISTA") +			", "  +
			Motor.CrearParam(dcIns, "EXISTENOTROSRECURSOS") +			", "  +
			Motor.CrearParam(dcIns, "CAMILLA") +			", "  +
			Motor.CrearParam(dcIns, "PALETA") +			", "  +
			Motor.CrearParam(dcIns, "INMOVILIZADORES") +			", "  +
			Motor.CrearParam(dcIns, "GABINETES") +			", "  +
			Motor.CrearParam(dcIns, "OTROSRECURSOS") +			", "  +
			Motor.CrearParam(dcIns, "OTROSRECURSOSCUALES") +			", "  +
			Motor.CrearParam(dcIns, "RUTASSENALIZADAS") +			", "  +
			Motor.CrearParam(dcIns, "PUNTOENCUENTRO") +			", "  +
			Motor.CrearParam(dcIns, "PUNTOENCUENTROCONOCEN") +			", "  +
			Motor.CrearParam(dcIns, "PUNTOENCUENTROMUNICIPIO") +			", "  +
			Motor.CrearParam(dcIns, "MAPAEVACUACION") +			", "  +
			Motor.CrearParam(dcIns, "SALIDASENALIZADA") +			", "  +
			Motor.CrearParam(dcIns, "SALIDAEVACUACION") +			", "  +
			Motor.CrearParam(dcIns, "CANTIDADSALIDAS") +			", "  +
			Motor.CrearParam(dcIns, "SALIDANORTE") +			", "  +
			Motor.CrearParam(dcIns, "CUALNORTE") +			", "  +
			Motor.CrearParam(dcIns, "SALIDASUR") +			", "  +
			Motor.CrearParam(dcIns, "CUALSUR") +			", "  +
			Motor.CrearParam(dcIns, "SALIDAORIENTE") +			", "  +
			Motor.CrearParam(dcIns, "CUALORIENTE") +			", "  +
			Motor.CrearParam(dcIns, "SALIDAOCCIDENTE") +			", "  +
			Motor.CrearParam(dcIns, "CUALOCCIDENTE") +			", "  +
			Motor.CrearParam(dcIns, "MATERIALESCONSTRUCCION") +			", "  +
			Motor.CrearParam(dcIns, "REFORZADA") +			", "  +
			Motor.CrearParam(dcIns, "TIPOREFUERZO") +			", "  +
			Motor.CrearParam(dcIns, "FECHACONSTRUCCION") +			", "  +
			Motor.CrearParam(dcIns, "FALLAENERGIA") +			", "  +
			Motor.CrearParam(dcIns, "RESPALDOENERGIA") +			", "  +
			Motor.CrearParam(dcIns, "CUALOTRORESPALDO") +			", "  +
			Motor.CrearParam(dcIns, "AGUASEDE") +			", "  +
			Motor.CrearParam(dcIns, "CAPACIDADAGUA") +			", "  +
			Motor.CrearParam(dcIns, "REDTELEFONICA") +			", "  +
			Motor.CrearParam(dcIns, "REDINTERNET") +			", "  +
			Motor.CrearParam(dcIns, "VIGILANCIAPRIVADA") +			", "  +
			Motor.CrearParam(dcIns, "CONTROLACCESO") +			", "  +
			Motor.CrearParam(dcIns, "VIGILANCIAPOLICIA") +			", "  +
			Motor.CrearParam(dcIns, "PLANESPECIFICO") +			", "  +
			Motor.CrearParam(dcIns, "CUALPLANESPECIFICO") +			", " +
			Motor.CrearParam(dcIns, "COMITE") +			", " +
			Motor.CrearParam(dcIns, "CUALCOMITE") +			", " +
            Motor.CrearParam(dcIns, "TELEFONOSENTIDADESOBS") + ")";
            // Every column except CODREGISTRO is in the SET list, and CODREGISTRO appears only in
            // the WHERE clause, so Actualizar can never change a record's code. A code that
            // matches no row leaves the table unchanged. The parameter names here must match the
            // ones Actualizar passes to ValorParam.
            dcUpd.CommandText = "Update LISTACHEQUEOEMERGENCIA_TSS set " +
			"CODSECCIONAL" + "=" + Motor.CrearParam(dcUpd,"CODSECCIONAL") + ", "	 +
			"CODCIUDAD" + "=" + Motor.CrearParam(dcUpd,"CODCIUDAD") + ", "	 +
			"CODEDIFICIO" + "=" + Motor.CrearParam(dcUpd,"CODEDIFICIO") + ", "	 +
			"FECHAELABORACION" + "=" + Motor.CrearParam(dcUpd,"FECHAELABORACION") + ", "	 +
			"IDENTIFICACIONDILIGENCIA" + "=" + Motor.CrearParam(dcUpd,"IDENTIFICACIONDILIGENCIA") + ", "	 +
			"NOMBREDILIGENCIA" + "=" + Motor.CrearParam(dcUpd,"NOMBREDILIGENCIA") + ", "	 +
			"CORREOINFORMA" + "=" + Motor.CrearParam(dcUpd,"CORREOINFORMA") + ", "	 +
			"TIPOSEDE" + "=" + Motor.CrearParam(dcUpd,"TIPOSEDE") + ", "	 +
			"IDENTIFICACIONRESPONSABLE" + "=" + Motor.CrearParam(dcUpd,"IDENTIFICACIONRESPONSABLE") + ", "	 +
			"NOMBRERESPONSABLE" + "=" + Motor.CrearParam(dcUpd,"NOMBRERESPONSABLE") + ", "	 +
			"PERSONASLABORAN" + "=" + Motor.CrearParam(dcUpd,"PERSONASLABORAN") + ", "	 +
			"VISITANTESDIA" + "=" + Motor.CrearParam(dcUpd,"VISITANTESDIA") + ", "	 +
			"CONTRATISTAS" + "=" + Motor.CrearParam(dcUpd,"CONTRATISTAS") + ", "	 +
			"JUDICANTES" + "=" + Motor.CrearParam(dcUpd,"JUDICANTES") + ", "	 +
			"EXISTEBOTIQUIN" + "=" + Motor.CrearParam(dcUpd,"EXISTEBOTIQUIN") + ", "	 +
			"BOTIQUINTIPOA" + "=" + Motor.CrearParam(dcUpd,"BOTIQUINTIPOA") + ", "	 +
			"BOTIQUINTIPOB" + "=" + Motor.CrearParam(dcUpd,"BOTIQUINTIPOB") + ", "	 +
			"BOTIQUINTIPOC" + "=" + Motor.CrearParam(dcUpd,"BOTIQUINTIPOC") + ", "	 +
			"BOTIQUINDOTADO" + "=" + Motor.CrearParam(dcUpd,"BOTIQUINDOTADO") + ", "	 +
			"BOTIQUINELEMENTOFALTA" + "=" + Motor.CrearParam(dcUpd,"BOTIQUINELEMENTOFALTA") + ", "	 +
			"BOTIQUINVENCIDO" + "=" + Motor.CrearParam(dcUpd,"BOTIQUINVENCIDO") + ", "	 +
			"BOTIQUINELEMENTOVENCIDO" + "=" + Motor.CrearParam(dcUpd,"BOTIQUINELEMENTOVENCIDO") + ", "	 +
			"EXISTEEXTINTOR" + "=" + Motor.CrearParam(dcUpd,"EXISTEEXTINTOR") + ", "	 +
			"EXTINTORTIPOA" + "=" + Motor.CrearParam(dcUpd,"EXTINTORTIPOA") + ", "	 +
			"EXTINTORTIPOB" + "=" + Motor.CrearParam(dcUpd,"EXTINTORTIPOB") + ", "	 +
			"EXTINTORTIPOC" + "=" + Motor.CrearParam(dcUpd,"EXTINTORTIPOC") + ", "	 +
			"EXTINTORTIPOD" + "=" + Motor.CrearParam(dcUpd,"EXTINTORTIPOD") + ", "	 +
			"EXTINTORTIPOABC" + "=" + Motor.CrearParam(dcUpd,"EXTINTORTIPOABC") + ", "	 +
			"EXTINTORTIPOBC" + "=" + Motor.CrearParam(dcUpd,"EXTINTORTIPOBC") + ", "	 +
			"EXTINTORTIPOOTRO" + "=" + Motor.CrearParam(dcUpd,"EXTINTORTIPOOTRO") + ", "	 +
			"EXTINTORSENALIZADO" + "=" + Motor.CrearParam(dcUpd,"EXTINTORSENALIZADO") + ", "	 +
			"EXTINTORCOLGADO" + "=" + Motor.CrearParam(dcUpd,"EXTINTORCOLGADO") + ", "	 +
			"EXTINTORCOLGADOSI" + "=" + Motor.CrearParam(dcUpd,"EXTINTORCOLGADOSI") + ", "	 +
			"EXTINTORCOLGADONO" + "=" + Motor.CrearParam(dcUpd,"EXTINTORCOLGADONO") + ", "	 +
			"EXISTEMEDIOAVISAR" + "=" + Motor.CrearParam(dcUpd,"EXISTEMEDIOAVISAR") + ", "	 +
			"CUALMEDIO" + "=" + Motor.CrearParam(dcUpd,"CUALMEDIO") + ", "	 +
			"UBICACIONMEDIO" + "=" + Motor.CrearParam(dcUpd,"UBICACIONMEDIO") + ", "	 +
			"TELEFONOSENTIDADES" + "=" + Motor.CrearParam(dcUpd,"TELEFONOSENTIDADES") + ", "	 +
			"TELEFONOSSERVIDORES" + "=" + Motor.CrearParam(dcUpd,"TELEFONOSSERVIDORES") + ", "	 +
			"TELEFONOSSERVIDORESOBS" + "=" + Motor.CrearParam(dcUpd,"TELEFONOSSERVIDORESOBS") + ", "	 +
			"PERSONALBRIGADISTA" + "=" + Motor.CrearParam(dcUpd,"PERSONALBRIGADISTA") + ", "	 +
			"EXISTENOTROSRECURSOS" + "=" + Motor.CrearParam(dcUpd,"EXISTENOTROSRECURSOS") + ", "	 +
			"CAMILLA" + "=" + Motor.CrearParam(dcUpd,"CAMILLA") + ", "	 +
			"PALETA" + "=" + Motor.CrearParam(dcUpd,"PALETA") + ", "	 +
			"INMOVILIZADORES" + "=" + Motor.CrearParam(dcUpd,"INMOVILIZADORES") + ", "	 +
			"GABINETES" + "=" + Motor.CrearParam(dcUpd,"GABINETES") + ", "	 +
			"OTROSRECURSOS" + "=" + Motor.CrearParam(dcUpd,"OTROSRECURSOS") + ", "	 +
			"OTROSRECURSOSCUALES" + "=" + Motor.CrearParam(dcUpd,"OTROSRECURSOSCUALES") + ", "	 +
			"RUTASSENALIZADAS" + "=" + Motor.CrearParam(dcUpd,"RUTASSENALIZADAS") + ", "	 +
			"PUNTOENCUENTRO" + "=" + Motor.CrearParam(dcUpd,"PUNTOENCUENTRO") + ", "	 +
			"PUNTOENCUENTROCONOCEN" + "=" + Motor.CrearParam(dcUpd,"PUNTOENCUENTROCONOCEN") + ", "	 +
			"PUNTOENCUENTROMUNICIPIO" + "=" + Motor.CrearParam(dcUpd,"PUNTOENCUENTROMUNICIPIO") + ", "	 +
			"MAPAEVACUACION" + "=" + Motor.CrearParam(dcUpd,"MAPAEVACUACION") + ", "	 +
			"SALIDASENALIZADA" + "=" + Motor.CrearParam(dcUpd,"SALIDASENALIZADA") + ", "	 +
			"SALIDAEVACUACION" + "=" + Motor.CrearParam(dcUpd,"SALIDAEVACUACION") + ", "	 +
			"CANTIDADSALIDAS" + "=" + Motor.CrearParam(dcUpd,"CANTIDADSALIDAS") + ", "	 +
			"SALIDANORTE" + "=" + Motor.CrearParam(dcUpd,"SALIDANORTE") + ", "	 +
			"CUALNORTE" + "=" + Motor.CrearParam(dcUpd,"CUALNORTE") + ", "	 +
			"SALIDASUR" + "=" + Motor.CrearParam(dcUpd,"SALIDASUR") + ", "	 +
			"CUALSUR" + "=" + Motor.CrearParam(dcUpd,"CUALSUR") + ", "	 +
			"SALIDAORIENTE" + "=" + Motor.CrearParam(dcUpd,"SALIDAORIENTE") + ", "	 +
			"CUALORIENTE" + "=" + Motor.CrearParam(dcUpd,"CUALORIENTE") + ", "	 +
			"SALIDAOCCIDENTE" + "=" + Motor.CrearParam(dcUpd,"SALIDAOCCIDENTE") + ", "	 +
			"CUALOCCIDENTE" + "=" + Motor.CrearParam(dcUpd,"CUALOCCIDENTE") + ", "	 +
			"MATERIALESCONSTRUCCION" + "=" + Motor.CrearParam(dcUpd,"MATERIALESCONSTRUCCION") + ", "	 +
			"REFORZADA" + "=" + Motor.CrearParam(dcUpd,"REFORZADA") + ", "	 +
			"TIPOREFUERZO" + "=" + Motor.CrearParam(dcUpd,"TIPOREFUERZO") + ", "	 +
			"FECHACONSTRUCCION" + "=" + Motor.CrearParam(dcUpd,"FECHACONSTRUCCION") + ", "	 +
			"FALLAENERGIA" + "=" + Motor.CrearParam(dcUpd,"FALLAENERGIA") + ", "	 +
			"RESPALDOENERGIA" + "=" + Motor.CrearParam(dcUpd,"RESPALDOENERGIA") + ", "	 +
			"CUALOTRORESPALDO" + "=" + Motor.CrearParam(dcUpd,"CUALOTRORESPALDO") + ", "	 +
			"AGUASEDE" + "=" + Motor.CrearParam(dcUpd,"AGUASEDE") + ", "	 +
			"CAPACIDADAGUA" + "=" + Motor.CrearParam(dcUpd,"CAPACIDADAGUA") + ", "	 +
			"REDTELEFONICA" + "=" + Motor.CrearParam(dcUpd,"REDTELEFONICA") + ", "	 +
			"REDINTERNET" + "=" + Motor.CrearParam(dcUpd,"REDINTERNET") + ", "	 +
			"VIGILANCIAPRIVADA" + "=" + Motor.CrearParam(dcUpd,"VIGILANCIAPRIVADA") + ", "	 +
			"CONTROLACCESO" + "=" + Motor.CrearParam(dcUpd,"CONTROLACCESO") + ", "	 +
			"VIGILANCIAPOLICIA" + "=" + Motor.CrearParam(dcUpd,"VIGILANCIAPOLICIA") + ", "	 +
			"PLANESPECIFICO" + "=" + Motor.CrearParam(dcUpd,"PLANESPECIFICO") + ", "	 +
			"CUALPLANESPECIFICO" + "=" + Motor.CrearParam(dcUpd, "CUALPLANESPECIFICO") + ", "	 +
			"COMITE" + "=" + Motor.CrearParam(dcUpd, "COMITE") + ", "	 +
			"CUALCOMITE" + "=" + Motor.CrearParam(dcUpd, "CUALCOMITE") + ", " +
			"TELEFONOSENTIDADESOBS" + "=" + Motor.CrearParam(dcUpd, "TELEFONOSENTIDADESOBS") +
			" where " + "CODREGISTRO" + "=" + Motor.CrearParam(dcUpd,"CODREGISTRO");
			// Deletes by the single key CODREGISTRO, whose value Borrar binds before running the
			// statement.
			dcDel.CommandText = "Delete from LISTACHEQUEOEMERGENCIA_TSS "+" where " + "CODREGISTRO" + "=" + Motor.CrearParam(dcDel,"CODREGISTRO");
            // Selects one record by CODREGISTRO. The command runs only when Seleccionar loads
            // daDatos. Callers then read the columns by name from DataSource.
            dcSel.CommandText = "Select " + "CODREGISTRO" + ", " +

			"CODSECCIONAL" + ", "	 +
			"CODCIUDAD" + ", "	 +
			"CODEDIFICIO" + ", "	 +
			"FECHAELABORACION" + ", "	 +
			"IDENTIFICACIONDILIGENCIA" + ", "	 +
			"NOMBREDILIGENCIA" + ", "	 +
			"CORREOINFORMA" + ", "	 +
			"TIPOSEDE" + ", "	 +
			"IDENTIFICACIONRESPONSABLE" + ", "	 +
			"NOMBRERESPONSABLE" + ", "	 +
			"PERSONASLABORAN" + ", "	 +
			"VISITANTESDIA" + ", "	 +
			"CONTRATISTAS" + ", "	 +
			"JUDICANTES" + ", "	 +
			"EXISTEBOTIQUIN" + ", "	 +
			"BOTIQUINTIPOA" + ", "	 +
			"BOTIQUINTIPOB" + ", "	 +
			"BOTIQUINTIPOC" + ", "	 +
			"BOTIQUINDOTADO" + ", "	 +
			"BOTIQUINELEMENTOFALTA" + ", "	 +
			"BOTIQUINVENCIDO" + ", "	 +
			"BOTIQUINELEMENTOVENCIDO" + ", "	 +
			"EXISTEEXTINTOR" + ", "	 +
			"EXTINTORTIPOA" + ", "	 +
			"EXTINTORTIPOB" + ", "	 +
			"EXTINTORTIPOC" + ", "	 +
			"EXTINTORTIPOD" + ", "	 +
			"EXTINTORTIPOABC" + ", "	 +
			"EXTINTORTIPOBC" + ", "	 +
			"EXTINTORTIPOOTRO" + ", "	 +
			"EXTINTORSENALIZADO" + ", "	 +
			"EXTINTORCOLGADO" + ", "	 +
			"EXTINTORCOLGADOSI" + ", "	 +
			"EXTINTORCOLGADONO" + ", "	 +
			"EXISTEMEDIOAVISAR" + ", "	 +
			"CUALMEDIO" + ", "	 +
			"UBICACIONMEDIO" + ", "	 +
			"TELEFONOSENTIDADES" + ", "	 +
            "TELEFONOSENTIDADESOBS" + ", " +
			"TELEFONOSSERVIDORES" + ", "	 +
			"TELEFONOSSERVIDORESOBS" + ", "	 +
			"PERSONALBRIGADISTA" + ", "	 +
			"EXISTENOTROSRECURSOS" + ", "	 +
			"CAMILLA" + ", "	 +
			"PALETA" + ", "	 +
			"INMOVILIZADORES" + ", "	 +
			"GABINETES" + ", "	 +
			"OTROSRECURSOS" + ", "	 +
			"OTROSRECURSOSCUALES" + ", "	 +
			"RUTASSENALIZADAS" + ", "	 +
			"PUNTOENCUENTRO" + ", "	 +
			"PUNTOENCUENTROCONOCEN" + ", "	 +
			"PUNTOENCUENTROMUNICIPIO" + ", "	 +
			"MAPAEVACUACION" + ", "	 +
			"SALIDASENALIZADA" + ", "	 +
			"SALIDAEVACUACION" + ", "	 +
			"CANTIDADSALIDAS" + ", "	 +
			"SALIDANORTE" + ", "	 +
			"CUALNORTE" + ", "	 +
			"SALIDASUR" + ", "	 +
			"CUALSUR" + ", "	 +
			"SALIDAORIENTE" + ", "	 +
			"CUALORIENTE" + ", "	 +
			"SALIDAOCCIDENTE" + ", "	 +
			"CUALOCCIDENTE" + ", "	 +
			"MATERIALESCONSTRUCCION" + ", "	 +
			"REFORZADA" + ", "	 +
			"TIPOREFUERZO" + ", "	 +
			"FECHACONSTRUCCION" + ", "	 +
			"FALLAENERGIA" + ", "	 +
			"RESPALDOENERGIA" + ", "	 +
			"CUALOTRORESPALDO" + ", "	 +
			"AGUASEDE" + ", "	 +
			"CAPACIDADAGUA" + ", "	 +
			"REDTELEFONICA" + ", "	 +
			"REDINTERNET" + ", "	 +
			"VIGILANCIAPRIVADA" + ", "	 +
			"CONTROLACCESO" + ", "	 +
			"VIGILANCIAPOLICIA" + ", "	 +
			"PLANESPECIFICO" + ", "	 +
			"CUALPLANESPECIFICO" + ", COMITE, CUALCOMITE" +
			" from LISTACHEQUEOEMERGENCIA_TSS "+" where " + "CODREGISTRO" + "=" + Motor.CrearParam(dcSel,"CODREGISTRO");
		}

		// Summary:
		//     Libera recursos no administrados y opcionalmente libera los recursos administrados.
		//
		// Parameters:
		//   disposing:
		//     true para liberar los recursos administrados y no administrados; false para liberar solo los recursos no administrados.
		protected override void Dispose(bool disposing)
		{
			// With disposing true, the connection, the dataset and the commands are disposed. With
			// false, only the references are dropped below.
			if (disposing) {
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
			// The fields are set to null whether or not disposal ran above, so this instance keeps
			// no references to the connection, the dataset or these commands afterward.
			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas = null;
			dcSelCC = null;
			// The base class is disposed last, after this class has released its own objects.
			base.Dispose(disposing);
		}

		#region Metodos
        //
		// Summary:
		//     Inserta una fila en la base de datos
        public void Insertar(object CODREGISTRO	, object CODSECCIONAL	, object CODCIUDAD	, object CODEDIFICIO	, object FECHAELABORACION	, object IDENTIFICACIONDILIGENCIA	, object NOMBREDILIGENCIA	, object CORREOINFORMA	, object TIPOSEDE	, object IDENTIFICACIONRESPONSABLE	, object NOMBRERESPONSABLE	, object PERSONASLABORAN	, object VISITANTESDIA	, object CONTRATISTAS	, object JUDICANTES	, object EXISTEBOTIQUIN	, object BOTIQUINTIPOA	, object BOTIQUINTIPOB	, object BOTIQUINTIPOC	, object BOTIQUINDOTADO	, object BOTIQUINELEMENTOFALTA	, object BOTIQUINVENCIDO	, object BOTIQUINELEMENTOVENCIDO	, object EXISTEEXTINTOR	, object EXTINTORTIPOA	, object EXTINTORTIPOB	, object EXTINTORTIPOC	, object EXTINTORTIPOD	, object EXTINTORTIPOABC	, object EXTINTORTIPOBC	, object EXTINTORTIPOOTRO	, object EXTINTORSENALIZADO	, object EXTINTORCOLGADO	, object EXTINTORCOLGADOSI	, object EXTINTORCOLGADONO	, object EXISTEMEDIOAVISAR	, object CUALMEDIO	, object UBICACIONMEDIO	, object TELEFONOSENTIDADES	, object TELEFONOSSERVIDORES	, object TELEFONOSSERVIDORESOBS	, object PERSONALBRIGADISTA	, object EXISTENOTROSRECURSOS	, object CAMILLA	, object PALETA	, object INMOVILIZADORES	, object GABINETES	, object OTROSRECURSOS	, object OTROSRECURSOSCUALES	, object RUTASSENALIZADAS	, object PUNTOENCUENTRO	, object PUNTOENCUENTROCONOCEN	, object PUNTOENCUENTROMUNICIPIO	, object MAPAEVACUACION	, object SALIDASENALIZADA	, object SALIDAEVACUACION	, object CANTIDADSALIDAS	, object SALIDANORTE	, object CUALNORTE	, object SALIDASUR	, object CUALSUR	, object SALIDAORIENTE	, object CUALORIENTE	, object SALIDAOCCIDENTE	, object CUALOCCIDENTE	, object MATERIALESCONSTRUCCION	, object REFORZADA	, object TIPOREFUERZO	, object FECHACONSTRUCCION	, object FALLAENERGIA	, object RESPALDOENERGIA	, object CUALOTRORESPALDO	, object AGUASEDE	, object CAPACIDADAGUA	, object REDTELEFONICA	, object REDINTERNET	, object VIGILANCIAPRIVADA	, object CONTROLACCESO	, object VIGILANCIAPOLICIA	, object PLANESPECIFICO	, object CUALPLANESPECIFICO, object COMITE, object CUALCOMITE, object TELEFONOSENTIDADESOBS)
		{
            // The audit text is built first, from each argument's ToString, so a null argument
            // throws NullReferenceException before the permission check or any database work. A
            // value such as DBNull.Value passes this step because its ToString is empty. Example:
            // CODREGISTRO 7 and CODSECCIONAL 3 start the text as " CODREGISTRO=7 CODSECCIONAL=3",
            // with one space-separated NAME=value pair per field that follows.
            string sValores = " CODREGISTRO=" + CODREGISTRO.ToString()	+ " CODSECCIONAL=" + CODSECCIONAL.ToString()	+ " CODCIUDAD=" + CODCIUDAD.ToString()	+ " CODEDIFICIO=" + CODEDIFICIO.ToString()	+ " FECHAELABORACION=" + FECHAELABORACION.ToString()	+ " IDENTIFICACIONDILIGENCIA=" + IDENTIFICACIONDILIGENCIA.ToString()	+ " NOMBREDILIGENCIA=" + NOMBREDILIGENCIA.ToString()	+ " CORREOINFORMA=" + CORREOINFORMA.ToString()	+ " TIPOSEDE=" + TIPOSEDE.ToString()	+ " IDENTIFICACIONRESPONSABLE=" + IDENTIFICACIONRESPONSABLE.ToString()	+ " NOMBRERESPONSABLE=" + NOMBRERESPONSABLE.ToString()	+ " PERSONASLABORAN=" + PERSONASLABORAN.ToString()	+ " VISITANTESDIA=" + VISITANTESDIA.ToString()	+ " CONTRATISTAS=" + CONTRATISTAS.ToString()	+ " JUDICANTES=" + JUDICANTES.ToString()	+ " EXISTEBOTIQUIN=" + EXISTEBOTIQUIN.ToString()	+ " BOTIQUINTIPOA=" + BOTIQUINTIPOA.ToString()	+ " BOTIQUINTIPOB=" + BOTIQUINTIPOB.ToString()	+ " BOTIQUINTIPOC=" + BOTIQUINTIPOC.ToString()	+ " BOTIQUINDOTADO=" + BOTIQUINDOTADO.ToString()	+ " BOTIQUINELEMENTOFALTA=" + BOTIQUINELEMENTOFALTA.ToString()	+ " BOTIQUINVENCIDO=" + BOTIQUINVENCIDO.ToString()	+ " BOTIQUINELEMENTOVENCIDO=" + BOTIQUINELEMENTOVENCIDO.ToString()	+ " EXISTEEXTINTOR=" + EXISTEEXTINTOR.ToString()	+ " EXTINTORTIPOA=" + EXTINTORTIPOA.ToString()	+ " EXTINTORTIPOB=" + EXTINTORTIPOB.ToString()	+ " EXTINTORTIPOC=" + EXTINTORTIPOC.ToString()	+ " EXTINTORTIPOD=" + EXTINTORTIPOD.ToString()	+ " EXTINTORTIPOABC=" + EXTINTORTIPOABC.ToString()	+ " EXTINTORTIPOBC=" + EXTINTORTIPOBC.ToString()	+ " EXTINTORTIPOOTRO=" + EXTINTORTIPOOTRO.ToString()	+ " EXTINTORSENALIZADO=" + EXTINTORSENALIZADO.ToString()	+ " EXTINTORCOLGADO=" + EXTINTORCOLGADO.ToString()	+ " EXTINTORCOLGADOSI=" + EXTINTORCOLGADOSI.ToString()	+ " EXTINTORCOLGADONO=" + EXTINTORCOLGADONO.ToString()	+ " EXISTEMEDIOAVISAR=" + EXISTEMEDIOAVISAR.ToString()	+ " CUALMEDIO=" + CUALMEDIO.ToString()	+ " UBICACIONMEDIO=" + UBICACIONMEDIO.ToString()	+ " TELEFONOSENTIDADES=" + TELEFONOSENTIDADES.ToString()	+ " TELEFONOSSERVIDORES=" + TELEFONOSSERVIDORES.ToString()	+ " TELEFONOSSERVIDORESOBS=" + TELEFONOSSERVIDORESOBS.ToString()	+ " PERSONALBRIGADISTA=" + PERSONALBRIGADISTA.ToString()	+ " EXISTENOTROSRECURSOS=" + EXISTENOTROSRECURSOS.ToString()	+ " CAMILLA=" + CAMILLA.ToString()	+ " PALETA=" + PALETA.ToString()	+ " INMOVILIZADORES=" + INMOVILIZADORES.ToString()	+ " GABINETES=" + GABINETES.ToString()	+ " OTROSRECURSOS=" + OTROSRECURSOS.ToString()	+ " OTROSRECURSOSCUALES=" + OTROSRECURSOSCUALES.ToString()	+ " RUTASSENALIZADAS=" + RUTASSENALIZADAS.ToString()	+ " PUNTOENCUENTRO=" + PUNTOENCUENTRO.ToString()	+ " PUNTOENCUENTROCONOCEN=" + PUNTOENCUENTROCONOCEN.ToString()	+ " PUNTOENCUENTROMUNICIPIO=" + PUNTOENCUENTROMUNICIPIO.ToString()	+ " MAPAEVACUACION=" + MAPAEVACUACION.ToString()	+ " SALIDASENALIZADA=" + SALIDASENALIZADA.ToString()	+ " SALIDAEVACUACION=" + SALIDAEVACUACION.ToString()	+ " CANTIDADSALIDAS=" + CANTIDADSALIDAS.ToString()	+ " SALIDANORTE=" + SALIDANORTE.ToString()	+ " CUALNORTE=" + CUALNORTE.ToString()	+ " SALIDASUR=" + SALIDASUR.ToString()	+ " CUALSUR=" + CUALSUR.ToString()	+ " SALIDAORIENTE=" + SALIDAORIENTE.ToString()	+ " CUALORIENTE=" + CUALORIENTE.ToString()	+ " SALIDAOCCIDENTE=" + SALIDAOCCIDENTE.ToString()	+ " CUALOCCIDENTE=" + CUALOCCIDENTE.ToString()	+ " MATERIALESCONSTRUCCION=" + MATERIALESCONSTRUCCION.ToString()	+ " REFORZADA=" + REFORZADA.ToString()	+ " TIPOREFUERZO=" + TIPOREFUERZO.ToString()	+ " FECHACONSTRUCCION=" + FECHACONSTRUCCION.ToString()	+ " FALLAENERGIA=" + FALLAENERGIA.ToString()	+ " RESPALDOENERGIA=" + RESPALDOENERGIA.ToString()	+ " CUALOTRORESPALDO=" + CUALOTRORESPALDO.ToString()	+ " AGUASEDE=" + AGUASEDE.ToString()	+ " CAPACIDADAGUA=" + CAPACIDADAGUA.ToString()	+ " REDTELEFONICA=" + REDTELEFONICA.ToString()	+ " REDINTERNET=" + REDINTERNET.ToString()	+ " VIGILANCIAPRIVADA=" + VIGILANCIAPRIVADA.ToString()	+ " CONTROLACCESO=" + CONTROLACCESO.ToString()	+ " VIGILANCIAPOLICIA=" + VIGILANCIAPOLICIA.ToString()	+ " PLANESPECIFICO=" + PLANESPECIFICO.ToString()	+ " CUALPLANESPECIFICO=" + CUALPLANESPECIFICO.ToString() + " TELEFONOSENTIDADESOBS=" + TELEFONOSENTIDADESOBS.ToString();
			// The insert permission (action "I") is checked before any value is written to dcIns
			// and before the statement executes.
			Motor.Seguridad.Permiso("LISTACHEQUEOEMERGENCIA_TSS","I");

			// Each value is bound by parameter name onto a placeholder that the constructor
			// created with CrearParam. Every placeholder in the insert statement needs a value
			// here before the command runs.
			Motor.ValorParam(dcIns,"CODREGISTRO"	,(object)CODREGISTRO);
			Motor.ValorParam(dcIns,"CODSECCIONAL"	,(object)CODSECCIONAL);
			Motor.ValorParam(dcIns,"CODCIUDAD"	,(object)CODCIUDAD);
			Motor.ValorParam(dcIns,"CODEDIFICIO"	,(object)CODEDIFICIO);
			Motor.ValorParam(dcIns,"FECHAELABORACION"	,(object)FECHAELABORACION);
			Motor.ValorParam(dcIns,"IDENTIFICACIONDILIGENCIA"	,(object)IDENTIFICACIONDILIGENCIA);
			Motor.ValorParam(dcIns,"NOMBREDILIGENCIA"	,(object)NOMBREDILIGENCIA);
			Motor.ValorParam(dcIns,"CORREOINFORMA"	,(object)CORREOINFORMA);
			Motor.ValorParam(dcIns,"TIPOSEDE"	,(object)TIPOSEDE);
			Motor.ValorParam(dcIns,"IDENTIFICACIONRESPONSABLE"	,(object)IDENTIFICACIONRESPONSABLE);
			Motor.ValorParam(dcIns,"NOMBRERESPONSABLE"	,(object)NOMBRERESPONSABLE);
			Motor.ValorParam(dcIns,"PERSONASLABORAN"	,(object)PERSONASLABORAN);
			Motor.ValorParam(dcIns,"VISITANTESDIA"	,(object)VISITANTESDIA);
			Motor.ValorParam(dcIns,"CONTRATISTAS"	,(object)CONTRATISTAS);
			Motor.ValorParam(dcIns,"JUDICANTES"	,(object)JUDICANTES);
			Motor.ValorParam(dcIns,"EXISTEBOTIQUIN"	,(object)EXISTEBOTIQUIN);
			Motor.ValorParam(dcIns,"BOTIQUINTIPOA"	,(object)BOTIQUINTIPOA);
			Motor.ValorParam(dcIns,"BOTIQUINTIPOB"	,(object)BOTIQUINTIPOB);
			Motor.ValorParam(dcIns,"BOTIQUINTIPOC"	,(object)BOTIQUINTIPOC);
			Motor.ValorParam(dcIns,"BOTIQUINDOTADO"	,(object)BOTIQUINDOTADO);
			Motor.ValorParam(dcIns,"BOTIQUINELEMENTOFALTA"	,(object)BOTIQUINELEMENTOFALTA);
			Motor.ValorParam(dcIns,"BOTIQUINVENCIDO"	,(object)BOTIQUINVENCIDO);
			Motor.ValorParam(dcIns,"BOTIQUINELEMENTOVENCIDO"	,(object)BOTIQUINELEMENTOVENCIDO);
			Motor.ValorParam(dcIns,"EXISTEEXTINTOR"	,(object)EXISTEEXTINTOR);
			Motor.ValorParam(dcIns,"EXTINTORTIPOA"	,(object)EXTINTORTIPOA);
			Motor.ValorParam(dcIns,"EXTINTORTIPOB"	,(object)EXTINTORTIPOB);
			Motor.ValorParam(dcIns,"EXTINTORTIPOC"	,(object)EXTINTORTIPOC);
			Motor.ValorParam(dcIns,"EXTINTORTIPOD"	,(object)EXTINTORTIPOD);
			Motor.ValorParam(dcIns,"EXTINTORTIPOABC"	,(object)EXTINTORTIPOABC);
			Motor.ValorParam(dcIns,"EXTINTORTIPOBC"	,(object)EXTINTORTIPOBC);
			Motor.ValorParam(dcIns,"EXTINTORTIPOOTRO"	,(object)EXTINTORTIPOOTRO);
			Motor.ValorParam(dcIns,"EXTINTORSENALIZADO"	,(object)EXTINTORSENALIZADO);
			Motor.ValorParam(dcIns,"EXTINTORCOLGADO"	,(object)EXTINTORCOLGADO);
			Motor.ValorParam(dcIns,"EXTINTORCOLGADOSI"	,(object)EXTINTORCOLGADOSI);
			Motor.ValorParam(dcIns,"EXTINTORCOLGADONO"	,(object)EXTINTORCOLGADONO);
			Motor.ValorParam(dcIns,"EXISTEMEDIOAVISAR"	,(object)EXISTEMEDIOAVISAR);
			Motor.ValorParam(dcIns,"CUALMEDIO"	,(object)CUALMEDIO);
			Motor.ValorParam(dcIns,"UBICACIONMEDIO"	,(object)UBICACIONMEDIO);
			Motor.ValorParam(dcIns,"TELEFONOSENTIDADES"	,(object)TELEFONOSENTIDADES);
			// TELEFONOSENTIDADESOBS is the last placeholder in the insert statement; it is bound
			// here by its name, the same as every other field.
			Motor.ValorParam(dcIns, "TELEFONOSENTIDADESOBS", (object)TELEFONOSENTIDADESOBS);
			Motor.ValorParam(dcIns,"TELEFONOSSERVIDORES"	,(object)TELEFONOSSERVIDORES);
			Motor.ValorParam(dcIns,"TELEFONOSSERVIDORESOBS"	,(object)TELEFONOSSERVIDORESOBS);
			Motor.ValorParam(dcIns,"PERSONALBRIGADISTA"	,(object)PERSONALBRIGADISTA);
			Motor.ValorParam(dcIns,"EXISTENOTROSRECURSOS"	,(object)EXISTENOTROSRECURSOS);
			Motor.ValorParam(dcIns,"CAMILLA"	,(object)CAMILLA);
			Motor.ValorParam(dcIns,"PALETA"	,(object)PALETA);
			Motor.ValorParam(dcIns,"INMOVILIZADORES"	,(object)INMOVILIZADORES);
			Motor.ValorParam(dcIns,"GABINETES"	,(object)GABINETES);
			Motor.ValorParam(dcIns,"OTROSRECURSOS"	,(object)OTROSRECURSOS);
			Motor.ValorParam(dcIns,"OTROSRECURSOSCUALES"	,(object)OTROSRECURSOSCUALES);
			Motor.ValorParam(dcIns,"RUTASSENALIZADAS"	,(object)RUTASSENALIZADAS);
			Motor.ValorParam(dcIns,"PUNTOENCUENTRO"	,(object)PUNTOENCUENTRO);
			Motor.ValorParam(dcIns,"PUNTOENCUENTROCONOCEN"	,(object)PUNTOENCUENTROCONOCEN);
			Motor.ValorParam(dcIns,"PUNTOENCUENTROMUNICIPIO"	,(object)PUNTOENCUENTROMUNICIPIO);
			Motor.ValorParam(dcIns,"MAPAEVACUACION"	,(object)MAPAEVACUACION);
			Motor.ValorParam(dcIns,"SALIDASENALIZADA"	,(object)SALIDASENALIZADA);
			Motor.ValorParam(dcIns,"SALIDAEVACUACION"	,(object)SALIDAEVACUACION);
			Motor.ValorParam(dcIns,"CANTIDADSALIDAS"	,(object)CANTIDADSALIDAS);
			Motor.ValorParam(dcIns,"SALIDANORTE"	,(object)SALIDANORTE);
			Motor.ValorParam(dcIns,"CUALNORTE"	,(object)CUALNORTE);
			Motor.ValorParam(dcIns,"SALIDASUR"	,(object)SALIDASUR);
			Motor.ValorParam(dcIns,"CUALSUR"	,(object)CUALSUR);
			Motor.ValorParam(dcIns,"SALIDAORIENTE"	,(object)SALIDAORIENTE);
			Motor.ValorParam(dcIns,"CUALORIENTE"	,(object)CUALORIENTE);
			Motor.ValorParam(dcIns,"SALIDAOCCIDENTE"	,(object)SALIDAOCCIDENTE);
			Motor.ValorParam(dcIns,"CUALOCCIDENTE"	,(object)CUALOCCIDENTE);
			Motor.ValorParam(dcIns,"MATERIALESCONSTRUCCION"	,(object)MATERIALESCONSTRUCCION);
			Motor.ValorParam(dcIns,"REFORZADA"	,(object)REFORZADA);
			Motor.ValorParam(dcIns,"TIPOREFUERZO"	,(object)TIPOREFUERZO);
			Motor.ValorParam(dcIns,"FECHACONSTRUCCION"	,(object)FECHACONSTRUCCION);
			Motor.ValorParam(dcIns,"FALLAENERGIA"	,(object)FALLAENERGIA);
			Motor.ValorParam(dcIns,"RESPALDOENERGIA"	,(object)RESPALDOENERGIA);
			Motor.ValorParam(dcIns,"CUALOTRORESPALDO"	,(object)CUALOTRORESPALDO);
			Motor.ValorParam(dcIns,"AGUASEDE"	,(object)AGUASEDE);
			Motor.ValorParam(dcIns,"CAPACIDADAGUA"	,(object)CAPACIDADAGUA);
			Motor.ValorParam(dcIns,"REDTELEFONICA"	,(object)REDTELEFONICA);
			Motor.ValorParam(dcIns,"REDINTERNET"	,(object)REDINTERNET);
			Motor.ValorParam(dcIns,"VIGILANCIAPRIVADA"	,(object)VIGILANCIAPRIVADA);
			Motor.ValorParam(dcIns,"CONTROLACCESO"	,(object)CONTROLACCESO);
			Motor.ValorParam(dcIns,"VIGILANCIAPOLICIA"	,(object)VIGILANCIAPOLICIA);
			Motor.ValorParam(dcIns,"PLANESPECIFICO"	,(object)PLANESPECIFICO);
            Motor.ValorParam(dcIns, "CUALPLANESPECIFICO", (object)CUALPLANESPECIFICO);
            Motor.ValorParam(dcIns, "COMITE", (object)COMITE);
            Motor.ValorParam(dcIns, "CUALCOMITE", (object)CUALCOMITE);
			// Runs the insert. If this call throws, the audit line below is never reached, so no
			// "I" entry is written for a failed insert.
			Motor.EjecutarNoQuery(dcIns);
			// The audit entry records module "SO", the table, action "I" and the text built at the
			// start of the method.
			Motor.Auditoria.Pista("SO","LISTACHEQUEOEMERGENCIA_TSS","I",sValores);
		}
        //
		// Summary:
		//     Actualiza una fila en la base de datos
        public void Actualizar(object CODREGISTRO	, object CODSECCIONAL	, object CODCIUDAD	, object CODEDIFICIO	, object FECHAELABORACION	, object IDENTIFICACIONDILIGENCIA	, object NOMBREDILIGENCIA	, object CORREOINFORMA	, object TIPOSEDE	, object IDENTIFICACIONRESPONSABLE	, object NOMBRERESPONSABLE	, object PERSONASLABORAN	, object VISITANTESDIA	, object CONTRATISTAS	, object JUDICANTES	, object EXISTEBOTIQUIN	, object BOTIQUINTIPOA	, object BOTIQUINTIPOB	, object BOTIQUINTIPOC	, object BOTIQUINDOTADO	, object BOTIQUINELEMENTOFALTA	, object BOTIQUINVENCIDO	, object BOTIQUINELEMENTOVENCIDO	, object EXISTEEXTINTOR	, object EXTINTORTIPOA	, object EXTINTORTIPOB	, object EXTINTORTIPOC	, object EXTINTORTIPOD	, object EXTINTORTIPOABC	, object EXTINTORTIPOBC	, object EXTINTORTIPOOTRO	, object EXTINTORSENALIZADO	, object EXTINTORCOLGADO	, object EXTINTORCOLGADOSI	, object EXTINTORCOLGADONO	, object EXISTEMEDIOAVISAR	, object CUALMEDIO	, object UBICACIONMEDIO	, object TELEFONOSENTIDADES	, object TELEFONOSSERVIDORES	, object TELEFONOSSERVIDORESOBS	, object PERSONALBRIGADISTA	, object EXISTENOTROSRECURSOS	, object CAMILLA	, object PALETA	, object INMOVILIZADORES	, object GABINETES	, object OTROSRECURSOS	, object OTROSRECURSOSCUALES	, object RUTASSENALIZADAS	, object PUNTOENCUENTRO	, object PUNTOENCUENTROCONOCEN	, object PUNTOENCUENTROMUNICIPIO	, object MAPAEVACUACION	, object SALIDASENALIZADA	, object SALIDAEVACUACION	, object CANTIDADSALIDAS	, object SALIDANORTE	, object CUALNORTE	, object SALIDASUR	, object CUALSUR	, object SALIDAORIENTE	, object CUALORIENTE	, object SALIDAOCCIDENTE	, object CUALOCCIDENTE	, object MATERIALESCONSTRUCCION	, object REFORZADA	, object TIPOREFUERZO	, object FECHACONSTRUCCION	, object FALLAENERGIA	, object RESPALDOENERGIA	, object CUALOTRORESPALDO	, object AGUASEDE	, object CAPACIDADAGUA	, object REDTELEFONICA	, object REDINTERNET	, object VIGILANCIAPRIVADA	, object CONTROLACCESO	, object VIGILANCIAPOLICIA	, object PLANESPECIFICO	, object CUALPLANESPECIFICO, object COMITE, object CUALCOMITE, object TELEFONOSENTIDADESOBS)
		{
            // As in Insertar, the audit text is built before anything else, so a null argument
            // stops the update before the permission check and the database.
            string sValores = " CODREGISTRO=" + CODREGISTRO.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " FECHAELABORACION=" + FECHAELABORACION.ToString() + " IDENTIFICACIONDILIGENCIA=" + IDENTIFICACIONDILIGENCIA.ToString() + " NOMBREDILIGENCIA=" + NOMBREDILIGENCIA.ToString() + " CORREOINFORMA=" + CORREOINFORMA.ToString() + " TIPOSEDE=" + TIPOSEDE.ToString() + " IDENTIFICACIONRESPONSABLE=" + IDENTIFICACIONRESPONSABLE.ToString() + " NOMBRERESPONSABLE=" + NOMBRERESPONSABLE.ToString() + " PERSONASLABORAN=" + PERSONASLABORAN.ToString() + " VISITANTESDIA=" + VISITANTESDIA.ToString() + " CONTRATISTAS=" + CONTRATISTAS.ToString() + " JUDICANTES=" + JUDICANTES.ToString() + " EXISTEBOTIQUIN=" + EXISTEBOTIQUIN.ToString() + " BOTIQUINTIPOA=" + BOTIQUINTIPOA.ToString() + " BOTIQUINTIPOB=" + BOTIQUINTIPOB.ToString() + " BOTIQUINTIPOC=" + BOTIQUINTIPOC.ToString() + " BOTIQUINDOTADO=" + BOTIQUINDOTADO.ToString() + " BOTIQUINELEMENTOFALTA=" + BOTIQUINELEMENTOFALTA.ToString() + " BOTIQUINVENCIDO=" + BOTIQUINVENCIDO.ToString() + " BOTIQUINELEMENTOVENCIDO=" + BOTIQUINELEMENTOVENCIDO.ToString() + " EXISTEEXTINTOR=" + EXISTEEXTINTOR.ToString() + " EXTINTORTIPOA=" + EXTINTORTIPOA.ToString() + " EXTINTORTIPOB=" + EXTINTORTIPOB.ToString() + " EXTINTORTIPOC=" + EXTINTORTIPOC.ToString() + " EXTINTORTIPOD=" + EXTINTORTIPOD.ToString() + " EXTINTORTIPOABC=" + EXTINTORTIPOABC.ToString() + " EXTINTORTIPOBC=" + EXTINTORTIPOBC.ToString() + " EXTINTORTIPOOTRO=" + EXTINTORTIPOOTRO.ToString() + " EXTINTORSENALIZADO=" + EXTINTORSENALIZADO.ToString() + " EXTINTORCOLGADO=" + EXTINTORCOLGADO.ToString() + " EXTINTORCOLGADOSI=" + EXTINTORCOLGADOSI.ToString() + " EXTINTORCOLGADONO=" + EXTINTORCOLGADONO.ToString() + " EXISTEMEDIOAVISAR=" + EXISTEMEDIOAVISAR.ToString() + " CUALMEDIO=" + CUALMEDIO.ToString() + " UBICACIONMEDIO=" + UBICACIONMEDIO.ToString() + " TELEFONOSENTIDADES=" + TELEFONOSENTIDADES.ToString() + " TELEFONOSSERVIDORES=" + TELEFONOSSERVIDORES.ToString() + " TELEFONOSSERVIDORESOBS=" + TELEFONOSSERVIDORESOBS.ToString() + " PERSONALBRIGADISTA=" + PERSONALBRIGADISTA.ToString() + " EXISTENOTROSRECURSOS=" + EXISTENOTROSRECURSOS.ToString() + " CAMILLA=" + CAMILLA.ToString() + " PALETA=" + PALETA.ToString() + " INMOVILIZADORES=" + INMOVILIZADORES.ToString() + " GABINETES=" + GABINETES.ToString() + " OTROSRECURSOS=" + OTROSRECURSOS.ToString() + " OTROSRECURSOSCUALES=" + OTROSRECURSOSCUALES.ToString() + " RUTASSENALIZADAS=" + RUTASSENALIZADAS.ToString() + " PUNTOENCUENTRO=" + PUNTOENCUENTRO.ToString() + " PUNTOENCUENTROCONOCEN=" + PUNTOENCUENTROCONOCEN.ToString() + " PUNTOENCUENTROMUNICIPIO=" + PUNTOENCUENTROMUNICIPIO.ToString() + " MAPAEVACUACION=" + MAPAEVACUACION.ToString() + " SALIDASENALIZADA=" + SALIDASENALIZADA.ToString() + " SALIDAEVACUACION=" + SALIDAEVACUACION.ToString() + " CANTIDADSALIDAS=" + CANTIDADSALIDAS.ToString() + " SALIDANORTE=" + SALIDANORTE.ToString() + " CUALNORTE=" + CUALNORTE.ToString() + " SALIDASUR=" + SALIDASUR.ToString() + " CUALSUR=" + CUALSUR.ToString() + " SALIDAORIENTE=" + SALIDAORIENTE.ToString() + " CUALORIENTE=" + CUALORIENTE.ToString() + " SALIDAOCCIDENTE=" + SALIDAOCCIDENTE.ToString() + " CUALOCCIDENTE=" + CUALOCCIDENTE.ToString() + " MATERIALESCONSTRUCCION=" + MATERIALESCONSTRUCCION.ToString() + " REFORZADA=" + REFORZADA.ToString() + " TIPOREFUERZO=" + TIPOREFUERZO.ToString() + " FECHACONSTRUCCION=" + FECHACONSTRUCCION.ToString() + " FALLAENERGIA=" + FALLAENERGIA.ToString() + " RESPALDOENERGIA=" + RESPALDOENERGIA.ToString() + " CUALOTRORESPALDO=" + CUALOTRORESPALDO.ToString() + " AGUASEDE=" + AGUASEDE.ToString() + " CAPACIDADAGUA=" + CAPACIDADAGUA.ToString() + " REDTELEFONICA=" + REDTELEFONICA.ToString() + " REDINTERNET=" + REDINTERNET.ToString() + " VIGILANCIAPRIVADA=" + VIGILANCIAPRIVADA.ToString() + " CONTROLACCESO=" + CONTROLACCESO.ToString() + " VIGILANCIAPOLICIA=" + VIGILANCIAPOLICIA.ToString() + " PLANESPECIFICO=" + PLANESPECIFICO.ToString() + " CUALPLANESPECIFICO=" + CUALPLANESPECIFICO.ToString() + " TELEFONOSENTIDADESOBS="+ TELEFONOSENTIDADESOBS.ToString();
            // The update permission (action "U") is checked before any value is bound to dcUpd.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGENCIA_TSS", "U");
            // CODREGISTRO fills the WHERE placeholder that selects the row. All the other values
            // fill the SET list.
            Motor.ValorParam(dcUpd, "CODREGISTRO", (object)CODREGISTRO);
            Motor.ValorParam(dcUpd, "CODSECCIONAL", (object)CODSECCIONAL);
            Motor.ValorParam(dcUpd, "CODCIUDAD", (object)CODCIUDAD);
            Motor.ValorParam(dcUpd, "CODEDIFICIO", (object)CODEDIFICIO);
            Motor.ValorParam(dcUpd, "FECHAELABORACION", (object)FECHAELABORACION);
            Motor.ValorParam(dcUpd, "IDENTIFICACIONDILIGENCIA", (object)IDENTIFICACIONDILIGENCIA);
            Motor.ValorParam(dcUpd, "NOMBREDILIGENCIA", (object)NOMBREDILIGENCIA);
            Motor.ValorParam(dcUpd, "CORREOINFORMA", (object)CORREOINFORMA);
            Motor.ValorParam(dcUpd, "TIPOSEDE", (object)TIPOSEDE);
            Motor.ValorParam(dcUpd, "IDENTIFICACIONRESPONSABLE", (object)IDENTIFICACIONRESPONSABLE);
            Motor.ValorParam(dcUpd, "NOMBRERESPONSABLE", (object)NOMBRERESPONSABLE);
            Motor.ValorParam(dcUpd, "PERSONASLABORAN", (object)PERSONASLABORAN);
            Motor.ValorParam(dcUpd, "VISITANTESDIA", (object)VISITANTESDIA);
            Motor.ValorParam(dcUpd, "CONTRATISTAS", (object)CONTRATISTAS);
            Motor.ValorParam(dcUpd, "JUDICANTES", (object)JUDICANTES);
            Motor.ValorParam(dcUpd, "EXISTEBOTIQUIN", (object)EXISTEBOTIQUIN);
            Motor.ValorParam(dcUpd, "BOTIQUINTIPOA", (object)BOTIQUINTIPOA);
            Motor.ValorParam(dcUpd, "BOTIQUINTIPOB", (object)BOTIQUINTIPOB);
            Motor.ValorParam(dcUpd, "BOTIQUINTIPOC", (object)BOTIQUINTIPOC);
            Motor.ValorParam(dcUpd, "BOTIQUINDOTADO", (object)BOTIQUINDOTADO);
            Motor.ValorParam(dcUpd, "BOTIQUINELEMENTOFALTA", (object)BOTIQUINELEMENTOFALTA);
            Motor.ValorParam(dcUpd, "BOTIQUINVENCIDO", (object)BOTIQUINVENCIDO);
            Motor.ValorParam(dcUpd, "BOTIQUINELEMENTOVENCIDO", (object)BOTIQUINELEMENTOVENCIDO);
            Motor.ValorParam(dcUpd, "EXISTEEXTINTOR", (object)EXISTEEXTINTOR);
            Motor.ValorParam(dcUpd, "EXTINTORTIPOA", (object)EXTINTORTIPOA);
            Motor.ValorParam(dcUpd, "EXTINTORTIPOB", (object)EXTINTORTIPOB);
            Motor.ValorParam(dcUpd, "EXTINTORTIPOC", (object)EXTINTORTIPOC);
            Motor.ValorParam(dcUpd, "EXTINTORTIPOD", (object)EXTINTORTIPOD);
            Motor.ValorParam(dcUpd, "EXTINTORTIPOABC", (object)EXTINTORTIPOABC);
            Motor.ValorParam(dcUpd, "EXTINTORTIPOBC", (object)EXTINTORTIPOBC);
            Motor.ValorParam(dcUpd, "EXTINTORTIPOOTRO", (object)EXTINTORTIPOOTRO);
            Motor.ValorParam(dcUpd, "EXTINTORSENALIZADO", (object)EXTINTORSENALIZADO);
            Motor.ValorParam(dcUpd, "EXTINTORCOLGADO", (object)EXTINTORCOLGADO);
            Motor.ValorParam(dcUpd, "EXTINTORCOLGADOSI", (object)EXTINTORCOLGADOSI);
            Motor.ValorParam(dcUpd, "EXTINTORCOLGADONO", (object)EXTINTORCOLGADONO);
            Motor.ValorParam(dcUpd, "EXISTEMEDIOAVISAR", (object)EXISTEMEDIOAVISAR);
            Motor.ValorParam(dcUpd, "CUALMEDIO", (object)CUALMEDIO);
            Motor.ValorParam(dcUpd, "UBICACIONMEDIO", (object)UBICACIONMEDIO);
            Motor.ValorParam(dcUpd, "TELEFONOSENTIDADES", (object)TELEFONOSENTIDADES);
            Motor.ValorParam(dcUpd, "TELEFONOSENTIDADESOBS", (object)TELEFONOSENTIDADESOBS);
            Motor.ValorParam(dcUpd, "TELEFONOSSERVIDORES", (object)TELEFONOSSERVIDORES);
            Motor.ValorParam(dcUpd, "TELEFONOSSERVIDORESOBS", (object)TELEFONOSSERVIDORESOBS);
            Motor.ValorParam(dcUpd, "PERSONALBRIGADISTA", (object)PERSONALBRIGADISTA);
            Motor.ValorParam(dcUpd, "EXISTENOTROSRECURSOS", (object)EXISTENOTROSRECURSOS);
            Motor.ValorParam(dcUpd, "CAMILLA", (object)CAMILLA);
            Motor.ValorParam(dcUpd, "PALETA", (object)PALETA);
            Motor.ValorParam(dcUpd, "INMOVILIZADORES", (object)INMOVILIZADORES);
            Motor.ValorParam(dcUpd, "GABINETES", (object)GABINETES);
            Motor.ValorParam(dcUpd, "OTROSRECURSOS", (object)OTROSRECURSOS);
            Motor.ValorParam(dcUpd, "OTROSRECURSOSCUALES", (object)OTROSRECURSOSCUALES);
            Motor.ValorParam(dcUpd, "RUTASSENALIZADAS", (object)RUTASSENALIZADAS);
            Motor.ValorParam(dcUpd, "PUNTOENCUENTRO", (object)PUNTOENCUENTRO);
            Motor.ValorParam(dcUpd, "PUNTOENCUENTROCONOCEN", (object)PUNTOENCUENTROCONOCEN);
            Motor.ValorParam(dcUpd, "PUNTOENCUENTROMUNICIPIO", (object)PUNTOENCUENTROMUNICIPIO);
            Motor.ValorParam(dcUpd, "MAPAEVACUACION", (object)MAPAEVACUACION);
            Motor.ValorParam(dcUpd, "SALIDASENALIZADA", (object)SALIDASENALIZADA);
            Motor.ValorParam(dcUpd, "SALIDAEVACUACION", (object)SALIDAEVACUACION);
            Motor.ValorParam(dcUpd, "CANTIDADSALIDAS", (object)CANTIDADSALIDAS);
            Motor.ValorParam(dcUpd, "SALIDANORTE", (object)SALIDANORTE);
            Motor.ValorParam(dcUpd, "CUALNORTE", (object)CUALNORTE);
            Motor.ValorParam(dcUpd, "SALIDASUR", (object)SALIDASUR);
            Motor.ValorParam(dcUpd, "CUALSUR", (object)CUALSUR);
            Motor.ValorParam(dcUpd, "SALIDAORIENTE", (object)SALIDAORIENTE);
            Motor.ValorParam(dcUpd, "CUALORIENTE", (object)CUALORIENTE);
            Motor.ValorParam(dcUpd, "SALIDAOCCIDENTE", (object)SALIDAOCCIDENTE);
            Motor.ValorParam(dcUpd, "CUALOCCIDENTE", (object)CUALOCCIDENTE);
            Motor.ValorParam(dcUpd, "MATERIALESCONSTRUCCION", (object)MATERIALESCONSTRUCCION);
            Motor.ValorParam(dcUpd, "REFORZADA", (object)REFORZADA);
            Motor.ValorParam(dcUpd, "TIPOREFUERZO", (object)TIPOREFUERZO);
            Motor.ValorParam(dcUpd, "FECHACONSTRUCCION", (object)FECHACONSTRUCCION);
            Motor.ValorParam(dcUpd, "FALLAENERGIA", (object)FALLAENERGIA);
            Motor.ValorParam(dcUpd, "RESPALDOENERGIA", (object)RESPALDOENERGIA);
            Motor.ValorParam(dcUpd, "CUALOTRORESPALDO", (object)CUALOTRORESPALDO);
            Motor.ValorParam(dcUpd, "AGUASEDE", (object)AGUASEDE);
            Motor.ValorParam(dcUpd, "CAPACIDADAGUA", (object)CAPACIDADAGUA);
            Motor.ValorParam(dcUpd, "REDTELEFONICA", (object)REDTELEFONICA);
            Motor.ValorParam(dcUpd, "REDINTERNET", (object)REDINTERNET);
            Motor.ValorParam(dcUpd, "VIGILANCIAPRIVADA", (object)VIGILANCIAPRIVADA);
            Motor.ValorParam(dcUpd, "CONTROLACCESO", (object)CONTROLACCESO);
            Motor.ValorParam(dcUpd, "VIGILANCIAPOLICIA", (object)VIGILANCIAPOLICIA);
            Motor.ValorParam(dcUpd, "PLANESPECIFICO", (object)PLANESPECIFICO);
            Motor.ValorParam(dcUpd, "CUALPLANESPECIFICO", (object)CUALPLANESPECIFICO);
            Motor.ValorParam(dcUpd, "COMITE", (object)COMITE);
            Motor.ValorParam(dcUpd, "CUALCOMITE", (object)CUALCOMITE);
            // Runs the update. If it throws, the audit entry below is skipped.
            Motor.EjecutarNoQuery(dcUpd);
            // The audit action "U" matches the permission action checked above.
            Motor.Auditoria.Pista("SO", "LISTACHEQUEOEMERGENCIA_TSS", "U", sValores);
        }
        //
		// Summary:
		//     Selecciona una fila en la base de datos
		//
		// Parameters:
		//   CodRegistro:
		//     Codigo del registro que se debe cargar
        public void Seleccionar(decimal CodRegistro)
		{
			// The key is a decimal, so the audit text is just its string form; for example, 15
			// gives " CodRegistro=15".
			string sValores = " CodRegistro="+CodRegistro.ToString();
            // Read permission (action "S") is checked before the key is bound or any rows are
            // loaded.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGENCIA_TSS", "S");
			// Binds the key to the single WHERE placeholder of dcSel.
			Motor.ValorParam(dcSel,"CodRegistro", CodRegistro);
            // Runs dcSel through daDatos and loads the result into dsPrincipal's
            // LISTACHEQUEOEMERGENCIA_TSS table, which DataSource returns. An unknown code loads no
            // rows, and CODREGISTRO is the only filter.
            Motor.CargarDatos(dsPrincipal, daDatos, "LISTACHEQUEOEMERGENCIA_TSS");
			// The read itself is audited with action "S", after the load has run.
			Motor.Auditoria.Pista("SO","LISTACHEQUEOEMERGENCIA_TSS","S",sValores);
		}

        //
		// Summary:
		//     Borra una fila de la tabla LISTACHEQUEOEMERGENCIA_TSS
		//
		// Parameters:
		//   CodRegistro:
		//     Parametro de borrado con el que se ejecuta la sentencia
        public void Borrar(decimal CodRegistro)
		{
			// The key is a decimal, so this audit text cannot fail on null.
			string sValores = " CodRegistro="+CodRegistro.ToString();
            // Delete permission (action "D") is checked before the key is bound.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGENCIA_TSS", "D");

			// Binds the key to dcDel's WHERE placeholder, which the constructor created.
			Motor.ValorParam(dcDel,"CodRegistro", CodRegistro);

			// Removes every row whose CODREGISTRO equals the key. A key with no match deletes
			// nothing.
			Motor.EjecutarNoQuery(dcDel);
			// If the delete throws, this audit entry is never written.
			Motor.Auditoria.Pista("SO","LISTACHEQUEOEMERGENCIA_TSS","D",sValores);
		}


		/// <summary>
		/// Builds and returns a new command on cnBD whose text gets one " AND ..." condition for
		/// each argument whose string form is not empty, so the text reads as a continuation of a
		/// condition. The caller receives the command and decides how to use it. No permission
		/// check or audit happens here. A null argument throws NullReferenceException at its
		/// ToString test.
		/// </summary>
		public System.Data.IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
		{
			// A new command on every call, so conditions from earlier calls never build up. The
			// conditions are appended to whatever text Motor.CrearCommand starts it with.
			IDbCommand dcCargar = Motor.CrearCommand(cnBD);
			{

				// An empty string means no filter for that field. Example: CodSeccional 4 with the
				// other two empty gives " AND CODEMPRESA = " followed by the placeholder that
				// CrearParam returns, whose value is the string "4".
				if (CodSeccional.ToString() != "")
				{
					// CodSeccional is compared for equality against column CODEMPRESA, and its
					// string form is passed as the parameter value.
					dcCargar.CommandText += " AND CODEMPRESA = " +
					Motor.CrearParam(dcCargar, "CODEMPRESA", CodSeccional.ToString());
				}

				// As with CodSeccional, an empty string form skips the city condition.
				if (CodCiudad.ToString() != "")
				{
					// The city condition text comes from Motor.Sql.DividirParaLike, which is given
					// the value, the column name CODCIUDAD and the command so it can register any
					// parameters it needs there.
					dcCargar.CommandText += " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dcCargar);
				}

				// An empty string form skips the building condition.
				if (CodEdificio.ToString() != "")
				{
					// The building condition is built the same way as the city one, against column
					// CODEDIFICIO.
					dcCargar.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODEDIFICIO", dcCargar);
				}

				// When all three arguments are empty, the command comes back with no condition
				// added.
				return dcCargar;
			}
		}

		/// <summary>
		/// accede a todos los datos del dataset
		/// </summary>
		public System.Data.DataTable DataSourceFiltro		{
			get {
				// The string indexer of DataTableCollection returns null when dsFiltro has no
				// table named Filtro.
				return dsFiltro.Tables["Filtro"];
			}
		}

		/// <summary>
		/// accede a todos los datos del dataset
		/// </summary>
		public System.Data.DataTable DataSource		{
			get {
				// Holds the rows that the latest Seleccionar loaded for the main table.
				return dsPrincipal.Tables["LISTACHEQUEOEMERGENCIA_TSS"];
			}
		}

        /// <summary>
        /// Inserta una amenaza de la lista de chequeo en la tabla correspondiente
        /// </summary>
	    public void InsertarAmenaza(object oCodigoRegistro, object oCodigoLista, object oTipo, object oSubtipo, object 
            oHaceCuanto, object oCualAmenaza, object oComiteLocal, object oCualComite, object oTipoInterno)
	    {
            // The threat-table insert permission (action "I") is checked before the shared command
            // is rewritten.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGAMENAZA_TSS ", "I");

            // dcInsDatos is shared with EliminarAmenaza and with both brigade methods. Clearing
            // its parameters first stops placeholders from a previous call from staying on the
            // command, because CrearParam below adds new ones.
            dcInsDatos.Parameters.Clear();
            // Here CrearParam receives each value together with its name, so the parameters carry
            // their values as the SQL is built. oCodigoRegistro goes into CODAMENAZA, and
            // oCodigoLista goes into CODLISTACHEQUEO, which links the threat to its checklist
            // record.
            dcInsDatos.CommandText = "INSERT INTO LISTACHEQUEOEMERGAMENAZA_TSS " +
                    "(CODAMENAZA, " +
                    "CODLISTACHEQUEO, " +
                    "TIPO, " +
                    "SUBTIPO, " +
                    "HACECUANTO, " +
                    "CUALAMENAZA, " +
                    "COMITELOCAL, " +
                    "CUALCOMITE, " +
                    "TIPOINTERNO)  " +
                "VALUES (" + Motor.CrearParam(dcInsDatos, "CODAMENAZA", oCodigoRegistro) +
                ", " + Motor.CrearParam(dcInsDatos, "CODLISTACHEQUEO", oCodigoLista) +
                ", " + Motor.CrearParam(dcInsDatos, "TIPO", oTipo) +
                ", " + Motor.CrearParam(dcInsDatos, "SUBTIPO", oSubtipo) +
                ", " + Motor.CrearParam(dcInsDatos, "HACECUANTO", oHaceCuanto) +
                ", " + Motor.CrearParam(dcInsDatos, "CUALAMENAZA", oCualAmenaza) +
                ", " + Motor.CrearParam(dcInsDatos, "COMITELOCAL", oComiteLocal) +
                ", " + Motor.CrearParam(dcInsDatos, "CUALCOMITE", oCualComite) +
                ", " + Motor.CrearParam(dcInsDatos, "TIPOINTERNO", oTipoInterno) + ")";
            

            // Runs the insert before the audit text is formatted. If an argument is null, its
            // ToString below throws after the row has been written, and no audit entry is made.
            Motor.EjecutarNoQuery(dcInsDatos);
            // The audit text is comma-separated NAME=value pairs in column order, for example
            // "CODAMENAZA=1,CODLISTACHEQUEO=20,TIPO=...".
            string sValores = string.Format("CODAMENAZA={0},CODLISTACHEQUEO={1},TIPO={2},SUBTIPO={3},HACECUANTO={4},CUALAMENAZA={5},COMITELOCAL={6},CUALCOMITE={7},TIPOINTERNO={8}", oCodigoRegistro.ToString(),
                oCodigoLista.ToString(), oTipo.ToString(), oSubtipo.ToString(), oHaceCuanto.ToString(), oCualAmenaza.ToString(), oComiteLocal.ToString(), oCualComite.ToString(),
                oTipoInterno.ToString());
            // The threat insert is audited under module "SO" with action "I".
            Motor.Auditoria.Pista("SO", "LISTACHEQUEOEMERGAMENAZA_TSS ", "I", sValores);     
	    }


		/// <summary>
		/// Carga una tabla con las amenazas de una lista de chequeo
		/// segun codigo de la lista y tipo interno
		/// </summary>
        public void CargarAmenaza(decimal oCodigoLista, string TipoInterno)
		{
            // Only a permission check (action "S") comes before the load. This read writes no
            // audit entry.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGAMENAZA_TSS", "S");
			
			// dcSelFechas is shared with CargarBrigadista, so its parameters are cleared and its
			// SQL is replaced on every call. daDatosFecha then runs whichever query was written
			// last.
			dcSelFechas.Parameters.Clear();
			// Filters on both TIPOINTERNO and CODLISTACHEQUEO, so a checklist that only has
			// threats of another internal type loads no rows. The line breaks and spaces in the
			// text are only whitespace to the SQL parser.
			dcSelFechas.CommandText = "SELECT CODAMENAZA, CODLISTACHEQUEO, TIPO, SUBTIPO, HACECUANTO, CUALAMENAZA, COMITELOCAL, CUALCOMITE, TIPOINTERNO\r\n"+				"from  LISTACHEQUEOEMERGAMENAZA_TSS\r\n                where TIPOINTERNO = " +
                Motor.CrearParam(dcSelFechas,"TIPOINTERNO", TipoInterno) +
                " AND CODLISTACHEQUEO = " + Motor.CrearParam(dcSelFechas, "CODLISTACHEQUEO", oCodigoLista);

            // Loads the rows into dsPrincipal under LISTACHEQUEOEMERGAMENAZA_TSS, the table that
            // DataSourceAmenaza returns.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "LISTACHEQUEOEMERGAMENAZA_TSS");
		}

		/// <summary>
		/// accede a todos los datos del dataset
		/// </summary>
		public System.Data.DataTable DataSourceAmenaza
		{
			get {
                // Holds the threat rows that the latest CargarAmenaza loaded.
                return dsPrincipal.Tables["LISTACHEQUEOEMERGAMENAZA_TSS"];
			}
		}

        /// <summary>
        /// Elimina una amenaza de la tabla
        /// </summary>
        /// 
        public void EliminarAmenaza(Object oCodAmenaza)
        {
            // The threat-table delete permission (action "D") is checked before the shared command
            // is rewritten.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGAMENAZA_TSS ", "D");

            // Resets the shared dcInsDatos in the same way InsertarAmenaza does, so no parameters
            // from an earlier call stay on it.
            dcInsDatos.Parameters.Clear();
            // Deletes every row with this CODAMENAZA, whatever checklist it belongs to.
            dcInsDatos.CommandText = "DELETE FROM " + "LISTACHEQUEOEMERGAMENAZA_TSS " + " WHERE " + "CODAMENAZA" + " = " + Motor.CrearParam(dcInsDatos, "CODAMENAZA", oCodAmenaza);

            // If the delete throws, the audit text and entry below are skipped.
            Motor.EjecutarNoQuery(dcInsDatos);
            // A null oCodAmenaza throws here, after the delete has already run.
            string sValores = string.Format("CODAMENAZA={0}", oCodAmenaza.ToString());
            // The threat delete is audited with action "D".
            Motor.Auditoria.Pista("SO", "LISTACHEQUEOEMERGAMENAZA_TSS ", "D", sValores);
        }
        //BRIGADISTA
        /// <summary>
        /// Inserta un brigadista de la lista de chequeo en la tabla correspondiente
        /// </summary>
        public void InsertarBrigadista(object oCodigoRegistro, object oCodigoLista, object oIdentificacion, object
            oNombre, object oCargo)
        {
            // The brigade-table insert permission (action "I") is checked before the shared
            // command is rewritten.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGBRIGA_TSS ", "I");

            // Clears the parameters left on dcInsDatos by any earlier threat or brigade call
            // before new ones are added.
            dcInsDatos.Parameters.Clear();
            // oCodigoRegistro goes into CODBRIGADISTA, and oCodigoLista goes into CODLISTACHEQUEO,
            // which ties the brigade member to its checklist. Each value is attached as its
            // placeholder is created.
            dcInsDatos.CommandText = "INSERT INTO LISTACHEQUEOEMERGBRIGA_TSS " +
                    "(CODBRIGADISTA, " +
                    "CODLISTACHEQUEO, " +
                    "IDENTIFICACION, " +
                    "NOMBRE, " +
                    "CARGO)  " +
                "VALUES (" + Motor.CrearParam(dcInsDatos, "CODBRIGADISTA", oCodigoRegistro) +
                ", " + Motor.CrearParam(dcInsDatos, "CODLISTACHEQUEO", oCodigoLista) +
                ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIdentificacion) +
                ", " + Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) +
                ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ")";


            // The insert runs before the audit text is built, so any argument's ToString is called
            // only after the row is written.
            Motor.EjecutarNoQuery(dcInsDatos);
            // The audit text is comma-separated NAME=value pairs, for example
            // "CODBRIGADISTA=3,CODLISTACHEQUEO=20,IDENTIFICACION=...".
            string sValores = string.Format("CODBRIGADISTA={0},CODLISTACHEQUEO={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4}", oCodigoRegistro.ToString(),
                oCodigoLista.ToString(), oIdentificacion.ToString(), oNombre.ToString(), oCargo.ToString());
            // The brigade insert is audited under module "SO" with action "I".
            Motor.Auditoria.Pista("SO", "LISTACHEQUEOEMERGBRIGA_TSS ", "I", sValores);
        }

        /// <summary>
        /// Carga una tabla con los brigadistas de una lista de chequeo
        /// segun codigo de la lista
        /// </summary>
        public void CargarBrigadista(decimal oCodigoLista)
        {
            // Read permission (action "S") on the brigade table is checked. As with CargarAmenaza,
            // no audit entry follows the load.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGBRIGA_TSS", "S");

            // Resets the shared dcSelFechas, which CargarAmenaza also rewrites, so only the
            // brigade query and its single parameter remain.
            dcSelFechas.Parameters.Clear();
            // Filters by checklist code only, so every brigade member linked to that checklist is
            // loaded.
            dcSelFechas.CommandText = "SELECT CODBRIGADISTA, CODLISTACHEQUEO, IDENTIFICACION, NOMBRE, CARGO\r\n" + "from  LISTACHEQUEOEMERGBRIGA_TSS\r\n                where CODLISTACHEQUEO = " +
                Motor.CrearParam(dcSelFechas, "CODLISTACHEQUEO", oCodigoLista);

            // Loads the rows into dsPrincipal under LISTACHEQUEOEMERGBRIGA_TSS through
            // daDatosFecha, which now runs the brigade query.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "LISTACHEQUEOEMERGBRIGA_TSS");
        }

        /// <summary>
        /// accede a todos los datos del dataset
        /// </summary>
        public System.Data.DataTable DataSourceBrigadista
        {
            get {
                // Holds the brigade rows that the latest CargarBrigadista loaded.
                return dsPrincipal.Tables["LISTACHEQUEOEMERGBRIGA_TSS"];
            }
        }

        /// <summary>
        /// Elimina un brigadista de la tabla
        /// </summary>
        /// 
        public void EliminarBrigadista(Object oCodBrigadista)
        {
            // The brigade-table delete permission (action "D") is checked before the shared
            // command is rewritten.
            Motor.Seguridad.Permiso("LISTACHEQUEOEMERGBRIGA_TSS ", "D");

            // Clears the parameters left on dcInsDatos so that the delete carries only its own
            // key.
            dcInsDatos.Parameters.Clear();
            // Deletes every row with this CODBRIGADISTA, whatever checklist it is linked to.
            dcInsDatos.CommandText = "DELETE FROM " + "LISTACHEQUEOEMERGBRIGA_TSS " + " WHERE " + "CODBRIGADISTA" + " = " +
                Motor.CrearParam(dcInsDatos, "CODBRIGADISTA", oCodBrigadista);

            // If the delete throws, the audit entry below is skipped.
            Motor.EjecutarNoQuery(dcInsDatos);
            // A null oCodBrigadista throws here, after the delete has already run.
            string sValores = string.Format("CODBRIGADISTA={0}", oCodBrigadista.ToString());
            // The brigade delete is audited with action "D".
            Motor.Auditoria.Pista("SO", "LISTACHEQUEOEMERGBRIGA_TSS ", "D", sValores);
        }

		#endregion

    }
}
