/*
 * Reads and writes infrastructure survey records in PESVINFRAESTRUCTURA_TSS, and the attachment
 * and incident rows kept in PESVINFRAESTRUCTURAARC_TSS and PESVINFRAESTRUCTURAACC_TSS, using only
 * the IDb interfaces that Motor hands out. The constructor prepares the main insert, update,
 * soft-delete and select commands once, so Insertar, Actualizar, Borrar and Seleccionar only bind
 * values and run them. The attachment and incident methods instead rewrite two shared commands,
 * dcInsDatos and dcSelFechas, on every call. Each operation first asks Motor.Seguridad for
 * permission, and every write, as well as Seleccionar, then records a trail through
 * Motor.Auditoria once the command has run. Loaded rows land in dsPrincipal and are read back
 * through the DataSource properties, while CargarFiltro returns a separate command that carries
 * only extra WHERE conditions.
 */
using System.Data;
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD {
	/// <summary>
	/// The Motor used throughout is a BaseBD member set up by the base constructor from MotorBD,
	/// and every database call in this class goes through it.
	/// </summary>
	public class PESVInfraestructuraBD: BaseBD {
		/// <summary>
		/// Holds each table this class loads, keyed by table name: PESVINFRAESTRUCTURA_TSS from
		/// Seleccionar, PESVINFRAESTRUCTURAARC_TSS from CargarDocumento and
		/// PESVINFRAESTRUCTURAACC_TSS from CargarIncidencias. The DataSource properties read it
		/// back by those same names.
		/// </summary>
		private PESVInfraestructuraDs dsPrincipal;
		/// <summary>
		/// Prepared once in the constructor with fixed text and named parameters. Insertar only
		/// assigns values to it, so the SQL and the parameter names must stay in step with the
		/// ValorParam calls there.
		/// </summary>
		private IDbCommand dcIns;
		/// <summary>
		/// Shared by InsertarDocumento, EliminarDocumento, InsertarIncidencia and
		/// EliminarDocumentoACC. Each of them clears its parameters and replaces its text before
		/// running it, so nothing from one call carries into the next.
		/// </summary>
		private IDbCommand dcInsDatos;
		/// <summary>
		/// Built once in the constructor; Actualizar binds every value on each call.
		/// </summary>
		private IDbCommand dcUpd;
		/// <summary>
		/// Although it serves as the delete command, it runs an UPDATE that sets ACTIVO to 0, as
		/// set in the constructor.
		/// </summary>
		private IDbCommand dcDel;
		/// <summary>
		/// Keyed select for one survey record. daDatos wraps it, so Seleccionar fills dsPrincipal
		/// by setting its key and loading through that adapter.
		/// </summary>
		private IDbCommand dcSel;
		/// <summary>
		/// Rewritten by both CargarDocumento and CargarIncidencias. daDatosFecha runs whichever
		/// text was set last, so each method sets the text immediately before its load.
		/// </summary>
		private IDbCommand dcSelFechas;
		private IDbCommand dcSelCC;
		private IDbCommand dcSelGeneral;
		private IDbCommand dcSelFiltro;
		/// <summary>
		/// One connection shared by every command made here, including the ones CargarFiltro
		/// creates. The class never opens or closes it directly; the execute and load calls receive
		/// only a command or an adapter.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Adapter over dcSel, used by Seleccionar to fill dsPrincipal.
		/// </summary>
		private IDbDataAdapter daDatos;
		/// <summary>
		/// Adapter over dcSelFechas, created once and reused for both the attachment load and the
		/// incident load.
		/// </summary>
		private IDbDataAdapter daDatosFecha;
		private IDbDataAdapter daDatosCC;
		private IDbDataAdapter daFiltro;
		private IDbDataAdapter daSelGeneral;
		
		
		/// <summary>
		/// Nothing in this class assigns it. DataSourceFiltro reads its Filtro table, so a caller
		/// has to place a DataSet here first, or that property throws NullReferenceException.
		/// </summary>
		public DataSet dsFiltro;
			
	/// <summary>
	/// Creates the shared connection, then each command on it, then the adapters over the select
	/// commands, and last the fixed SQL texts. Each command is handed to CrearParam while its text
	/// is built, so the placeholders and the parameter names that later ValorParam calls look up
	/// are set once here and reused on every call.
	/// </summary>
	public PESVInfraestructuraBD(Motor MotorBD):base(MotorBD){
		dsPrincipal = new PESVInfraestructuraDs();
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
		// Activo is written as the literal 1 rather than as a parameter, so every new record
		// starts active; Borrar later sets it to 0, and CargarFiltro filters on it. The column
		// list and the CrearParam sequence run in the same order, which pairs each placeholder
		// with its column. A new column must therefore go into both lists at the same position and
		// also get a matching ValorParam call in Insertar.
		dcIns.CommandText="Insert into PESVINFRAESTRUCTURA_TSS(CodRegistro, FechaDiligenciamiento, CodSeccional, CodCiudad, " +
"CodEdificio, AreaPredio, AreaConstruida, NumeroSotanos, NumeroSemisotanos, ZonaParqueaderos, PlanoParqueaderos, " +
"PlanAccion, PeatonalCantPersonal, CarroCantPersonal, MotosCantPersonal, BicicletaCantPersonal, PeatonalAcIndependiente, " +
"CarroAcIndependiente, BicicletaAcIndependiente, PeatonalCircIndependiente, CarroCircIndependiente, " +
"BicicletaCircIndependiente, PeatonalCircDemarcadas, CarroCircDemarcadas, BicicletaCircDemarcadas, CarroEstIndependiente, MotoEstIndependiente, " +
"BicicletaEstIndependiente, PeatonalEstDemarcado, CarroEstDemarcado, MotoEstDemarcado, BicicletaEstDemarcado, PeatonalSenalizacion, " +
"CarroSenalizacion, MotoSenalizacion, BicicletaSenalizacion, CarroVelMaxima, MotoVelMaxima, PeatonalIluminacion, CarroIluminacion, " +
"BicicletaIluminacion, PeatonalControlAcceso, CarroControlAcceso, BicicletaControlAcceso, PeatonalReductores, CarroReductores, " +
"BicicletaReductores, Mantenimiento, MantenimientoRequiere, AplicaEstudioRuta, CumpleEstudioRuta, CumpleAccionPrevencion, CumplePlanificaPersonal, " +
"AplicaAplicaHorarios, CumpleAplicaHorarios, AplicaApoyoTecnologico, CumpleApoyoTecnologico, CumpleMecanismoSocializacion, " +
"CumpleMecanismosEspeciales, CumpleRequisitos, IdentificacionDiligencia, NombreDiligencia, CargoDiligencia, IdentificacionAprueba, " +
"NombreAprueba, CargoAprueba, TelefonoContacto, CorreoContacto, PeatonalReductoresCuenta, CarroReductoresCuenta, BicicletaReductoresCuenta, " +
"Tipo, OtroTipo, Activo) values(" +
Motor.CrearParam(dcIns, "CodRegistro") + "," + Motor.CrearParam(dcIns, "FechaDiligenciamiento") + "," + Motor.CrearParam(dcIns, "CodSeccional") + "," + Motor.CrearParam(dcIns, "CodCiudad") + "," + Motor.CrearParam(dcIns, "CodEdificio") + "," +
Motor.CrearParam(dcIns, "AreaPredio") + "," + Motor.CrearParam(dcIns, "AreaConstruida") + "," + Motor.CrearParam(dcIns, "NumeroSotanos") + "," + Motor.CrearParam(dcIns, "NumeroSemisotanos") + "," + Motor.CrearParam(dcIns, "ZonaParqueaderos") + "," +
Motor.CrearParam(dcIns, "PlanoParqueaderos") + "," + Motor.CrearParam(dcIns, "PlanAccion") + "," + Motor.CrearParam(dcIns, "PeatonalCantPersonal") + "," + Motor.CrearParam(dcIns, "CarroCantPersonal") + "," + Motor.CrearParam(dcIns, "MotosCantPersonal") + "," +
Motor.CrearParam(dcIns, "BicicletaCantPersonal") + "," + Motor.CrearParam(dcIns, "PeatonalAcIndependiente") + "," + Motor.CrearParam(dcIns, "CarroAcIndependiente") + "," + Motor.CrearParam(dcIns, "BicicletaAcIndependiente") + "," + Motor.CrearParam(dcIns, "PeatonalCircIndependiente") + "," +
Motor.CrearParam(dcIns, "CarroCircIndependiente") + "," + Motor.CrearParam(dcIns, "BicicletaCircIndependiente") + "," + Motor.CrearParam(dcIns, "PeatonalCircDemarcadas") + "," + Motor.CrearParam(dcIns, "CarroCircDemarcadas") + "," + Motor.CrearParam(dcIns, "BicicletaCircDemarcadas") + "," + 
Motor.CrearParam(dcIns, "CarroEstIndependiente") + "," + Motor.CrearParam(dcIns, "MotoEstIndependiente") + "," + Motor.CrearParam(dcIns, "BicicletaEstIndependiente") + "," + Motor.CrearParam(dcIns, "PeatonalEstDemarcado") + "," + Motor.CrearParam(dcIns, "CarroEstDemarcado") + "," +
Motor.CrearParam(dcIns, "MotoEstDemarcado") + "," + Motor.CrearParam(dcIns, "BicicletaEstDemarcado") + "," + Motor.CrearParam(dcIns, "PeatonalSenalizacion") + "," + Motor.CrearParam(dcIns, "CarroSenalizacion") + "," + Motor.CrearParam(dcIns, "MotoSenalizacion") + "," +
Motor.CrearParam(dcIns, "BicicletaSenalizacion") + "," + Motor.CrearParam(dcIns, "CarroVelMaxima") + "," + Motor.CrearParam(dcIns, "MotoVelMaxima") + "," + Motor.CrearParam(dcIns, "PeatonalIluminacion") + "," + Motor.CrearParam(dcIns, "CarroIluminacion") + "," +
Motor.CrearParam(dcIns, "BicicletaIluminacion") + "," + Motor.CrearParam(dcIns, "PeatonalControlAcceso") + "," + Motor.CrearParam(dcIns, "CarroControlAcceso") + "," + Motor.CrearParam(dcIns, "BicicletaControlAcceso") + "," + Motor.CrearParam(dcIns, "PeatonalReductores") + "," +
Motor.CrearParam(dcIns, "CarroReductores") + "," + Motor.CrearParam(dcIns, "BicicletaReductores") + "," + Motor.CrearParam(dcIns, "Mantenimiento") + "," + Motor.CrearParam(dcIns, "MantenimientoRequiere") + "," + Motor.CrearParam(dcIns, "AplicaEstudioRuta") + "," +
Motor.CrearParam(dcIns, "CumpleEstudioRuta") + "," + Motor.CrearParam(dcIns, "CumpleAccionPrevencion") + "," + Motor.CrearParam(dcIns, "CumplePlanificaPersonal") + "," + Motor.CrearParam(dcIns, "AplicaAplicaHorarios") + "," + Motor.CrearParam(dcIns, "CumpleAplicaHorarios") + "," +
Motor.CrearParam(dcIns, "AplicaApoyoTecnologico") + "," + Motor.CrearParam(dcIns, "CumpleApoyoTecnologico") + "," + Motor.CrearParam(dcIns, "CumpleMecanismoSocializacion") + "," + Motor.CrearParam(dcIns, "CumpleMecanismosEspeciales") + "," + Motor.CrearParam(dcIns, "CumpleRequisitos") + "," +
Motor.CrearParam(dcIns, "IdentificacionDiligencia") + "," + Motor.CrearParam(dcIns, "NombreDiligencia") + "," + Motor.CrearParam(dcIns, "CargoDiligencia") + "," + Motor.CrearParam(dcIns, "IdentificacionAprueba") + "," + Motor.CrearParam(dcIns, "NombreAprueba") + "," + 
Motor.CrearParam(dcIns, "CargoAprueba") + "," + Motor.CrearParam(dcIns, "TelefonoContacto") + "," + Motor.CrearParam(dcIns, "CorreoContacto") + "," + Motor.CrearParam(dcIns, "PeatonalReductoresCuenta") + "," + Motor.CrearParam(dcIns, "CarroReductoresCuenta") + "," +
Motor.CrearParam(dcIns, "BicicletaReductoresCuenta") + "," + Motor.CrearParam(dcIns, "Tipo") + "," + Motor.CrearParam(dcIns, "OtroTipo") + ", 1)";
		// Sets every data column except the key and Activo, so an update never changes whether a
		// record is active or hidden. CODREGISTRO appears only in the WHERE clause and selects the
		// single row to overwrite.
		dcUpd.CommandText="Update PESVINFRAESTRUCTURA_TSS set " +
"FechaDiligenciamiento=" + Motor.CrearParam(dcUpd, "FechaDiligenciamiento") + ", " + 
"CodSeccional=" + Motor.CrearParam(dcUpd, "CodSeccional") + ", " + 
"CodCiudad=" + Motor.CrearParam(dcUpd, "CodCiudad") + ", " + 
"CodEdificio=" + Motor.CrearParam(dcUpd, "CodEdificio") + ", " + 
"AreaPredio=" + Motor.CrearParam(dcUpd, "AreaPredio") + ", " + 
"AreaConstruida=" + Motor.CrearParam(dcUpd, "AreaConstruida") + ", " + 
"NumeroSotanos=" + Motor.CrearParam(dcUpd, "NumeroSotanos") + ", " + 
"NumeroSemisotanos=" + Motor.CrearParam(dcUpd, "NumeroSemisotanos") + ", " + 
"ZonaParqueaderos=" + Motor.CrearParam(dcUpd, "ZonaParqueaderos") + ", " + 
"PlanoParqueaderos=" + Motor.CrearParam(dcUpd, "PlanoParqueaderos") + ", " + 
"PlanAccion=" + Motor.CrearParam(dcUpd, "PlanAccion") + ", " + 
"PeatonalCantPersonal=" + Motor.CrearParam(dcUpd, "PeatonalCantPersonal") + ", " + 
"CarroCantPersonal=" + Motor.CrearParam(dcUpd, "CarroCantPersonal") + ", " + 
"MotosCantPersonal=" + Motor.CrearParam(dcUpd, "MotosCantPersonal") + ", " + 
"BicicletaCantPersonal=" + Motor.CrearParam(dcUpd, "BicicletaCantPersonal") + ", " + 
"PeatonalAcIndependiente=" + Motor.CrearParam(dcUpd, "PeatonalAcIndependiente") + ", " + 
"CarroAcIndependiente=" + Motor.CrearParam(dcUpd, "CarroAcIndependiente") + ", " + 
"BicicletaAcIndependiente=" + Motor.CrearParam(dcUpd, "BicicletaAcIndependiente") + ", " + 
"PeatonalCircIndependiente=" + Motor.CrearParam(dcUpd, "PeatonalCircIndependiente") + ", " + 
"CarroCircIndependiente=" + Motor.CrearParam(dcUpd, "CarroCircIndependiente") + ", " + 
"BicicletaCircIndependiente=" + Motor.CrearParam(dcUpd, "BicicletaCircIndependiente") + ", " + 
"PeatonalCircDemarcadas=" + Motor.CrearParam(dcUpd, "PeatonalCircDemarcadas") + ", " + 
"CarroCircDemarcadas=" + Motor.CrearParam(dcUpd, "CarroCircDemarcadas") + ", " + 
"BicicletaCircDemarcadas=" + Motor.CrearParam(dcUpd, "BicicletaCircDemarcadas") + ", " + 
"CarroEstIndependiente=" + Motor.CrearParam(dcUpd, "CarroEstIndependiente") + ", " + 
"MotoEstIndependiente=" + Motor.CrearParam(dcUpd, "MotoEstIndependiente") + ", " + 
"BicicletaEstIndependiente=" + Motor.CrearParam(dcUpd, "BicicletaEstIndependiente") + ", " + 
"PeatonalEstDemarcado=" + Motor.CrearParam(dcUpd, "PeatonalEstDemarcado") + ", " + 
"CarroEstDemarcado=" + Motor.CrearParam(dcUpd, "CarroEstDemarcado") + ", " + 
"MotoEstDemarcado=" + Motor.CrearParam(dcUpd, "MotoEstDemarcado") + ", " + 
"BicicletaEstDemarcado=" + Motor.CrearParam(dcUpd, "BicicletaEstDemarcado") + ", " + 
"PeatonalSenalizacion=" + Motor.CrearParam(dcUpd, "PeatonalSenalizacion") + ", " + 
"CarroSenalizacion=" + Motor.CrearParam(dcUpd, "CarroSenalizacion") + ", " + 
"MotoSenalizacion=" + Motor.CrearParam(dcUpd, "MotoSenalizacion") + ", " + 
"BicicletaSenalizacion=" + Motor.CrearParam(dcUpd, "BicicletaSenalizacion") + ", " + 
"CarroVelMaxima=" + Motor.CrearParam(dcUpd, "CarroVelMaxima") + ", " + 
"MotoVelMaxima=" + Motor.CrearParam(dcUpd, "MotoVelMaxima") + ", " + 
"PeatonalIluminacion=" + Motor.CrearParam(dcUpd, "PeatonalIluminacion") + ", " + 
"CarroIluminacion=" + Motor.CrearParam(dcUpd, "CarroIluminacion") + ", " + 
"BicicletaIluminacion=" + Motor.CrearParam(dcUpd, "BicicletaIluminacion") + ", " + 
"PeatonalControlAcceso=" + Motor.CrearParam(dcUpd, "PeatonalControlAcceso") + ", " + 
"CarroControlAcceso=" + Motor.CrearParam(dcUpd, "CarroControlAcceso") + ", " + 
"BicicletaControlAcceso=" + Motor.CrearParam(dcUpd, "BicicletaControlAcceso") + ", " + 
"PeatonalReductores=" + Motor.CrearParam(dcUpd, "PeatonalReductores") + ", " + 
"CarroReductores=" + Motor.CrearParam(dcUpd, "CarroReductores") + ", " + 
"BicicletaReductores=" + Motor.CrearParam(dcUpd, "BicicletaReductores") + ", " + 
"Mantenimiento=" + Motor.CrearParam(dcUpd, "Mantenimiento") + ", " + 
"MantenimientoRequiere=" + Motor.CrearParam(dcUpd, "MantenimientoRequiere") + ", " + 
"AplicaEstudioRuta=" + Motor.CrearParam(dcUpd, "AplicaEstudioRuta") + ", " + 
"CumpleEstudioRuta=" + Motor.CrearParam(dcUpd, "CumpleEstudioRuta") + ", " + 
"CumpleAccionPrevencion=" + Motor.CrearParam(dcUpd, "CumpleAccionPrevencion") + ", " + 
"CumplePlanificaPersonal=" + Motor.CrearParam(dcUpd, "CumplePlanificaPersonal") + ", " + 
"AplicaAplicaHorarios=" + Motor.CrearParam(dcUpd, "AplicaAplicaHorarios") + ", " + 
"CumpleAplicaHorarios=" + Motor.CrearParam(dcUpd, "CumpleAplicaHorarios") + ", " + 
"AplicaApoyoTecnologico=" + Motor.CrearParam(dcUpd, "AplicaApoyoTecnologico") + ", " + 
"CumpleApoyoTecnologico=" + Motor.CrearParam(dcUpd, "CumpleApoyoTecnologico") + ", " + 
"CumpleMecanismoSocializacion=" + Motor.CrearParam(dcUpd, "CumpleMecanismoSocializacion") + ", " + 
"CumpleMecanismosEspeciales=" + Motor.CrearParam(dcUpd, "CumpleMecanismosEspeciales") + ", " + 
"CumpleRequisitos=" + Motor.CrearParam(dcUpd, "CumpleRequisitos") + ", " + 
"IdentificacionDiligencia=" + Motor.CrearParam(dcUpd, "IdentificacionDiligencia") + ", " + 
"NombreDiligencia=" + Motor.CrearParam(dcUpd, "NombreDiligencia") + ", " + 
"CargoDiligencia=" + Motor.CrearParam(dcUpd, "CargoDiligencia") + ", " + 
"IdentificacionAprueba=" + Motor.CrearParam(dcUpd, "IdentificacionAprueba") + ", " + 
"NombreAprueba=" + Motor.CrearParam(dcUpd, "NombreAprueba") + ", " + 
"CargoAprueba=" + Motor.CrearParam(dcUpd, "CargoAprueba") + ", " + 
"TelefonoContacto=" + Motor.CrearParam(dcUpd, "TelefonoContacto") + ", " + 
"CorreoContacto=" + Motor.CrearParam(dcUpd, "CorreoContacto") + ", " + 
"PeatonalReductoresCuenta=" + Motor.CrearParam(dcUpd, "PeatonalReductoresCuenta") + ", " + 
"CarroReductoresCuenta=" + Motor.CrearParam(dcUpd, "CarroReductoresCuenta") + ", " + 
"BicicletaReductoresCuenta=" + Motor.CrearParam(dcUpd, "BicicletaReductoresCuenta") + ", " + 
"Tipo=" + Motor.CrearParam(dcUpd, "Tipo") + ", " + 
"OtroTipo=" + Motor.CrearParam(dcUpd, "OtroTipo") + 
" where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
          
		// Deleting is a soft delete: the row stays, and only ACTIVO becomes 0, which is the value
		// CargarFiltro matches when Eliminados is "Si". Running it twice on the same key leaves
		// the row exactly as the first run did.
		dcDel.CommandText= "UPDATE PESVINFRAESTRUCTURA_TSS SET " +
                           "ACTIVO = 0 " +
		                   " where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");
		// Returns the same columns Insertar writes, except Activo, for one CODREGISTRO. It does
		// not filter on ACTIVO, so a soft-deleted record can still be loaded by its key.
		dcSel.CommandText="Select CodRegistro, FechaDiligenciamiento, CodSeccional, CodCiudad, CodEdificio, AreaPredio, AreaConstruida, " +
"NumeroSotanos, NumeroSemisotanos, ZonaParqueaderos, PlanoParqueaderos, PlanAccion, PeatonalCantPersonal, CarroCantPersonal, " +
"MotosCantPersonal, BicicletaCantPersonal, PeatonalAcIndependiente, CarroAcIndependiente, BicicletaAcIndependiente, PeatonalCircIndependiente, " +
"CarroCircIndependiente, BicicletaCircIndependiente, PeatonalCircDemarcadas, CarroCircDemarcadas, BicicletaCircDemarcadas, CarroEstIndependiente, " +
"MotoEstIndependiente, BicicletaEstIndependiente, PeatonalEstDemarcado, CarroEstDemarcado, MotoEstDemarcado, BicicletaEstDemarcado, PeatonalSenalizacion, " +
"CarroSenalizacion, MotoSenalizacion, BicicletaSenalizacion, CarroVelMaxima, MotoVelMaxima, PeatonalIluminacion, CarroIluminacion, BicicletaIluminacion, " +
"PeatonalControlAcceso, CarroControlAcceso, BicicletaControlAcceso, PeatonalReductores, CarroReductores, BicicletaReductores, Mantenimiento, MantenimientoRequiere, " +
"AplicaEstudioRuta, CumpleEstudioRuta, CumpleAccionPrevencion, CumplePlanificaPersonal, AplicaAplicaHorarios, CumpleAplicaHorarios, AplicaApoyoTecnologico, CumpleApoyoTecnologico, " +
"CumpleMecanismoSocializacion, CumpleMecanismosEspeciales, CumpleRequisitos, IdentificacionDiligencia, NombreDiligencia, CargoDiligencia, IdentificacionAprueba, " +
"NombreAprueba, CargoAprueba, TelefonoContacto, CorreoContacto, PeatonalReductoresCuenta, CarroReductoresCuenta, BicicletaReductoresCuenta, Tipo, OtroTipo from PESVINFRAESTRUCTURA_TSS " +
" where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
          
		}
		/// <summary>
		/// When disposing is true, this disposes the connection, the dataset and the commands
		/// listed below. After that, the DataSource properties throw NullReferenceException, and
		/// the other methods would pass null commands to Motor, so the object must not be used
		/// again.
		/// </summary>
		protected override void Dispose(bool disposing) {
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
			// These assignments run even when disposing is false; in that case only the references
			// are dropped and nothing is disposed.
			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas = null;
			dcSelCC = null;
			// Called last, so the base class releases its own resources after this class has
			// released its fields.
			base.Dispose(disposing);
		}
	#region "PESVInfraestructuraTSS"
		/// <summary>
		/// Adds one survey record. The arguments are typed object, so DBNull.Value can be passed
		/// for an empty field, and its ToString gives an empty string in the audit text. A null
		/// reference, however, makes the ToString calls below throw NullReferenceException before
		/// any permission check or write.
		/// </summary>
		public void Insertar(
object CodRegistro, object FechaDiligenciamiento, object CodSeccional, object CodCiudad, object CodEdificio, object AreaPredio, object AreaConstruida, object NumeroSotanos, object NumeroSemisotanos, object ZonaParqueaderos, object PlanoParqueaderos, object PlanAccion, object PeatonalCantPersonal, object CarroCantPersonal, object MotosCantPersonal, object BicicletaCantPersonal, object PeatonalAcIndependiente, object CarroAcIndependiente, object BicicletaAcIndependiente, object PeatonalCircIndependiente, object CarroCircIndependiente, object BicicletaCircIndependiente, object PeatonalCircDemarcadas, object CarroCircDemarcadas, object BicicletaCircDemarcadas, object CarroEstIndependiente, object MotoEstIndependiente, object BicicletaEstIndependiente, object PeatonalEstDemarcado, object CarroEstDemarcado, object MotoEstDemarcado, object BicicletaEstDemarcado, object PeatonalSenalizacion, 
object CarroSenalizacion, object MotoSenalizacion, object BicicletaSenalizacion, object CarroVelMaxima, object MotoVelMaxima, object PeatonalIluminacion, object CarroIluminacion, object BicicletaIluminacion, object PeatonalControlAcceso, object CarroControlAcceso, object BicicletaControlAcceso, object PeatonalReductores, object CarroReductores, object BicicletaReductores, object Mantenimiento, object MantenimientoRequiere, object AplicaEstudioRuta, object CumpleEstudioRuta, object CumpleAccionPrevencion, object CumplePlanificaPersonal, object AplicaAplicaHorarios, object CumpleAplicaHorarios, object AplicaApoyoTecnologico, 
object CumpleApoyoTecnologico, object CumpleMecanismoSocializacion, object CumpleMecanismosEspeciales, object CumpleRequisitos, object IdentificacionDiligencia, object NombreDiligencia, object CargoDiligencia, object IdentificacionAprueba, object NombreAprueba, object CargoAprueba, object TelefonoContacto, object CorreoContacto, object PeatonalReductoresCuenta, object CarroReductoresCuenta, object BicicletaReductoresCuenta, 
object Tipo, object OtroTipo 
		) {
			// Builds the audit text before the permission check, as " Name=value" pairs; for
			// example, CodRegistro 12 starts it as " CodRegistro=12 FechaDiligenciamiento=...".
			// The text stops at CorreoContacto, so the three ReductoresCuenta values, Tipo and
			// OtroTipo are stored but do not appear in the trail.
			string sComando = " CodRegistro=" + CodRegistro.ToString() + 
			" FechaDiligenciamiento=" + FechaDiligenciamiento.ToString() + 
			" CodSeccional=" + CodSeccional.ToString() + 
			" CodCiudad=" + CodCiudad.ToString() + 
			" CodEdificio=" + CodEdificio.ToString() + 
			" AreaPredio=" + AreaPredio.ToString() + 
			" AreaConstruida=" + AreaConstruida.ToString() + 
			" NumeroSotanos=" + NumeroSotanos.ToString() + 
			" NumeroSemisotanos=" + NumeroSemisotanos.ToString() + 
			" ZonaParqueaderos=" + ZonaParqueaderos.ToString() + 
			" PlanoParqueaderos=" + PlanoParqueaderos.ToString() + 
			" PlanAccion=" + PlanAccion.ToString() + 
			" PeatonalCantPersonal=" + PeatonalCantPersonal.ToString() + 
			" CarroCantPersonal=" + CarroCantPersonal.ToString() + 
			" MotosCantPersonal=" + MotosCantPersonal.ToString() + 
			" BicicletaCantPersonal=" + BicicletaCantPersonal.ToString() + 
			" PeatonalAcIndependiente=" + PeatonalAcIndependiente.ToString() + 
			" CarroAcIndependiente=" + CarroAcIndependiente.ToString() + 
			" BicicletaAcIndependiente=" + BicicletaAcIndependiente.ToString() + 
			" PeatonalCircIndependiente=" + PeatonalCircIndependiente.ToString() + 
			" CarroCircIndependiente=" + CarroCircIndependiente.ToString() + 
			" BicicletaCircIndependiente=" + BicicletaCircIndependiente.ToString() + 
			" PeatonalCircDemarcadas=" + PeatonalCircDemarcadas.ToString() + 
			" CarroCircDemarcadas=" + CarroCircDemarcadas.ToString() + 
			" BicicletaCircDemarcadas=" + BicicletaCircDemarcadas.ToString() + 
			" MotoEstIndependiente=" + MotoEstIndependiente.ToString() + 
			" CarroEstIndependiente=" + CarroEstIndependiente.ToString() + 
			" BicicletaEstIndependiente=" + BicicletaEstIndependiente.ToString() + 
			" PeatonalEstDemarcado=" + PeatonalEstDemarcado.ToString() + 
			" CarroEstDemarcado=" + CarroEstDemarcado.ToString() + 
			" MotoEstDemarcado=" + MotoEstDemarcado.ToString() + 
			" BicicletaEstDemarcado=" + BicicletaEstDemarcado.ToString() + 
			" PeatonalSenalizacion=" + PeatonalSenalizacion.ToString() + 
			" CarroSenalizacion=" + CarroSenalizacion.ToString() + 
			" MotoSenalizacion=" + MotoSenalizacion.ToString() + 
			" BicicletaSenalizacion=" + BicicletaSenalizacion.ToString() + 
			" CarroVelMaxima=" + CarroVelMaxima.ToString() + 
			" MotoVelMaxima=" + MotoVelMaxima.ToString() + 
			" PeatonalIluminacion=" + PeatonalIluminacion.ToString() + 
			" CarroIluminacion=" + CarroIluminacion.ToString() + 
			" BicicletaIluminacion=" + BicicletaIluminacion.ToString() + 
			" PeatonalControlAcceso=" + PeatonalControlAcceso.ToString() + 
			" CarroControlAcceso=" + CarroControlAcceso.ToString() + 
			" BicicletaControlAcceso=" + BicicletaControlAcceso.ToString() + 
			" PeatonalReductores=" + PeatonalReductores.ToString() + 
			" CarroReductores=" + CarroReductores.ToString() + 
			" BicicletaReductores=" + BicicletaReductores.ToString() + 
			" Mantenimiento=" + Mantenimiento.ToString() + 
			" MantenimientoRequiere=" + MantenimientoRequiere.ToString() + 
			" AplicaEstudioRuta=" + AplicaEstudioRuta.ToString() + 
			" CumpleEstudioRuta=" + CumpleEstudioRuta.ToString() + 
			" CumpleAccionPrevencion=" + CumpleAccionPrevencion.ToString() + 
			" CumplePlanificaPersonal=" + CumplePlanificaPersonal.ToString() + 
			" AplicaAplicaHorarios=" + AplicaAplicaHorarios.ToString() + 
			" CumpleAplicaHorarios=" + CumpleAplicaHorarios.ToString() + 
			" AplicaApoyoTecnologico=" + AplicaApoyoTecnologico.ToString() + 
			" CumpleApoyoTecnologico=" + CumpleApoyoTecnologico.ToString() + 
			" CumpleMecanismoSocializacion=" + CumpleMecanismoSocializacion.ToString() + 
			" CumpleMecanismosEspeciales=" + CumpleMecanismosEspeciales.ToString() + 
			" CumpleRequisitos=" + CumpleRequisitos.ToString() + 
			" IdentificacionDiligencia=" + IdentificacionDiligencia.ToString() + 
			" NombreDiligencia=" + NombreDiligencia.ToString() + 
			" CargoDiligencia=" + CargoDiligencia.ToString() + 
			" IdentificacionAprueba=" + IdentificacionAprueba.ToString() + 
			" NombreAprueba=" + NombreAprueba.ToString() + 
			" CargoAprueba=" + CargoAprueba.ToString() + 
			" TelefonoContacto=" + TelefonoContacto.ToString() + 
			" CorreoContacto=" + CorreoContacto.ToString();
 
			// The check comes before binding and execution, so if Permiso throws for a caller
			// without insert rights, nothing reaches the database and no trail is written.
			Motor.Seguridad.Permiso("PESVINFRAESTRUCTURA_TSS", "I");
			// Values are matched by name to the parameters created in the constructor, so these
			// calls need not follow the column order. For example, MotoEstIndependiente is bound
			// before CarroEstIndependiente here, although the INSERT lists them the other way
			// round.
			Motor.ValorParam(dcIns, "CodRegistro", CodRegistro);
			Motor.ValorParam(dcIns, "FechaDiligenciamiento", FechaDiligenciamiento);
			Motor.ValorParam(dcIns, "CodSeccional", CodSeccional);
			Motor.ValorParam(dcIns, "CodCiudad", CodCiudad);
			Motor.ValorParam(dcIns, "CodEdificio", CodEdificio);
			Motor.ValorParam(dcIns, "AreaPredio", AreaPredio);
			Motor.ValorParam(dcIns, "AreaConstruida", AreaConstruida);
			Motor.ValorParam(dcIns, "NumeroSotanos", NumeroSotanos);
			Motor.ValorParam(dcIns, "NumeroSemisotanos", NumeroSemisotanos);
			Motor.ValorParam(dcIns, "ZonaParqueaderos", ZonaParqueaderos);
			Motor.ValorParam(dcIns, "PlanoParqueaderos", PlanoParqueaderos);
			Motor.ValorParam(dcIns, "PlanAccion", PlanAccion);
			Motor.ValorParam(dcIns, "PeatonalCantPersonal", PeatonalCantPersonal);
			Motor.ValorParam(dcIns, "CarroCantPersonal", CarroCantPersonal);
			Motor.ValorParam(dcIns, "MotosCantPersonal", MotosCantPersonal);
			Motor.ValorParam(dcIns, "BicicletaCantPersonal", BicicletaCantPersonal);
			Motor.ValorParam(dcIns, "PeatonalAcIndependiente", PeatonalAcIndependiente);
			Motor.ValorParam(dcIns, "CarroAcIndependiente", CarroAcIndependiente);
			Motor.ValorParam(dcIns, "BicicletaAcIndependiente", BicicletaAcIndependiente);
			Motor.ValorParam(dcIns, "PeatonalCircIndependiente", PeatonalCircIndependiente);
			Motor.ValorParam(dcIns, "CarroCircIndependiente", CarroCircIndependiente);
			Motor.ValorParam(dcIns, "BicicletaCircIndependiente", BicicletaCircIndependiente);
			Motor.ValorParam(dcIns, "PeatonalCircDemarcadas", PeatonalCircDemarcadas);
			Motor.ValorParam(dcIns, "CarroCircDemarcadas", CarroCircDemarcadas);
			Motor.ValorParam(dcIns, "BicicletaCircDemarcadas", BicicletaCircDemarcadas);
			Motor.ValorParam(dcIns, "MotoEstIndependiente", MotoEstIndependiente);
			Motor.ValorParam(dcIns, "CarroEstIndependiente", CarroEstIndependiente);
			Motor.ValorParam(dcIns, "BicicletaEstIndependiente", BicicletaEstIndependiente);
			Motor.ValorParam(dcIns, "PeatonalEstDemarcado", PeatonalEstDemarcado);
			Motor.ValorParam(dcIns, "CarroEstDemarcado", CarroEstDemarcado);
			Motor.ValorParam(dcIns, "MotoEstDemarcado", MotoEstDemarcado);
			Motor.ValorParam(dcIns, "BicicletaEstDemarcado", BicicletaEstDemarcado);
			Motor.ValorParam(dcIns, "PeatonalSenalizacion", PeatonalSenalizacion);
			Motor.ValorParam(dcIns, "CarroSenalizacion", CarroSenalizacion);
			Motor.ValorParam(dcIns, "MotoSenalizacion", MotoSenalizacion);
			Motor.ValorParam(dcIns, "BicicletaSenalizacion", BicicletaSenalizacion);
			Motor.ValorParam(dcIns, "CarroVelMaxima", CarroVelMaxima);
			Motor.ValorParam(dcIns, "MotoVelMaxima", MotoVelMaxima);
			Motor.ValorParam(dcIns, "PeatonalIluminacion", PeatonalIluminacion);
			Motor.ValorParam(dcIns, "CarroIluminacion", CarroIluminacion);
			Motor.ValorParam(dcIns, "BicicletaIluminacion", BicicletaIluminacion);
			Motor.ValorParam(dcIns, "PeatonalControlAcceso", PeatonalControlAcceso);
			Motor.ValorParam(dcIns, "CarroControlAcceso", CarroControlAcceso);
			Motor.ValorParam(dcIns, "BicicletaControlAcceso", BicicletaControlAcceso);
			Motor.ValorParam(dcIns, "PeatonalReductores", PeatonalReductores);
			Motor.ValorParam(dcIns, "CarroReductores", CarroReductores);
			Motor.ValorParam(dcIns, "BicicletaReductores", BicicletaReductores);
			Motor.ValorParam(dcIns, "Mantenimiento", Mantenimiento);
			Motor.ValorParam(dcIns, "MantenimientoRequiere", MantenimientoRequiere);
			Motor.ValorParam(dcIns, "AplicaEstudioRuta", AplicaEstudioRuta);
			Motor.ValorParam(dcIns, "CumpleEstudioRuta", CumpleEstudioRuta);
			Motor.ValorParam(dcIns, "CumpleAccionPrevencion", CumpleAccionPrevencion);
			Motor.ValorParam(dcIns, "CumplePlanificaPersonal", CumplePlanificaPersonal);
			Motor.ValorParam(dcIns, "AplicaAplicaHorarios", AplicaAplicaHorarios);
			Motor.ValorParam(dcIns, "CumpleAplicaHorarios", CumpleAplicaHorarios);
			Motor.ValorParam(dcIns, "AplicaApoyoTecnologico", AplicaApoyoTecnologico);
			Motor.ValorParam(dcIns, "CumpleApoyoTecnologico", CumpleApoyoTecnologico);
			Motor.ValorParam(dcIns, "CumpleMecanismoSocializacion", CumpleMecanismoSocializacion);
			Motor.ValorParam(dcIns, "CumpleMecanismosEspeciales", CumpleMecanismosEspeciales);
			Motor.ValorParam(dcIns, "CumpleRequisitos", CumpleRequisitos);
			Motor.ValorParam(dcIns, "IdentificacionDiligencia", IdentificacionDiligencia);
			Motor.ValorParam(dcIns, "NombreDiligencia", NombreDiligencia);
			Motor.ValorParam(dcIns, "CargoDiligencia", CargoDiligencia);
			Motor.ValorParam(dcIns, "IdentificacionAprueba", IdentificacionAprueba);
			Motor.ValorParam(dcIns, "NombreAprueba", NombreAprueba);
			Motor.ValorParam(dcIns, "CargoAprueba", CargoAprueba);
			Motor.ValorParam(dcIns, "TelefonoContacto", TelefonoContacto);
			Motor.ValorParam(dcIns, "CorreoContacto", CorreoContacto);
			Motor.ValorParam(dcIns, "PeatonalReductoresCuenta", PeatonalReductoresCuenta);
			Motor.ValorParam(dcIns, "CarroReductoresCuenta", CarroReductoresCuenta);
			Motor.ValorParam(dcIns, "BicicletaReductoresCuenta", BicicletaReductoresCuenta);
			Motor.ValorParam(dcIns, "Tipo", Tipo);
			Motor.ValorParam(dcIns, "OtroTipo", OtroTipo);


			
			// Runs the insert. If it throws, the audit line after it is skipped, so an entry is
			// written only for inserts that completed.
			Motor.EjecutarNoQuery(dcIns);
			// The table name and the action letter match the ones passed to Permiso, and "SO" is
			// the first argument that every Pista call in this class uses.
			Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURA_TSS", "I", sComando);
		}
		
		/// <summary>
		/// Overwrites every data column of the record whose key is CodRegistro. Fields the caller
		/// wants to keep must be passed back with their current values, because this method cannot
		/// do a partial update. Null handling matches Insertar: DBNull.Value is accepted, and a
		/// null reference throws while the audit text is being built.
		/// </summary>
		public void Actualizar(
object CodRegistro, object FechaDiligenciamiento, object CodSeccional, object CodCiudad, object CodEdificio, object AreaPredio, object AreaConstruida, object NumeroSotanos, object NumeroSemisotanos, object ZonaParqueaderos, object PlanoParqueaderos, object PlanAccion, object PeatonalCantPersonal, object CarroCantPersonal, object MotosCantPersonal, object BicicletaCantPersonal, object PeatonalAcIndependiente, object CarroAcIndependiente, object BicicletaAcIndependiente, object PeatonalCircIndependiente, object CarroCircIndependiente, object BicicletaCircIndependiente, object PeatonalCircDemarcadas, object CarroCircDemarcadas, object BicicletaCircDemarcadas, object CarroEstIndependiente, object MotoEstIndependiente, object BicicletaEstIndependiente, object PeatonalEstDemarcado, object CarroEstDemarcado, object MotoEstDemarcado, object BicicletaEstDemarcado, object PeatonalSenalizacion, object CarroSenalizacion, object MotoSenalizacion, 
object BicicletaSenalizacion, object CarroVelMaxima, object MotoVelMaxima, object PeatonalIluminacion, object CarroIluminacion, object BicicletaIluminacion, object PeatonalControlAcceso, object CarroControlAcceso, object BicicletaControlAcceso, object PeatonalReductores, object CarroReductores, object BicicletaReductores, object Mantenimiento, object MantenimientoRequiere, object AplicaEstudioRuta, object CumpleEstudioRuta, object CumpleAccionPrevencion, object CumplePlanificaPersonal, object AplicaAplicaHorarios, object CumpleAplicaHorarios, object AplicaApoyoTecnologico, object CumpleApoyoTecnologico, object CumpleMecanismoSocializacion, object CumpleMecanismosEspeciales, 
object CumpleRequisitos, object IdentificacionDiligencia, object NombreDiligencia, object CargoDiligencia, object IdentificacionAprueba, object NombreAprueba, object CargoAprueba, object TelefonoContacto, object CorreoContacto, object PeatonalReductoresCuenta, object CarroReductoresCuenta, object BicicletaReductoresCuenta, object Tipo, object OtroTipo 

	) {
			// Uses the same audit layout as Insertar, including the stop at CorreoContacto. The
			// trail of an update therefore shows the values written, not the values they replaced.
			string sComando = " CodRegistro=" + CodRegistro.ToString() + 
			" FechaDiligenciamiento=" + FechaDiligenciamiento.ToString() + 
			" CodSeccional=" + CodSeccional.ToString() + 
			" CodCiudad=" + CodCiudad.ToString() + 
			" CodEdificio=" + CodEdificio.ToString() + 
			" AreaPredio=" + AreaPredio.ToString() + 
			" AreaConstruida=" + AreaConstruida.ToString() + 
			" NumeroSotanos=" + NumeroSotanos.ToString() + 
			" NumeroSemisotanos=" + NumeroSemisotanos.ToString() + 
			" ZonaParqueaderos=" + ZonaParqueaderos.ToString() + 
			" PlanoParqueaderos=" + PlanoParqueaderos.ToString() + 
			" PlanAccion=" + PlanAccion.ToString() + 
			" PeatonalCantPersonal=" + PeatonalCantPersonal.ToString() + 
			" CarroCantPersonal=" + CarroCantPersonal.ToString() + 
			" MotosCantPersonal=" + MotosCantPersonal.ToString() + 
			" BicicletaCantPersonal=" + BicicletaCantPersonal.ToString() + 
			" PeatonalAcIndependiente=" + PeatonalAcIndependiente.ToString() + 
			" CarroAcIndependiente=" + CarroAcIndependiente.ToString() + 
			" BicicletaAcIndependiente=" + BicicletaAcIndependiente.ToString() + 
			" PeatonalCircIndependiente=" + PeatonalCircIndependiente.ToString() + 
			" CarroCircIndependiente=" + CarroCircIndependiente.ToString() + 
			" BicicletaCircIndependiente=" + BicicletaCircIndependiente.ToString() + 
			" PeatonalCircDemarcadas=" + PeatonalCircDemarcadas.ToString() + 
			" CarroCircDemarcadas=" + CarroCircDemarcadas.ToString() + 
			" BicicletaCircDemarcadas=" + BicicletaCircDemarcadas.ToString() + 
			" MotoEstIndependiente=" + MotoEstIndependiente.ToString() + 
			" CarroEstIndependiente=" + CarroEstIndependiente.ToString() + 
			" BicicletaEstIndependiente=" + BicicletaEstIndependiente.ToString() + 
			" PeatonalEstDemarcado=" + PeatonalEstDemarcado.ToString() + 
			" CarroEstDemarcado=" + CarroEstDemarcado.ToString() + 
			" MotoEstDemarcado=" + MotoEstDemarcado.ToString() + 
			" BicicletaEstDemarcado=" + BicicletaEstDemarcado.ToString() + 
			" PeatonalSenalizacion=" + PeatonalSenalizacion.ToString() + 
			" CarroSenalizacion=" + CarroSenalizacion.ToString() + 
			" MotoSenalizacion=" + MotoSenalizacion.ToString() + 
			" BicicletaSenalizacion=" + BicicletaSenalizacion.ToString() + 
			" CarroVelMaxima=" + CarroVelMaxima.ToString() + 
			" MotoVelMaxima=" + MotoVelMaxima.ToString() + 
			" PeatonalIluminacion=" + PeatonalIluminacion.ToString() + 
			" CarroIluminacion=" + CarroIluminacion.ToString() + 
			" BicicletaIluminacion=" + BicicletaIluminacion.ToString() + 
			" PeatonalControlAcceso=" + PeatonalControlAcceso.ToString() + 
			" CarroControlAcceso=" + CarroControlAcceso.ToString() + 
			" BicicletaControlAcceso=" + BicicletaControlAcceso.ToString() + 
			" PeatonalReductores=" + PeatonalReductores.ToString() + 
			" CarroReductores=" + CarroReductores.ToString() + 
			" BicicletaReductores=" + BicicletaReductores.ToString() + 
			" Mantenimiento=" + Mantenimiento.ToString() + 
			" MantenimientoRequiere=" + MantenimientoRequiere.ToString() + 
			" AplicaEstudioRuta=" + AplicaEstudioRuta.ToString() + 
			" CumpleEstudioRuta=" + CumpleEstudioRuta.ToString() + 
			" CumpleAccionPrevencion=" + CumpleAccionPrevencion.ToString() + 
			" CumplePlanificaPersonal=" + CumplePlanificaPersonal.ToString() + 
			" AplicaAplicaHorarios=" + AplicaAplicaHorarios.ToString() + 
			" CumpleAplicaHorarios=" + CumpleAplicaHorarios.ToString() + 
			" AplicaApoyoTecnologico=" + AplicaApoyoTecnologico.ToString() + 
			" CumpleApoyoTecnologico=" + CumpleApoyoTecnologico.ToString() + 
			" CumpleMecanismoSocializacion=" + CumpleMecanismoSocializacion.ToString() + 
			" CumpleMecanismosEspeciales=" + CumpleMecanismosEspeciales.ToString() + 
			" CumpleRequisitos=" + CumpleRequisitos.ToString() + 
			" IdentificacionDiligencia=" + IdentificacionDiligencia.ToString() + 
			" NombreDiligencia=" + NombreDiligencia.ToString() + 
			" CargoDiligencia=" + CargoDiligencia.ToString() + 
			" IdentificacionAprueba=" + IdentificacionAprueba.ToString() + 
			" NombreAprueba=" + NombreAprueba.ToString() + 
			" CargoAprueba=" + CargoAprueba.ToString() + 
			" TelefonoContacto=" + TelefonoContacto.ToString() + 
			" CorreoContacto=" + CorreoContacto.ToString();

			// Needs update rights, and the check runs before any value is bound to dcUpd or any
			// SQL runs.
			Motor.Seguridad.Permiso("PESVINFRAESTRUCTURA_TSS", "U");
			// CodRegistro is the key value and is not among the SET columns; the remaining calls
			// fill the SET list.
			Motor.ValorParam(dcUpd, "CodRegistro", CodRegistro);
			Motor.ValorParam(dcUpd, "FechaDiligenciamiento", FechaDiligenciamiento);
			Motor.ValorParam(dcUpd, "CodSeccional", CodSeccional);
			Motor.ValorParam(dcUpd, "CodCiudad", CodCiudad);
			Motor.ValorParam(dcUpd, "CodEdificio", CodEdificio);
			Motor.ValorParam(dcUpd, "AreaPredio", AreaPredio);
			Motor.ValorParam(dcUpd, "AreaConstruida", AreaConstruida);
			Motor.ValorParam(dcUpd, "NumeroSotanos", NumeroSotanos);
			Motor.ValorParam(dcUpd, "NumeroSemisotanos", NumeroSemisotanos);
			Motor.ValorParam(dcUpd, "ZonaParqueaderos", ZonaParqueaderos);
			Motor.ValorParam(dcUpd, "PlanoParqueaderos", PlanoParqueaderos);
			Motor.ValorParam(dcUpd, "PlanAccion", PlanAccion);
			Motor.ValorParam(dcUpd, "PeatonalCantPersonal", PeatonalCantPersonal);
			Motor.ValorParam(dcUpd, "CarroCantPersonal", CarroCantPersonal);
			Motor.ValorParam(dcUpd, "MotosCantPersonal", MotosCantPersonal);
			Motor.ValorParam(dcUpd, "BicicletaCantPersonal", BicicletaCantPersonal);
			Motor.ValorParam(dcUpd, "PeatonalAcIndependiente", PeatonalAcIndependiente);
			Motor.ValorParam(dcUpd, "CarroAcIndependiente", CarroAcIndependiente);
			Motor.ValorParam(dcUpd, "BicicletaAcIndependiente", BicicletaAcIndependiente);
			Motor.ValorParam(dcUpd, "PeatonalCircIndependiente", PeatonalCircIndependiente);
			Motor.ValorParam(dcUpd, "CarroCircIndependiente", CarroCircIndependiente);
			Motor.ValorParam(dcUpd, "BicicletaCircIndependiente", BicicletaCircIndependiente);
			Motor.ValorParam(dcUpd, "PeatonalCircDemarcadas", PeatonalCircDemarcadas);
			Motor.ValorParam(dcUpd, "CarroCircDemarcadas", CarroCircDemarcadas);
			Motor.ValorParam(dcUpd, "BicicletaCircDemarcadas", BicicletaCircDemarcadas);
			Motor.ValorParam(dcUpd, "MotoEstIndependiente", MotoEstIndependiente);
			Motor.ValorParam(dcUpd, "CarroEstIndependiente", CarroEstIndependiente);
			Motor.ValorParam(dcUpd, "BicicletaEstIndependiente", BicicletaEstIndependiente);
			Motor.ValorParam(dcUpd, "PeatonalEstDemarcado", PeatonalEstDemarcado);
			Motor.ValorParam(dcUpd, "CarroEstDemarcado", CarroEstDemarcado);
			Motor.ValorParam(dcUpd, "MotoEstDemarcado", MotoEstDemarcado);
			Motor.ValorParam(dcUpd, "BicicletaEstDemarcado", BicicletaEstDemarcado);
			Motor.ValorParam(dcUpd, "PeatonalSenalizacion", PeatonalSenalizacion);
			Motor.ValorParam(dcUpd, "CarroSenalizacion", CarroSenalizacion);
			Motor.ValorParam(dcUpd, "MotoSenalizacion", MotoSenalizacion);
			Motor.ValorParam(dcUpd, "BicicletaSenalizacion", BicicletaSenalizacion);
			Motor.ValorParam(dcUpd, "CarroVelMaxima", CarroVelMaxima);
			Motor.ValorParam(dcUpd, "MotoVelMaxima", MotoVelMaxima);
			Motor.ValorParam(dcUpd, "PeatonalIluminacion", PeatonalIluminacion);
			Motor.ValorParam(dcUpd, "CarroIluminacion", CarroIluminacion);
			Motor.ValorParam(dcUpd, "BicicletaIluminacion", BicicletaIluminacion);
			Motor.ValorParam(dcUpd, "PeatonalControlAcceso", PeatonalControlAcceso);
			Motor.ValorParam(dcUpd, "CarroControlAcceso", CarroControlAcceso);
			Motor.ValorParam(dcUpd, "BicicletaControlAcceso", BicicletaControlAcceso);
			Motor.ValorParam(dcUpd, "PeatonalReductores", PeatonalReductores);
			Motor.ValorParam(dcUpd, "CarroReductores", CarroReductores);
			Motor.ValorParam(dcUpd, "BicicletaReductores", BicicletaReductores);
			Motor.ValorParam(dcUpd, "Mantenimiento", Mantenimiento);
			Motor.ValorParam(dcUpd, "MantenimientoRequiere", MantenimientoRequiere);
			Motor.ValorParam(dcUpd, "AplicaEstudioRuta", AplicaEstudioRuta);
			Motor.ValorParam(dcUpd, "CumpleEstudioRuta", CumpleEstudioRuta);
			Motor.ValorParam(dcUpd, "CumpleAccionPrevencion", CumpleAccionPrevencion);
			Motor.ValorParam(dcUpd, "CumplePlanificaPersonal", CumplePlanificaPersonal);
			Motor.ValorParam(dcUpd, "AplicaAplicaHorarios", AplicaAplicaHorarios);
			Motor.ValorParam(dcUpd, "CumpleAplicaHorarios", CumpleAplicaHorarios);
			Motor.ValorParam(dcUpd, "AplicaApoyoTecnologico", AplicaApoyoTecnologico);
			Motor.ValorParam(dcUpd, "CumpleApoyoTecnologico", CumpleApoyoTecnologico);
			Motor.ValorParam(dcUpd, "CumpleMecanismoSocializacion", CumpleMecanismoSocializacion);
			Motor.ValorParam(dcUpd, "CumpleMecanismosEspeciales", CumpleMecanismosEspeciales);
			Motor.ValorParam(dcUpd, "CumpleRequisitos", CumpleRequisitos);
			Motor.ValorParam(dcUpd, "IdentificacionDiligencia", IdentificacionDiligencia);
			Motor.ValorParam(dcUpd, "NombreDiligencia", NombreDiligencia);
			Motor.ValorParam(dcUpd, "CargoDiligencia", CargoDiligencia);
			Motor.ValorParam(dcUpd, "IdentificacionAprueba", IdentificacionAprueba);
			Motor.ValorParam(dcUpd, "NombreAprueba", NombreAprueba);
			Motor.ValorParam(dcUpd, "CargoAprueba", CargoAprueba);
			Motor.ValorParam(dcUpd, "TelefonoContacto", TelefonoContacto);
			Motor.ValorParam(dcUpd, "CorreoContacto", CorreoContacto);
			Motor.ValorParam(dcUpd, "PeatonalReductoresCuenta", PeatonalReductoresCuenta);
			Motor.ValorParam(dcUpd, "CarroReductoresCuenta", CarroReductoresCuenta);
			Motor.ValorParam(dcUpd, "BicicletaReductoresCuenta", BicicletaReductoresCuenta);
			Motor.ValorParam(dcUpd, "Tipo", Tipo);
			Motor.ValorParam(dcUpd, "OtroTipo", OtroTipo);

			// Overwrites the row that matches the key. With an unknown key the statement changes
			// nothing, yet the audit line below is still written, because nothing here examines
			// how many rows changed.
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURA_TSS", "U", sComando);
		}
		
		/// <summary>
		/// Loads the record with the given key into the PESVINFRAESTRUCTURA_TSS table of
		/// dsPrincipal, which DataSource then exposes, so callers read DataSource after this call.
		/// The decimal parameter rules out a null key, and a key with no matching row loads
		/// nothing.
		/// </summary>
		public void Seleccionar(decimal CodRegistro) {
			string sComando = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("PESVINFRAESTRUCTURA_TSS", "S");
			Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
			// daDatos wraps dcSel, so this runs the keyed select whose value was just bound. The
			// table name given here is the one DataSource reads.
			Motor.CargarDatos(dsPrincipal, daDatos, "PESVINFRAESTRUCTURA_TSS");
			// Unlike the attachment and incident loads, this select is audited, with action "S".
			Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURA_TSS", "S", sComando);
		}

        	
		/// <summary>
		/// Hides a record by running dcDel, which sets ACTIVO to 0. The row stays, and so do its
		/// attachment and incident rows in their own tables. The key is a decimal, so null cannot
		/// be passed here.
		/// </summary>
		public void Borrar(decimal CodRegistro) {
			string sComando = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("PESVINFRAESTRUCTURA_TSS", "D");
			Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURA_TSS", "D", sComando);
		}
	#endregion



		#region "PESVINFRAESTRUCTURAARC_TSS"
		/// <summary>
		/// Adds one attachment row. FECHACARGA is not taken from the caller; it is set to
		/// DateTime.Now at the moment the SQL is built.
		/// </summary>
		public void InsertarDocumento(object CodRegistro, object CodInfraestructura, object CodSoporte, object Nombre) {
			Motor.Seguridad.Permiso("PESVINFRAESTRUCTURAARC_TSS ", "I");
			// dcInsDatos is shared, and the three-argument CrearParam calls below attach
			// parameters with values to it. Without this clear, parameters left from the previous
			// use would still be on the command.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO PESVINFRAESTRUCTURAARC_TSS (CODREGISTRO, CODINFRAESTRUCTURA, FECHACARGA, CODSOPORTE, NOMBRE)  "+
                                     "VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINFRAESTRUCTURA", CodInfraestructura) + ", " + Motor.CrearParam(dcInsDatos, "FECHACARGA", DateTime.Now) + ", " + Motor.CrearParam(dcInsDatos, "CODSOPORTE", CodSoporte) + "," +
                                                    " " + Motor.CrearParam(dcInsDatos, "NOMBRE", Nombre) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);
            // The audit text is built after the insert and reads DateTime.Now again, so the
            // FECHACARGA it logs can differ slightly from the stored value. A null argument throws
            // here, after the row is already inserted, and then no audit entry is written.
            string sComando = String.Format("CODREGISTRO={0},CODINFRAESTRUCTURA={1},FECHACARGA={2},CODSOPORTE={3},NOMBRE={4}",
                                    CodRegistro.ToString(),CodInfraestructura.ToString(),DateTime.Now.ToString(),CodSoporte.ToString(),Nombre.ToString());
            Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURAARC_TSS ", "I", sComando);
		}

		/// <summary>
		/// Loads every attachment whose CODINFRAESTRUCTURA equals the given code into the
		/// PESVINFRAESTRUCTURAARC_TSS table of dsPrincipal, which DataSourceDocumento reads back.
		/// The embedded line breaks and tabs only format the SQL text. No audit entry is written
		/// for this load.
		/// </summary>
		public void CargarDocumento(decimal oCodigoLista) {
			Motor.Seguridad.Permiso("PESVINFRAESTRUCTURAARC_TSS", "S");
			// dcSelFechas is also used by CargarIncidencias, so its parameters are cleared and its
			// text replaced on every call.
			dcSelFechas.Parameters.Clear();
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODINFRAESTRUCTURA, FECHACARGA, CODSOPORTE, NOMBRE" +
                                      "\r\n\t\t\t\t" +
                                      "from  PESVINFRAESTRUCTURAARC_TSS\t\t\t\t" +
                "\r\n                " +
                                      "where CODINFRAESTRUCTURA = " +
			                          Motor.CrearParam(dcSelFechas, "CODINFRAESTRUCTURA", oCodigoLista);
			// daDatosFecha wraps dcSelFechas, so it runs the text set just above. A
			// CargarIncidencias call in between would change what runs, which is why the text is
			// set and the load done in one method.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVINFRAESTRUCTURAARC_TSS");
		}
		/// <summary>
		/// Returns, by name from dsPrincipal, the table that CargarDocumento fills; read it after
		/// that call.
		/// </summary>
		public DataTable DataSourceDocumento {
			get {
				return dsPrincipal.Tables["PESVINFRAESTRUCTURAARC_TSS"];
			}
		}

		/// <summary>
		/// Physically deletes the attachment rows whose CODREGISTRO equals the argument, unlike
		/// Borrar, which only marks the main record inactive. If no row matches, nothing is
		/// removed, and the audit line is still written.
		/// </summary>
		public void EliminarDocumento(object oCodRegistro) {
			Motor.Seguridad.Permiso("PESVINFRAESTRUCTURAARC_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "DELETE FROM PESVINFRAESTRUCTURAARC_TSS " +
                                     " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
			Motor.EjecutarNoQuery(dcInsDatos);
			string sComando = String.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURAARC_TSS ", "D", sComando);
		}
		#endregion
		
		/// <summary>
		/// Returns a command whose text is only a chain of " AND ..." conditions with their
		/// parameters, so it works only when appended after an existing WHERE condition. Each
		/// argument is tested through ToString, so DBNull.Value counts as empty and is skipped,
		/// while null throws. For example, CodSeccional "7", an empty CodCiudad and CodEdificio,
		/// and Eliminados "No" give " AND CODEMPRESA = &lt;placeholder&gt; AND ACTIVO = 1".
		/// </summary>
		public IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio, object Eliminados) {
			// A new command is created on each call rather than reusing a shared field, so filters
			// from different calls never mix. Nothing in this class disposes it, which leaves that
			// to the caller.
			IDbCommand dcIDTabla = Motor.CrearCommand(cnBD); {
				#region "Filtro"
				// Empresa
				if (CodSeccional.ToString() != "")
					dcIDTabla.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(dcIDTabla, "CODEMPRESA", CodSeccional.ToString());
				// Ciudad
				if (CodCiudad.ToString() != "")
					dcIDTabla.CommandText += " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dcIDTabla);
				
				// Centro
				if (CodEdificio.ToString() != "")
					dcIDTabla.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODCENTROTRABAJO", dcIDTabla);
				
				// Eliminados
				if (Eliminados.ToString() == "Si")
					dcIDTabla.CommandText += " AND ACTIVO = 0";
				else
					dcIDTabla.CommandText += " AND ACTIVO = 1";
				
				#endregion
				// The Eliminados branch always adds an ACTIVO clause, so the returned text is
				// never empty. With every other argument empty it is just " AND ACTIVO = 1", or "
				// AND ACTIVO = 0" when Eliminados is exactly "Si". The comparison is
				// case-sensitive, so "si" selects active records.
				return dcIDTabla;
			}
		}


		#region Incidentes
		/// <summary>
		/// Inserta un incidente o muestreo
		/// </summary>
		public void InsertarIncidencia(object oCodigoRegistro, object CodInfraestructura, DateTime FechaCarga, object CodSoporte, 
                                object Nombre, DateTime oFecha, object clasificacion, object oArea, object oLugar) {
            // Unlike InsertarDocumento, the upload time FechaCarga comes from the caller, and the
            // monitoring date oFecha is stored as FECHAMONITOREO. Permission is checked before the
            // shared command is touched.
            Motor.Seguridad.Permiso("PESVINFRAESTRUCTURAACC_TSS ", "I");
			// As in InsertarDocumento, leftover parameters on the shared dcInsDatos are removed
			// before new ones are attached.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO PESVINFRAESTRUCTURAACC_TSS (CODREGISTRO, CODINFRAESTRUCTURA, FECHACARGA, CODSOPORTE, NOMBRE, " +
				"FECHAMONITOREO, CLASIFICACION, AREA, LUGAR) " +
				" VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINFRAESTRUCTURA", CodInfraestructura) + ", " + 
				Motor.CrearParam(dcInsDatos, "FECHACARGA", FechaCarga) + ", " + Motor.CrearParam(dcInsDatos, "CODSOPORTE", CodSoporte) + ", " +
				Motor.CrearParam(dcInsDatos, "NOMBRE", Nombre) + ", " + Motor.CrearParam(dcInsDatos, "FECHAMONITOREO", oFecha) + ", " +
                Motor.CrearParam(dcInsDatos, "CLASIFICACION", clasificacion) + ", " + Motor.CrearParam(dcInsDatos, "AREA", oArea) + ","+
                Motor.CrearParam(dcInsDatos, "LUGAR", oLugar) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// Only the key, monitoring date, classification, area and place go into the trail;
			// CodInfraestructura, FechaCarga, CodSoporte and Nombre are stored but not logged. The
			// text is built after the insert, so a null among the logged object arguments throws
			// once the row already exists, and then no trail is written.
			string sComando = String.Format("CODREGISTRO={0},FECHAMONITOREO={1},CLASIFICACION={2},AREA={3}, LUGAR={4}", oCodigoRegistro.ToString(),
			                                oFecha.ToString(), clasificacion.ToString(), oArea.ToString(), oLugar.ToString());
			Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURAACC_TSS ", "I", sComando);
		}
        /// <summary>
        /// Loads the incident rows whose CODINFRAESTRUCTURA equals oCodGrupo into the
        /// PESVINFRAESTRUCTURAACC_TSS table of dsPrincipal, which DataSourceIncidentes reads back.
        /// Like CargarDocumento, it writes no audit entry.
        /// </summary>
        public void CargarIncidencias(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("PESVINFRAESTRUCTURAACC_TSS", "S");
            dcSelFechas.Parameters.Clear();
            // FECHAMONITOREO comes back as FechaIncidencia, and CLASIFICACION, AREA and LUGAR come
            // back in mixed case, while the other columns keep their own names. Code that reads
            // DataSourceIncidentes must use these names.
            dcSelFechas.CommandText = "SELECT CODREGISTRO CODREGISTRO, CODINFRAESTRUCTURA CODINFRAESTRUCTURA, FECHACARGA FECHACARGA, CODSOPORTE CODSOPORTE, NOMBRE NOMBRE, FECHAMONITOREO  FechaIncidencia, CLASIFICACION Clasificacion, " +
                                      "AREA Area, LUGAR Lugar \r\n" +
                                      "                                        from  PESVINFRAESTRUCTURAACC_TSS  t1 \r\n" +
                                      "                                        where CODINFRAESTRUCTURA = " +
                                      Motor.CrearParam(dcSelFechas, "CODINFRAESTRUCTURA", oCodGrupo);
            // Runs through daDatosFecha, like CargarDocumento, but into a different table name, so
            // the attachment rows and the incident rows are kept under separate tables in
            // dsPrincipal.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVINFRAESTRUCTURAACC_TSS");
        }
        /// <summary>
        /// Reads the Filtro table from the public dsFiltro field, not from dsPrincipal. It throws
        /// NullReferenceException while dsFiltro is null, and it returns null if that DataSet has
        /// no table of that name.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
        /// <summary>
        /// Returns the table that CargarIncidencias fills, with its aliased column names.
        /// </summary>
        public DataTable DataSourceIncidentes
        {
            get
            {
                return dsPrincipal.Tables["PESVINFRAESTRUCTURAACC_TSS"];
            }
        }
        /// <summary>
        /// Physically deletes the incident rows whose CODREGISTRO equals the argument. It follows
        /// the same clear, rebuild, run and audit steps as EliminarDocumento on the shared
        /// dcInsDatos.
        /// </summary>
        public void EliminarDocumentoACC(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("PESVINFRAESTRUCTURAACC_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM PESVINFRAESTRUCTURAACC_TSS " +
                                     " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            string sComando = String.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "PESVINFRAESTRUCTURAACC_TSS ", "D", sComando);
        }
		#endregion		
		/// <summary>
		/// Returns the main-record table that Seleccionar fills, under the same table name used
		/// there; read it after that call.
		/// </summary>
		public DataTable DataSource {
			get {
				return dsPrincipal.Tables["PESVINFRAESTRUCTURA_TSS"];
			}
		}
	}
}
