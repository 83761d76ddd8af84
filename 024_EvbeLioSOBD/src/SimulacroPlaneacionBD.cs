/*
 * Keeps simulation-drill planning records in the SIMULACROPLANEACION_TSS table, along with their
 * linked script, evaluation and report rows and their activity and role lists. The constructor
 * creates one connection and a set of commands on it. It writes fixed SQL, with placeholders from
 * Motor.CrearParam, into most of them once. Each public method follows the same pattern: build an
 * audit text, call Seguridad.Permiso, bind values by name, execute through Motor, then record an
 * Auditoria.Pista entry. Inserting or deleting a planning row also touches the three child tables
 * for the same planning code. Activity and role statements are instead rebuilt on shared commands
 * at every call.
 */
using System.Data;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Data-access class for one planning record and its dependents. It relies on the Motor
	/// supplied to the base constructor for connections, parameters, execution, sequences,
	/// permissions and auditing.
	/// </summary>
	public class SimulacroPlaneacionBD : EVROLIN.HG.BD.BaseBD
	{
		/// <summary>
		/// Holds the tables filled by Seleccionar, CargarActividad and CargarRol, under the table
		/// names those methods pass to CargarDatos. DataSource, DataSourceActividad and
		/// DataSourceRol read these tables back.
		/// </summary>
		private SimulacroPlaneacionDs dsPrincipal;
		/// <summary>
		/// Insert commands for the planning row and its three child tables. Their SQL text is fixed
		/// in the constructor, so each call only has to bind new values.
		/// </summary>
		private System.Data.IDbCommand dcIns;
		private System.Data.IDbCommand dcInsGuion;
		private System.Data.IDbCommand dcInsEvaluacion;
		private System.Data.IDbCommand dcInsInforme;
		/// <summary>
		/// General-purpose command with no fixed text. InsertarActividad, EliminarActividad,
		/// InsertarRol and EliminarRol each clear its parameters and overwrite its text before
		/// running it.
		/// </summary>
		private System.Data.IDbCommand dcInsDatos;
		private System.Data.IDbCommand dcUpd;
		private System.Data.IDbCommand dcDel;
		private System.Data.IDbCommand dcDelGuion;
		private System.Data.IDbCommand dcDelEvaluacion;
		private System.Data.IDbCommand dcDelInforme;
		private System.Data.IDbCommand dcSel;
		/// <summary>
		/// Shared by CargarActividad and CargarRol, which both clear and rewrite it before each
		/// load. Its adapter, daDatosFecha, therefore runs whichever query was set last.
		/// </summary>
		private System.Data.IDbCommand dcSelFechas;
		private System.Data.IDbCommand dcSelCC;
		private System.Data.IDbCommand dcSelGeneral;
		private System.Data.IDbCommand dcSelFiltro;
		/// <summary>
		/// The single connection that every command in this class is created on, including the
		/// per-call command in CargarFiltro.
		/// </summary>
		private System.Data.IDbConnection cnBD;
		/// <summary>
		/// Adapters built around the select commands. Binding a parameter on the wrapped command,
		/// for example dcSel, changes what the adapter loads on its next fill.
		/// </summary>
		private System.Data.IDbDataAdapter daDatos;
		private System.Data.IDbDataAdapter daDatosFecha;
		private System.Data.IDbDataAdapter daDatosCC;
		private System.Data.IDbDataAdapter daFiltro;
		private System.Data.IDbDataAdapter daSelGeneral;
		public System.Data.DataSet dsFiltro;
		/// <summary>
		/// Builds the connection, then every command and adapter, then writes the fixed SQL. The
		/// per-call activity, role and filter statements are not prepared here.
		/// </summary>
		public SimulacroPlaneacionBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			this.dsPrincipal = new SimulacroPlaneacionDs();
			// The connection must exist before any command, because each CrearCommand call below
			// receives it.
			this.cnBD = this.Motor.CrearConnection();
			this.dcIns = this.Motor.CrearCommand(this.cnBD);
			this.dcInsGuion = this.Motor.CrearCommand(this.cnBD);
			this.dcInsEvaluacion = this.Motor.CrearCommand(this.cnBD);
			this.dcInsInforme = this.Motor.CrearCommand(this.cnBD);
			this.dcInsDatos = this.Motor.CrearCommand(this.cnBD);
			this.dcUpd = this.Motor.CrearCommand(this.cnBD);
			this.dcDel = this.Motor.CrearCommand(this.cnBD);
			this.dcDelGuion = this.Motor.CrearCommand(this.cnBD);
			this.dcDelEvaluacion = this.Motor.CrearCommand(this.cnBD);
			this.dcDelInforme = this.Motor.CrearCommand(this.cnBD);
			this.dcSel = this.Motor.CrearCommand(this.cnBD);
			this.dcSelFechas = this.Motor.CrearCommand(this.cnBD);
			this.dcSelCC = this.Motor.CrearCommand(this.cnBD);
			this.dcSelGeneral = this.Motor.CrearCommand(this.cnBD);
			// Each adapter is bound to its command here, so the command's text and parameters must
			// be set before CargarDatos runs it.
			this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);
			this.daDatosFecha = this.Motor.CrearDataAdapter(this.dcSelFechas);
			this.daDatosCC = this.Motor.CrearDataAdapter(this.dcSelCC);
			this.daSelGeneral = this.Motor.CrearDataAdapter(this.dcSelGeneral);
			// CrearParam is called with the command and a name and returns the placeholder text
			// spliced into the SQL. ValorParam later fills that placeholder by the same name.
			// Column list and placeholder list follow the same order, forty entries each.
			this.dcIns.CommandText = "Insert into SIMULACROPLANEACION_TSS(" + "CodRegistro, " + "FechaElaboracion, " + "CodSeccional, " + "CodCiudad, " + "CodEdificio, " + "IdentificacionResponsable, " + "NombreResponsable, " + "CargoResponsable, " + "Objetivos, " + "AlcanceSimulacro, " + "DetalleArea, " + "Pisos, " + "EventoSimular, " + "CualEvento, " + "TipoSimulacro, " + "FechaHoraInicial, " + "FechaHoraFinal, " + "TotalPersonasEvacuar, " + "Judiciales, " + "Contratistas, " + "Visitantes, " + "OtrosEvacuar, " + "UbicacionPuntoEncuentro, " + "COE, " + "BrigadaEmergencia, " + "CoordinadorEvacuacion, " + "ApoyoExterno, " + "AlarmaEmergencia, " + "Radios, " + "Botiquin, " + "Extintor, " + "Gabinete, " + "Camilla, " + "PaletaEvacuacion, " + "PaletaPareSiga, " + "Megafono, " + "ListadoPersonal, " + "KitDerrames, " + "OtrosTecnicos, " + "DuracionEstimada" + ") values(" + this.Motor.CrearParam(this.dcIns, "CodRegistro") + "," + this.Motor.CrearParam(this.dcIns, "FechaElaboracion") + "," + this.Motor.CrearParam(this.dcIns, "CodSeccional") + "," + this.Motor.CrearParam(this.dcIns, "CodCiudad") + "," + this.Motor.CrearParam(this.dcIns, "CodEdificio") + "," + this.Motor.CrearParam(this.dcIns, "IdentificacionResponsable") + "," + this.Motor.CrearParam(this.dcIns, "NombreResponsable") + "," + this.Motor.CrearParam(this.dcIns, "CargoResponsable") + "," + this.Motor.CrearParam(this.dcIns, "Objetivos") + "," + this.Motor.CrearParam(this.dcIns, "AlcanceSimulacro") + "," + this.Motor.CrearParam(this.dcIns, "DetalleArea") + "," + this.Motor.CrearParam(this.dcIns, "Pisos") + "," + this.Motor.CrearParam(this.dcIns, "EventoSimular") + "," + this.Motor.CrearParam(this.dcIns, "CualEvento") + "," + this.Motor.CrearParam(this.dcIns, "TipoSimulacro") + "," + this.Motor.CrearParam(this.dcIns, "FechaHoraInicial") + "," + this.Motor.CrearParam(this.dcIns, "FechaHoraFinal") + "," + this.Motor.CrearParam(this.dcIns, "TotalPersonasEvacuar") + "," + this.Motor.CrearParam(this.dcIns, "Judiciales") + "," + this.Motor.CrearParam(this.dcIns, "Contratistas") + "," + this.Motor.CrearParam(this.dcIns, "Visitantes") + "," + this.Motor.CrearParam(this.dcIns, "OtrosEvacuar") + "," + this.Motor.CrearParam(this.dcIns, "UbicacionPuntoEncuentro") + "," + this.Motor.CrearParam(this.dcIns, "COE") + "," + this.Motor.CrearParam(this.dcIns, "BrigadaEmergencia") + "," + this.Motor.CrearParam(this.dcIns, "CoordinadorEvacuacion") + "," + this.Motor.CrearParam(this.dcIns, "ApoyoExterno") + "," + this.Motor.CrearParam(this.dcIns, "AlarmaEmergencia") + "," + this.Motor.CrearParam(this.dcIns, "Radios") + "," + this.Motor.CrearParam(this.dcIns, "Botiquin") + "," + this.Motor.CrearParam(this.dcIns, "Extintor") + "," + this.Motor.CrearParam(this.dcIns, "Gabinete") + "," + this.Motor.CrearParam(this.dcIns, "Camilla") + "," + this.Motor.CrearParam(this.dcIns, "PaletaEvacuacion") + "," + this.Motor.CrearParam(this.dcIns, "PaletaPareSiga") + "," + this.Motor.CrearParam(this.dcIns, "Megafono") + "," + this.Motor.CrearParam(this.dcIns, "ListadoPersonal") + "," + this.Motor.CrearParam(this.dcIns, "KitDerrames") + "," + this.Motor.CrearParam(this.dcIns, "OtrosTecnicos") + "," + this.Motor.CrearParam(this.dcIns, "DuracionEstimada") + ")";
			// The three child inserts store only a new record code and the planning code. Every
			// other column of those tables is left to its database default.
			this.dcInsGuion.CommandText = "Insert into SIMULACROGUION_TSS(" + "CodRegistro, " + "CodPlaneacion" + ") values(" + this.Motor.CrearParam(this.dcInsGuion, "CodRegistro") + "," + this.Motor.CrearParam(this.dcInsGuion, "CodPlaneacion") + ")";
			this.dcInsEvaluacion.CommandText = "Insert into SIMULACROEVALUACION_TSS(" + "CodRegistro, " + "CodPlaneacion" + ") values(" + this.Motor.CrearParam(this.dcInsEvaluacion, "CodRegistro") + "," + this.Motor.CrearParam(this.dcInsEvaluacion, "CodPlaneacion") + ")";
			this.dcInsInforme.CommandText = "Insert into SIMULACROINFORME_TSS(" + "CodRegistro, " + "CodPlaneacion" + ") values(" + this.Motor.CrearParam(this.dcInsInforme, "CodRegistro") + "," + this.Motor.CrearParam(this.dcInsInforme, "CodPlaneacion") + ")";
			// CodRegistro appears only in the WHERE clause, so it selects the row and is never
			// changed. Values are bound by name, which means the SET order does not have to match
			// the insert order. For example, DuracionEstimada comes before OtrosTecnicos here.
			this.dcUpd.CommandText = "Update SIMULACROPLANEACION_TSS set " + "FechaElaboracion=" + this.Motor.CrearParam(this.dcUpd, "FechaElaboracion") + ", " + "CodSeccional=" + this.Motor.CrearParam(this.dcUpd, "CodSeccional") + ", " + "CodCiudad=" + this.Motor.CrearParam(this.dcUpd, "CodCiudad") + ", " + "CodEdificio=" + this.Motor.CrearParam(this.dcUpd, "CodEdificio") + ", " + "IdentificacionResponsable=" + this.Motor.CrearParam(this.dcUpd, "IdentificacionResponsable") + ", " + "NombreResponsable=" + this.Motor.CrearParam(this.dcUpd, "NombreResponsable") + ", " + "CargoResponsable=" + this.Motor.CrearParam(this.dcUpd, "CargoResponsable") + ", " + "Objetivos=" + this.Motor.CrearParam(this.dcUpd, "Objetivos") + ", " + "AlcanceSimulacro=" + this.Motor.CrearParam(this.dcUpd, "AlcanceSimulacro") + ", " + "DetalleArea=" + this.Motor.CrearParam(this.dcUpd, "DetalleArea") + ", " + "Pisos=" + this.Motor.CrearParam(this.dcUpd, "Pisos") + ", " + "EventoSimular=" + this.Motor.CrearParam(this.dcUpd, "EventoSimular") + ", " + "CualEvento=" + this.Motor.CrearParam(this.dcUpd, "CualEvento") + ", " + "TipoSimulacro=" + this.Motor.CrearParam(this.dcUpd, "TipoSimulacro") + ", " + "FechaHoraInicial=" + this.Motor.CrearParam(this.dcUpd, "FechaHoraInicial") + ", " + "FechaHoraFinal=" + this.Motor.CrearParam(this.dcUpd, "FechaHoraFinal") + ", " + "TotalPersonasEvacuar=" + this.Motor.CrearParam(this.dcUpd, "TotalPersonasEvacuar") + ", " + "Judiciales=" + this.Motor.CrearParam(this.dcUpd, "Judiciales") + ", " + "Contratistas=" + this.Motor.CrearParam(this.dcUpd, "Contratistas") + ", " + "Visitantes=" + this.Motor.CrearParam(this.dcUpd, "Visitantes") + ", " + "OtrosEvacuar=" + this.Motor.CrearParam(this.dcUpd, "OtrosEvacuar") + ", " + "UbicacionPuntoEncuentro=" + this.Motor.CrearParam(this.dcUpd, "UbicacionPuntoEncuentro") + ", " + "COE=" + this.Motor.CrearParam(this.dcUpd, "COE") + ", " + "BrigadaEmergencia=" + this.Motor.CrearParam(this.dcUpd, "BrigadaEmergencia") + ", " + "CoordinadorEvacuacion=" + this.Motor.CrearParam(this.dcUpd, "CoordinadorEvacuacion") + ", " + "ApoyoExterno=" + this.Motor.CrearParam(this.dcUpd, "ApoyoExterno") + ", " + "AlarmaEmergencia=" + this.Motor.CrearParam(this.dcUpd, "AlarmaEmergencia") + ", " + "Radios=" + this.Motor.CrearParam(this.dcUpd, "Radios") + ", " + "Botiquin=" + this.Motor.CrearParam(this.dcUpd, "Botiquin") + ", " + "Extintor=" + this.Motor.CrearParam(this.dcUpd, "Extintor") + ", " + "Gabinete=" + this.Motor.CrearParam(this.dcUpd, "Gabinete") + ", " + "Camilla=" + this.Motor.CrearParam(this.dcUpd, "Camilla") + ", " + "PaletaEvacuacion=" + this.Motor.CrearParam(this.dcUpd, "PaletaEvacuacion") + ", " + "PaletaPareSiga=" + this.Motor.CrearParam(this.dcUpd, "PaletaPareSiga") + ", " + "Megafono=" + this.Motor.CrearParam(this.dcUpd, "Megafono") + ", " + "ListadoPersonal=" + this.Motor.CrearParam(this.dcUpd, "ListadoPersonal") + ", " + "KitDerrames=" + this.Motor.CrearParam(this.dcUpd, "KitDerrames") + ", " + "DuracionEstimada=" + this.Motor.CrearParam(this.dcUpd, "DuracionEstimada") + ", " + "OtrosTecnicos=" + this.Motor.CrearParam(this.dcUpd, "OtrosTecnicos") + " where " + "CODREGISTRO=" + this.Motor.CrearParam(this.dcUpd, "CODREGISTRO");
			// Removes exactly the planning row whose CODREGISTRO equals the bound code.
			this.dcDel.CommandText = "Delete from SIMULACROPLANEACION_TSS " + " where CODREGISTRO=" + this.Motor.CrearParam(this.dcDel, "CODREGISTRO");
			// The placeholder is named CODREGISTRO but compared with CODPLANEACION. The same
			// planning code that Borrar receives therefore removes every child row pointing at it,
			// whatever each row's own code is.
			this.dcDelGuion.CommandText = "Delete from SIMULACROGUION_TSS " + " where CODPLANEACION=" + this.Motor.CrearParam(this.dcDelGuion, "CODREGISTRO");
			this.dcDelEvaluacion.CommandText = "Delete from SIMULACROEVALUACION_TSS " + " where CODPLANEACION=" + this.Motor.CrearParam(this.dcDelEvaluacion, "CODREGISTRO");
			this.dcDelInforme.CommandText = "Delete from SIMULACROINFORME_TSS " + " where CODPLANEACION=" + this.Motor.CrearParam(this.dcDelInforme, "CODREGISTRO");
			// Reads the forty planning columns for one code. It runs through daDatos when
			// Seleccionar calls CargarDatos.
			this.dcSel.CommandText = "Select " + "CodRegistro, " + "FechaElaboracion, " + "CodSeccional, " + "CodCiudad, " + "CodEdificio, " + "IdentificacionResponsable, " + "NombreResponsable, " + "CargoResponsable, " + "Objetivos, " + "AlcanceSimulacro, " + "DetalleArea, " + "Pisos, " + "EventoSimular, " + "CualEvento, " + "TipoSimulacro, " + "FechaHoraInicial, " + "FechaHoraFinal, " + "TotalPersonasEvacuar, " + "Judiciales, " + "Contratistas, " + "Visitantes, " + "OtrosEvacuar, " + "UbicacionPuntoEncuentro, " + "COE, " + "BrigadaEmergencia, " + "CoordinadorEvacuacion, " + "ApoyoExterno, " + "AlarmaEmergencia, " + "Radios, " + "Botiquin, " + "Extintor, " + "Gabinete, " + "Camilla, " + "PaletaEvacuacion, " + "PaletaPareSiga, " + "Megafono, " + "ListadoPersonal, " + "KitDerrames, " + "OtrosTecnicos, " + "DuracionEstimada " + "from SIMULACROPLANEACION_TSS " + " where CODREGISTRO=" + this.Motor.CrearParam(this.dcSel, "CODREGISTRO");
		}

		/// <summary>
		/// Releases the connection, the data set and the commands when called with disposing true.
		/// The fields are set to null in either case, and base.Dispose runs last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed objects are disposed only on the explicit path. The connection is released
			// first, ahead of the commands created on it.
			if (disposing)
			{
				this.cnBD.Dispose();
				this.dsPrincipal.Dispose();
				this.dcIns.Dispose();
				this.dcInsGuion.Dispose();
				this.dcInsEvaluacion.Dispose();
				this.dcInsInforme.Dispose();
				this.dcInsDatos.Dispose();
				this.dcUpd.Dispose();
				this.dcDel.Dispose();
				this.dcDelGuion.Dispose();
				this.dcDelEvaluacion.Dispose();
				this.dcDelInforme.Dispose();
				this.dcDel.Dispose();
				this.dcDel.Dispose();
				this.dcSel.Dispose();
				this.dcSelFechas.Dispose();
				this.dcSelCC.Dispose();
			}
			// Clearing these references happens whether or not disposing is true, so the instance
			// keeps no hold on them afterwards.
			this.cnBD = null;
			this.dsPrincipal = null;
			this.dcIns = null;
			this.dcInsGuion = null;
			this.dcInsInforme = null;
			this.dcInsEvaluacion = null;
			this.dcInsDatos = null;
			this.dcUpd = null;
			this.dcDel = null;
			this.dcDelGuion = null;
			this.dcDelEvaluacion = null;
			this.dcDelInforme = null;
			this.dcSel = null;
			this.dcSelFechas = null;
			this.dcSelCC = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Inserts a planning row, then creates one script, one evaluation and one report row tied
		/// to it. All forty values pass through as given, typically including DBNull.Value for
		/// empty fields.
		/// </summary>
		public void Insertar(object CodRegistro, object FechaElaboracion, object CodSeccional, object CodCiudad, object CodEdificio, object IdentificacionResponsable, object NombreResponsable, object CargoResponsable, object Objetivos, object AlcanceSimulacro, object DetalleArea, object Pisos, object EventoSimular, object CualEvento, object TipoSimulacro, object FechaHoraInicial, object FechaHoraFinal, object TotalPersonasEvacuar, object Judiciales, object Contratistas, object Visitantes, object OtrosEvacuar, object UbicacionPuntoEncuentro, object COE, object BrigadaEmergencia, object CoordinadorEvacuacion, object ApoyoExterno, object AlarmaEmergencia, object Radios, object Botiquin, object Extintor, object Gabinete, object Camilla, object PaletaEvacuacion, object PaletaPareSiga, object Megafono, object ListadoPersonal, object KitDerrames, object OtrosTecnicos, object DuracionEstimada)
		{
			// Built before anything else, so a null argument throws NullReferenceException here,
			// before any permission check or SQL. DBNull.Value prints as an empty string. Each
			// pair starts with a space, for example " CodRegistro=15 FechaElaboracion=...".
			string str_auditoria = " CodRegistro=" + CodRegistro.ToString() + " FechaElaboracion=" + FechaElaboracion.ToString() + " CodSeccional=" + CodSeccional.ToString() + " CodCiudad=" + CodCiudad.ToString() + " CodEdificio=" + CodEdificio.ToString() + " IdentificacionResponsable=" + IdentificacionResponsable.ToString() + " NombreResponsable=" + NombreResponsable.ToString() + " CargoResponsable=" + CargoResponsable.ToString() + " Objetivos=" + Objetivos.ToString() + " AlcanceSimulacro=" + AlcanceSimulacro.ToString() + " DetalleArea=" + DetalleArea.ToString() + " Pisos=" + Pisos.ToString() + " EventoSimular=" + EventoSimular.ToString() + " CualEvento=" + CualEvento.ToString() + " TipoSimulacro=" + TipoSimulacro.ToString() + " FechaHoraInicial=" + FechaHoraInicial.ToString() + " FechaHoraFinal=" + FechaHoraFinal.ToString() + " TotalPersonasEvacuar=" + TotalPersonasEvacuar.ToString() + " Judiciales=" + Judiciales.ToString() + " Contratistas=" + Contratistas.ToString() + " Visitantes=" + Visitantes.ToString() + " OtrosEvacuar=" + OtrosEvacuar.ToString() + " UbicacionPuntoEncuentro=" + UbicacionPuntoEncuentro.ToString() + " COE=" + COE.ToString() + " BrigadaEmergencia=" + BrigadaEmergencia.ToString() + " CoordinadorEvacuacion=" + CoordinadorEvacuacion.ToString() + " ApoyoExterno=" + ApoyoExterno.ToString() + " AlarmaEmergencia=" + AlarmaEmergencia.ToString() + " Radios=" + Radios.ToString() + " Botiquin=" + Botiquin.ToString() + " Extintor=" + Extintor.ToString() + " Gabinete=" + Gabinete.ToString() + " Camilla=" + Camilla.ToString() + " PaletaEvacuacion=" + PaletaEvacuacion.ToString() + " PaletaPareSiga=" + PaletaPareSiga.ToString() + " Megafono=" + Megafono.ToString() + " ListadoPersonal=" + ListadoPersonal.ToString() + " KitDerrames=" + KitDerrames.ToString() + " OtrosTecnicos=" + OtrosTecnicos.ToString() + " DuracionEstimada=" + DuracionEstimada.ToString();
			// The "I" permission on the planning table is checked before any value is bound or
			// executed.
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACION_TSS", "I");
			// Each value is bound to the placeholder of the same name created in the constructor.
			// Any value not rebound keeps whatever it held from the previous call on this
			// instance.
			this.Motor.ValorParam(this.dcIns, "CodRegistro", CodRegistro);
			this.Motor.ValorParam(this.dcIns, "FechaElaboracion", FechaElaboracion);
			this.Motor.ValorParam(this.dcIns, "CodSeccional", CodSeccional);
			this.Motor.ValorParam(this.dcIns, "CodCiudad", CodCiudad);
			this.Motor.ValorParam(this.dcIns, "CodEdificio", CodEdificio);
			this.Motor.ValorParam(this.dcIns, "IdentificacionResponsable", IdentificacionResponsable);
			this.Motor.ValorParam(this.dcIns, "NombreResponsable", NombreResponsable);
			this.Motor.ValorParam(this.dcIns, "CargoResponsable", CargoResponsable);
			this.Motor.ValorParam(this.dcIns, "Objetivos", Objetivos);
			this.Motor.ValorParam(this.dcIns, "AlcanceSimulacro", AlcanceSimulacro);
			this.Motor.ValorParam(this.dcIns, "DetalleArea", DetalleArea);
			this.Motor.ValorParam(this.dcIns, "Pisos", Pisos);
			this.Motor.ValorParam(this.dcIns, "EventoSimular", EventoSimular);
			this.Motor.ValorParam(this.dcIns, "CualEvento", CualEvento);
			this.Motor.ValorParam(this.dcIns, "TipoSimulacro", TipoSimulacro);
			this.Motor.ValorParam(this.dcIns, "FechaHoraInicial", FechaHoraInicial);
			this.Motor.ValorParam(this.dcIns, "FechaHoraFinal", FechaHoraFinal);
			this.Motor.ValorParam(this.dcIns, "TotalPersonasEvacuar", TotalPersonasEvacuar);
			this.Motor.ValorParam(this.dcIns, "Judiciales", Judiciales);
			this.Motor.ValorParam(this.dcIns, "Contratistas", Contratistas);
			this.Motor.ValorParam(this.dcIns, "Visitantes", Visitantes);
			this.Motor.ValorParam(this.dcIns, "OtrosEvacuar", OtrosEvacuar);
			this.Motor.ValorParam(this.dcIns, "UbicacionPuntoEncuentro", UbicacionPuntoEncuentro);
			this.Motor.ValorParam(this.dcIns, "COE", COE);
			this.Motor.ValorParam(this.dcIns, "BrigadaEmergencia", BrigadaEmergencia);
			this.Motor.ValorParam(this.dcIns, "CoordinadorEvacuacion", CoordinadorEvacuacion);
			this.Motor.ValorParam(this.dcIns, "ApoyoExterno", ApoyoExterno);
			this.Motor.ValorParam(this.dcIns, "AlarmaEmergencia", AlarmaEmergencia);
			this.Motor.ValorParam(this.dcIns, "Radios", Radios);
			this.Motor.ValorParam(this.dcIns, "Botiquin", Botiquin);
			this.Motor.ValorParam(this.dcIns, "Extintor", Extintor);
			this.Motor.ValorParam(this.dcIns, "Gabinete", Gabinete);
			this.Motor.ValorParam(this.dcIns, "Camilla", Camilla);
			this.Motor.ValorParam(this.dcIns, "PaletaEvacuacion", PaletaEvacuacion);
			this.Motor.ValorParam(this.dcIns, "PaletaPareSiga", PaletaPareSiga);
			this.Motor.ValorParam(this.dcIns, "Megafono", Megafono);
			this.Motor.ValorParam(this.dcIns, "ListadoPersonal", ListadoPersonal);
			this.Motor.ValorParam(this.dcIns, "KitDerrames", KitDerrames);
			this.Motor.ValorParam(this.dcIns, "OtrosTecnicos", OtrosTecnicos);
			this.Motor.ValorParam(this.dcIns, "DuracionEstimada", DuracionEstimada);
			// Runs the insert. The audit entry below is written only if this returns without
			// throwing.
			this.Motor.EjecutarNoQuery(this.dcIns);
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACION_TSS", "I", str_auditoria);
			// Child rows are created after the parent row exists, using the same CodRegistro as
			// their CodPlaneacion. With CodRegistro 15, each child gets its own sequence code and
			// CodPlaneacion 15.
			this.InsertarGuion(CodRegistro);
			this.InsertarEvaluacion(CodRegistro);
			this.InsertarInforme(CodRegistro);
		}

		/// <summary>
		/// Creates one SIMULACROGUION_TSS row linked to the given planning code. Its own record
		/// code is drawn from a sequence.
		/// </summary>
		public void InsertarGuion(object CodPlaneacion)
		{
			// ValorSecuencia supplies the new record code, which is converted to text. That text
			// is used both in the audit entry and as the bound parameter value.
			string Secuencia = this.Motor.ValorSecuencia("SIMULACROGUION_TSS").ToString();
			string str_auditoria = " CodRegistro=" + Secuencia.ToString() + " CodPlaneacion=" + CodPlaneacion.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROGUION_TSS", "I");
			// The code is bound as a string. The database or provider must accept that for the
			// CodRegistro column.
			this.Motor.ValorParam(this.dcInsGuion, "CodRegistro", Secuencia);
			this.Motor.ValorParam(this.dcInsGuion, "CodPlaneacion", CodPlaneacion);
			this.Motor.EjecutarNoQuery(this.dcInsGuion);
			this.Motor.Auditoria.Pista("SO", "SIMULACROGUION_TSS", "I", str_auditoria);
		}

		/// <summary>
		/// Creates one SIMULACROEVALUACION_TSS row linked to the given planning code. It uses a
		/// sequence value as the row's own code and audits under the evaluation table's name.
		/// </summary>
		public void InsertarEvaluacion(object CodPlaneacion)
		{
			string Secuencia = this.Motor.ValorSecuencia("SIMULACROGUION_TSS").ToString();
			string str_auditoria = " CodRegistro=" + Secuencia.ToString() + " CodPlaneacion=" + CodPlaneacion.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROEVALUACION_TSS", "I");
			this.Motor.ValorParam(this.dcInsEvaluacion, "CodRegistro", Secuencia);
			this.Motor.ValorParam(this.dcInsEvaluacion, "CodPlaneacion", CodPlaneacion);
			this.Motor.EjecutarNoQuery(this.dcInsEvaluacion);
			this.Motor.Auditoria.Pista("SO", "SIMULACROEVALUACION_TSS", "I", str_auditoria);
		}

		/// <summary>
		/// Creates one SIMULACROINFORME_TSS row linked to the given planning code. Its code comes
		/// from the SIMULACROINFORME_TSS sequence, and it is audited under that table.
		/// </summary>
		public void InsertarInforme(object CodPlaneacion)
		{
			string Secuencia = this.Motor.ValorSecuencia("SIMULACROINFORME_TSS").ToString();
			string str_auditoria = " CodRegistro=" + Secuencia.ToString() + " CodPlaneacion=" + CodPlaneacion.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROINFORME_TSS", "I");
			this.Motor.ValorParam(this.dcInsInforme, "CodRegistro", Secuencia);
			this.Motor.ValorParam(this.dcInsInforme, "CodPlaneacion", CodPlaneacion);
			this.Motor.EjecutarNoQuery(this.dcInsInforme);
			this.Motor.Auditoria.Pista("SO", "SIMULACROINFORME_TSS", "I", str_auditoria);
		}

		/// <summary>
		/// Overwrites every non-key column of the planning row identified by CodRegistro with the
		/// given values. The child tables are not touched.
		/// </summary>
		public void Actualizar(object CodRegistro, object FechaElaboracion, object CodSeccional, object CodCiudad, object CodEdificio, object IdentificacionResponsable, object NombreResponsable, object CargoResponsable, object Objetivos, object AlcanceSimulacro, object DetalleArea, object Pisos, object EventoSimular, object CualEvento, object TipoSimulacro, object FechaHoraInicial, object FechaHoraFinal, object TotalPersonasEvacuar, object Judiciales, object Contratistas, object Visitantes, object OtrosEvacuar, object UbicacionPuntoEncuentro, object COE, object BrigadaEmergencia, object CoordinadorEvacuacion, object ApoyoExterno, object AlarmaEmergencia, object Radios, object Botiquin, object Extintor, object Gabinete, object Camilla, object PaletaEvacuacion, object PaletaPareSiga, object Megafono, object ListadoPersonal, object KitDerrames, object OtrosTecnicos, object DuracionEstimada)
		{
			// As in Insertar, a null argument fails here, before the permission check or the
			// update runs.
			string str_auditoria = " CodRegistro=" + CodRegistro.ToString() + " FechaElaboracion=" + FechaElaboracion.ToString() + " CodSeccional=" + CodSeccional.ToString() + " CodCiudad=" + CodCiudad.ToString() + " CodEdificio=" + CodEdificio.ToString() + " IdentificacionResponsable=" + IdentificacionResponsable.ToString() + " NombreResponsable=" + NombreResponsable.ToString() + " CargoResponsable=" + CargoResponsable.ToString() + " Objetivos=" + Objetivos.ToString() + " AlcanceSimulacro=" + AlcanceSimulacro.ToString() + " DetalleArea=" + DetalleArea.ToString() + " Pisos=" + Pisos.ToString() + " EventoSimular=" + EventoSimular.ToString() + " CualEvento=" + CualEvento.ToString() + " TipoSimulacro=" + TipoSimulacro.ToString() + " FechaHoraInicial=" + FechaHoraInicial.ToString() + " FechaHoraFinal=" + FechaHoraFinal.ToString() + " TotalPersonasEvacuar=" + TotalPersonasEvacuar.ToString() + " Judiciales=" + Judiciales.ToString() + " Contratistas=" + Contratistas.ToString() + " Visitantes=" + Visitantes.ToString() + " OtrosEvacuar=" + OtrosEvacuar.ToString() + " UbicacionPuntoEncuentro=" + UbicacionPuntoEncuentro.ToString() + " COE=" + COE.ToString() + " BrigadaEmergencia=" + BrigadaEmergencia.ToString() + " CoordinadorEvacuacion=" + CoordinadorEvacuacion.ToString() + " ApoyoExterno=" + ApoyoExterno.ToString() + " AlarmaEmergencia=" + AlarmaEmergencia.ToString() + " Radios=" + Radios.ToString() + " Botiquin=" + Botiquin.ToString() + " Extintor=" + Extintor.ToString() + " Gabinete=" + Gabinete.ToString() + " Camilla=" + Camilla.ToString() + " PaletaEvacuacion=" + PaletaEvacuacion.ToString() + " PaletaPareSiga=" + PaletaPareSiga.ToString() + " Megafono=" + Megafono.ToString() + " ListadoPersonal=" + ListadoPersonal.ToString() + " KitDerrames=" + KitDerrames.ToString() + " OtrosTecnicos=" + OtrosTecnicos.ToString() + " DuracionEstimada=" + DuracionEstimada.ToString();
			// Update requires the "U" permission on the planning table.
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACION_TSS", "U");
			// This value is meant for the WHERE-clause placeholder, which the constructor
			// registered as CODREGISTRO.
			this.Motor.ValorParam(this.dcUpd, "CodRegistro", CodRegistro);
			this.Motor.ValorParam(this.dcUpd, "FechaElaboracion", FechaElaboracion);
			this.Motor.ValorParam(this.dcUpd, "CodSeccional", CodSeccional);
			this.Motor.ValorParam(this.dcUpd, "CodCiudad", CodCiudad);
			this.Motor.ValorParam(this.dcUpd, "CodEdificio", CodEdificio);
			this.Motor.ValorParam(this.dcUpd, "IdentificacionResponsable", IdentificacionResponsable);
			this.Motor.ValorParam(this.dcUpd, "NombreResponsable", NombreResponsable);
			this.Motor.ValorParam(this.dcUpd, "CargoResponsable", CargoResponsable);
			this.Motor.ValorParam(this.dcUpd, "Objetivos", Objetivos);
			this.Motor.ValorParam(this.dcUpd, "AlcanceSimulacro", AlcanceSimulacro);
			this.Motor.ValorParam(this.dcUpd, "DetalleArea", DetalleArea);
			this.Motor.ValorParam(this.dcUpd, "Pisos", Pisos);
			this.Motor.ValorParam(this.dcUpd, "EventoSimular", EventoSimular);
			this.Motor.ValorParam(this.dcUpd, "CualEvento", CualEvento);
			this.Motor.ValorParam(this.dcUpd, "TipoSimulacro", TipoSimulacro);
			this.Motor.ValorParam(this.dcUpd, "FechaHoraInicial", FechaHoraInicial);
			this.Motor.ValorParam(this.dcUpd, "FechaHoraFinal", FechaHoraFinal);
			this.Motor.ValorParam(this.dcUpd, "TotalPersonasEvacuar", TotalPersonasEvacuar);
			this.Motor.ValorParam(this.dcUpd, "Judiciales", Judiciales);
			this.Motor.ValorParam(this.dcUpd, "Contratistas", Contratistas);
			this.Motor.ValorParam(this.dcUpd, "Visitantes", Visitantes);
			this.Motor.ValorParam(this.dcUpd, "OtrosEvacuar", OtrosEvacuar);
			this.Motor.ValorParam(this.dcUpd, "UbicacionPuntoEncuentro", UbicacionPuntoEncuentro);
			this.Motor.ValorParam(this.dcUpd, "COE", COE);
			this.Motor.ValorParam(this.dcUpd, "BrigadaEmergencia", BrigadaEmergencia);
			this.Motor.ValorParam(this.dcUpd, "CoordinadorEvacuacion", CoordinadorEvacuacion);
			this.Motor.ValorParam(this.dcUpd, "ApoyoExterno", ApoyoExterno);
			this.Motor.ValorParam(this.dcUpd, "AlarmaEmergencia", AlarmaEmergencia);
			this.Motor.ValorParam(this.dcUpd, "Radios", Radios);
			this.Motor.ValorParam(this.dcUpd, "Botiquin", Botiquin);
			this.Motor.ValorParam(this.dcUpd, "Extintor", Extintor);
			this.Motor.ValorParam(this.dcUpd, "Gabinete", Gabinete);
			this.Motor.ValorParam(this.dcUpd, "Camilla", Camilla);
			this.Motor.ValorParam(this.dcUpd, "PaletaEvacuacion", PaletaEvacuacion);
			this.Motor.ValorParam(this.dcUpd, "PaletaPareSiga", PaletaPareSiga);
			this.Motor.ValorParam(this.dcUpd, "Megafono", Megafono);
			this.Motor.ValorParam(this.dcUpd, "ListadoPersonal", ListadoPersonal);
			this.Motor.ValorParam(this.dcUpd, "KitDerrames", KitDerrames);
			this.Motor.ValorParam(this.dcUpd, "OtrosTecnicos", OtrosTecnicos);
			this.Motor.ValorParam(this.dcUpd, "DuracionEstimada", DuracionEstimada);
			// If no row has the given code, the update changes nothing. This method does not check
			// the affected-row count.
			this.Motor.EjecutarNoQuery(this.dcUpd);
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACION_TSS", "U", str_auditoria);
		}

		/// <summary>
		/// Loads the planning row with the given code into dsPrincipal, where DataSource exposes
		/// it.
		/// </summary>
		public void Seleccionar(decimal CodRegistro)
		{
			string str_auditoria = " CodRegistro=" + CodRegistro.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACION_TSS", "S");
			// Binding on dcSel is enough, because daDatos was created around dcSel in the
			// constructor.
			this.Motor.ValorParam(this.dcSel, "CodRegistro", CodRegistro);
			// CargarDatos fills the SIMULACROPLANEACION_TSS table in dsPrincipal, and DataSource
			// reads that same table. The audit entry is written after the load.
			this.Motor.CargarDatos(this.dsPrincipal, this.daDatos, "SIMULACROPLANEACION_TSS");
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACION_TSS", "S", str_auditoria);
		}

		/// <summary>
		/// Deletes the planning row, then all script, evaluation and report rows whose
		/// CODPLANEACION equals the given code.
		/// </summary>
		public void Borrar(decimal CodRegistro)
		{
			string str_auditoria = " CodRegistro=" + CodRegistro.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACION_TSS", "D");
			this.Motor.ValorParam(this.dcDel, "CodRegistro", CodRegistro);
			// The parent row is deleted and audited before the children. If a child delete throws,
			// the planning row has already been removed by this method.
			this.Motor.EjecutarNoQuery(this.dcDel);
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACION_TSS", "D", str_auditoria);
			// Each child delete checks its own table's "D" permission and writes its own audit
			// entry.
			this.BorrarGuion(CodRegistro);
			this.BorrarEvaluacion(CodRegistro);
			this.BorrarInforme(CodRegistro);
		}

		/// <summary>
		/// Removes every SIMULACROGUION_TSS row whose CODPLANEACION matches the argument. A code
		/// with no matching rows deletes nothing.
		/// </summary>
		public void BorrarGuion(decimal CodRegistro)
		{
			string str_auditoria = " CodRegistro=" + CodRegistro.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROGUION_TSS", "D");
			// The bound name matches the CODREGISTRO placeholder, which the SQL compares with
			// CODPLANEACION.
			this.Motor.ValorParam(this.dcDelGuion, "CodRegistro", CodRegistro);
			this.Motor.EjecutarNoQuery(this.dcDelGuion);
			this.Motor.Auditoria.Pista("SO", "SIMULACROGUION_TSS", "D", str_auditoria);
		}

		/// <summary>
		/// Removes every SIMULACROEVALUACION_TSS row whose CODPLANEACION matches the argument,
		/// after checking that table's "D" permission.
		/// </summary>
		public void BorrarEvaluacion(decimal CodRegistro)
		{
			string str_auditoria = " CodRegistro=" + CodRegistro.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROEVALUACION_TSS", "D");
			this.Motor.ValorParam(this.dcDelEvaluacion, "CodRegistro", CodRegistro);
			this.Motor.EjecutarNoQuery(this.dcDelEvaluacion);
			this.Motor.Auditoria.Pista("SO", "SIMULACROEVALUACION_TSS", "D", str_auditoria);
		}

		/// <summary>
		/// Removes every SIMULACROINFORME_TSS row whose CODPLANEACION matches the argument, after
		/// checking that table's "D" permission.
		/// </summary>
		public void BorrarInforme(decimal CodRegistro)
		{
			string str_auditoria = " CodRegistro=" + CodRegistro.ToString();
			this.Motor.Seguridad.Permiso("SIMULACROINFORME_TSS", "D");
			this.Motor.ValorParam(this.dcDelInforme, "CodRegistro", CodRegistro);
			this.Motor.EjecutarNoQuery(this.dcDelInforme);
			this.Motor.Auditoria.Pista("SO", "SIMULACROINFORME_TSS", "D", str_auditoria);
		}

		/// <summary>
		/// Builds and returns a new command whose text holds only filter conditions, each starting
		/// with " AND". Nothing is executed here.
		/// </summary>
		public System.Data.IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
		{
			System.Data.IDbCommand LsCmBQry;
			// A fresh command is created on the shared connection for each call. It is not stored
			// in a field, so the returned command belongs to the caller.
			LsCmBQry = this.Motor.CrearCommand(this.cnBD);
			{
				// An argument is skipped when its text is empty, which includes DBNull.Value. A
				// null argument throws on ToString. For example, with "3", "" and "7", the text
				// becomes " AND CODEMPRESA = <param> AND <CODEDIFICIO condition>".
				if (CodSeccional.ToString() != "")
				{
					// The value given as CodSeccional is compared for equality with the CODEMPRESA
					// column, through a parameter carrying its text.
					LsCmBQry.CommandText = LsCmBQry.CommandText + " AND CODEMPRESA = " + this.Motor.CrearParam(LsCmBQry, "CODEMPRESA", CodSeccional.ToString());
				}
				if (CodCiudad.ToString() != "")
				{
					// City and building go through Motor.Sql.DividirParaLike, which receives the
					// command and returns the condition text appended here.
					LsCmBQry.CommandText = LsCmBQry.CommandText + " AND " + this.Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", LsCmBQry);
				}
				if (CodEdificio.ToString() != "")
				{
					LsCmBQry.CommandText = LsCmBQry.CommandText + " AND " + this.Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODEDIFICIO", LsCmBQry);
				}
				// With all three arguments empty, the returned command has empty CommandText.
				return LsCmBQry;
			}
		}

		/// <summary>
		/// Returns the table named Filtro from the public dsFiltro data set.
		/// </summary>
		public System.Data.DataTable DataSourceFiltro
		{
			get
			{
				return this.dsFiltro.Tables["Filtro"];
			}
		}

		/// <summary>
		/// The planning table loaded by Seleccionar. It is looked up by name in dsPrincipal on each
		/// access.
		/// </summary>
		public System.Data.DataTable DataSource
		{
			get
			{
				return this.dsPrincipal.Tables["SIMULACROPLANEACION_TSS"];
			}
		}

		/// <summary>
		/// Inserts one activity row for a drill with every value supplied by the caller, including
		/// CODREGISTRO. No sequence is used here.
		/// </summary>
		public void InsertarActividad(object oCodigoRegistro, object oCodigoSimulacro, object oOrden, object oActividad, object oIdentificacionResponsable, object oNombreResponsable, object oFecha)
		{
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACIONACT_TSS ", "I");
			// The command is shared with three other methods, so parameters from the previous
			// statement must be removed before CrearParam adds new ones.
			this.dcInsDatos.Parameters.Clear();
			// CrearParam here takes the value as well, so each placeholder is created and filled
			// in one step. No separate ValorParam call is needed.
			this.dcInsDatos.CommandText = "INSERT INTO SIMULACROPLANEACIONACT_TSS " + " (CODREGISTRO, CODSIMULACRO, ORDEN, ACTIVIDAD, IDENTIFICACIONRESPONSABLE, NOMBRERESPONSABLE, FECHAACTIVIDAD) " + " VALUES (" + this.Motor.CrearParam(this.dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + this.Motor.CrearParam(this.dcInsDatos, "CODSIMULACRO", oCodigoSimulacro) + ", " + this.Motor.CrearParam(this.dcInsDatos, "ORDEN", oOrden) + ", " + this.Motor.CrearParam(this.dcInsDatos, "ACTIVIDAD", oActividad) + ", " + this.Motor.CrearParam(this.dcInsDatos, "IDENTIFICACIONRESPONSABLE", oIdentificacionResponsable) + ", " + this.Motor.CrearParam(this.dcInsDatos, "NOMBRERESPONSABLE", oNombreResponsable) + ", " + this.Motor.CrearParam(this.dcInsDatos, "FECHAACTIVIDAD", oFecha) + ")";
			this.Motor.EjecutarNoQuery(this.dcInsDatos);
			// Unlike Insertar, the audit text is built only after the statement has run. The
			// actual ACTIVIDAD value is logged under the label CODACTIVIDAD.
			string str_auditoria = string.Format("CODREGISTRO={0},CODSIMULACRO={1},ORDEN={2},CODACTIVIDAD={3},IDENTIFICACIONRESPONSABLE={4},NOMBRERESPONSABLE={5},FECHAACTIVIDAD={6}", oCodigoRegistro.ToString(), oCodigoSimulacro.ToString(), oOrden.ToString(), oActividad.ToString(), oIdentificacionResponsable.ToString(), oNombreResponsable.ToString(), oFecha.ToString());
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACIONACT_TSS ", "I", str_auditoria);
		}

		/// <summary>
		/// Loads every activity whose CODSIMULACRO equals the argument into dsPrincipal's
		/// SIMULACROPLANEACIONACT_TSS table.
		/// </summary>
		public void CargarActividad(decimal oCodigoLista)
		{
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACIONACT_TSS", "S");
			// CargarRol rewrites the same command, so old parameters are cleared before the new
			// placeholder is added.
			this.dcSelFechas.Parameters.Clear();
			// Rows come back sorted by ORDEN. For example, orders 3, 1 and 2 load as 1, 2, 3. The
			// ACTIVIDAD column is returned under the alias Actividad.
			this.dcSelFechas.CommandText = "SELECT t1.CODREGISTRO, t1.CODSIMULACRO, t1.ORDEN, t1.ACTIVIDAD Actividad, t1.IDENTIFICACIONRESPONSABLE, t1.NOMBRERESPONSABLE, t1.FECHAACTIVIDAD\r\n\t\t\t\tfrom  SIMULACROPLANEACIONACT_TSS t1\t\t\t\t\r\n                where CODSIMULACRO = " + this.Motor.CrearParam(this.dcSelFechas, "CODSIMULACRO", oCodigoLista) + "\r\n\t\t\t\tORDER BY t1.ORDEN";
			// daDatosFecha wraps dcSelFechas. It therefore runs the text just set and fills the
			// table name given here.
			this.Motor.CargarDatos(this.dsPrincipal, this.daDatosFecha, "SIMULACROPLANEACIONACT_TSS");
		}

		/// <summary>
		/// The activity table loaded by CargarActividad, looked up by name in dsPrincipal.
		/// </summary>
		public System.Data.DataTable DataSourceActividad
		{
			get
			{
				return this.dsPrincipal.Tables["SIMULACROPLANEACIONACT_TSS"];
			}
		}

		/// <summary>
		/// Deletes the activity row whose CODREGISTRO matches the argument, reusing dcInsDatos.
		/// </summary>
		public void EliminarActividad(object oCodRegistro)
		{
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACIONACT_TSS ", "D");
			this.dcInsDatos.Parameters.Clear();
			// Text and parameters are rebuilt from scratch, because the last use of dcInsDatos may
			// have been a different insert or delete.
			this.dcInsDatos.CommandText = "DELETE FROM SIMULACROPLANEACIONACT_TSS " + " WHERE CODREGISTRO = " + this.Motor.CrearParam(this.dcInsDatos, "CODREGISTRO", oCodRegistro);
			this.Motor.EjecutarNoQuery(this.dcInsDatos);
			string str_auditoria = string.Format("CODCONDICION={0}", oCodRegistro.ToString());
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACIONACT_TSS ", "D", str_auditoria);
		}

		/// <summary>
		/// Inserts one role row for a drill, with every column value, including CODREGISTRO,
		/// supplied by the caller.
		/// </summary>
		public void InsertarRol(object oCodigoRegistro, object oCodSimulacro, object oIdentificacion, object oNombre, object oCargo, object oRol)
		{
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACIONROL_TSS ", "I");
			this.dcInsDatos.Parameters.Clear();
			// This follows the same rebuild-and-bind pattern as InsertarActividad, but with six
			// columns.
			this.dcInsDatos.CommandText = "INSERT INTO SIMULACROPLANEACIONROL_TSS " + " (CODREGISTRO, CODSIMULACRO, IDENTIFICACION, NOMBRE, CARGO, ROL) " + " VALUES (" + this.Motor.CrearParam(this.dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + this.Motor.CrearParam(this.dcInsDatos, "CODSIMULACRO", oCodSimulacro) + ", " + this.Motor.CrearParam(this.dcInsDatos, "IDENTIFICACION", oIdentificacion) + ", " + this.Motor.CrearParam(this.dcInsDatos, "NOMBRE", oNombre) + ", " + this.Motor.CrearParam(this.dcInsDatos, "CARGO", oCargo) + ", " + this.Motor.CrearParam(this.dcInsDatos, "ROL", oRol) + ")";
			this.Motor.EjecutarNoQuery(this.dcInsDatos);
			string str_auditoria = string.Format("CODREGISTRO={0},CODSIMULACRO={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4},ROL={5}", oCodigoRegistro.ToString(), oCodSimulacro.ToString(), oIdentificacion.ToString(), oNombre.ToString(), oCargo.ToString(), oRol.ToString());
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACIONROL_TSS ", "I", str_auditoria);
		}

		/// <summary>
		/// Loads every role row for the given CODSIMULACRO into dsPrincipal's
		/// SIMULACROPLANEACIONROL_TSS table.
		/// </summary>
		public void CargarRol(decimal oCodigoLista)
		{
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACIONROL_TSS", "S");
			this.dcSelFechas.Parameters.Clear();
			// This query has no ORDER BY, so role rows arrive in whatever order the database
			// returns them.
			this.dcSelFechas.CommandText = "SELECT CODREGISTRO, CODSIMULACRO, IDENTIFICACION, NOMBRE, CARGO, ROL\r\n\t\t\t\tfrom  SIMULACROPLANEACIONROL_TSS\r\n                where CODSIMULACRO = " + this.Motor.CrearParam(this.dcSelFechas, "CODSIMULACRO", oCodigoLista);
			this.Motor.CargarDatos(this.dsPrincipal, this.daDatosFecha, "SIMULACROPLANEACIONROL_TSS");
		}

		/// <summary>
		/// The role table loaded by CargarRol, looked up by name in dsPrincipal.
		/// </summary>
		public System.Data.DataTable DataSourceRol
		{
			get
			{
				return this.dsPrincipal.Tables["SIMULACROPLANEACIONROL_TSS"];
			}
		}

		/// <summary>
		/// Deletes the role row whose CODREGISTRO matches the argument, reusing the shared
		/// dcInsDatos command.
		/// </summary>
		public void EliminarRol(object oCodRegistro)
		{
			this.Motor.Seguridad.Permiso("SIMULACROPLANEACIONROL_TSS ", "D");
			this.dcInsDatos.Parameters.Clear();
			// Clearing the parameters just before this line ensures CODREGISTRO is the only
			// parameter on the command.
			this.dcInsDatos.CommandText = "DELETE FROM SIMULACROPLANEACIONROL_TSS " + " WHERE CODREGISTRO = " + this.Motor.CrearParam(this.dcInsDatos, "CODREGISTRO", oCodRegistro);
			this.Motor.EjecutarNoQuery(this.dcInsDatos);
			string str_auditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			this.Motor.Auditoria.Pista("SO", "SIMULACROPLANEACIONROL_TSS ", "D", str_auditoria);
		}
	}
}
