/*
 * Reads and writes vehicle records in PESVVEHICULO_TSS and in the child tables that hang off a
 * vehicle (maintenance, comparendos, ingreso, SOAT, tecnomecánica, ubicación, documents and
 * conductors), filling one shared DataSet for display. Every command is created by Motor on a
 * single connection built in the constructor. The main-table commands get fixed SQL once, while
 * the child methods rewrite the text and parameters of the shared dcInsDatos and dcSelFechas on
 * every call. Apart from CargarFiltro, each operation calls Motor.Seguridad.Permiso with the table
 * name and a letter (I, U, S or D) before touching the database. Most writes then record a trail
 * through Motor.Auditoria.Pista. Each DataSource property reads a table by name from dsPrincipal,
 * so the matching Seleccionar or Cargar method has to run before that table holds data.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Clase de acceso a datos PESVVEHICULO
	/// </summary>
	public class PESVVehiculoBD : BaseBD
	{
		/// <summary>
		/// DataSet donde se cargan los datos en los metodos seleccionar
		/// </summary>
		PESVVehiculoDs dsPrincipal;
		/// <summary>
		/// Commando que inserta el registro de PESVVEHICULO
		/// </summary>
		IDbCommand dcIns;
		/// <summary>
		/// Comando que inserta los datos de las tablas PESVVEHICULOxx
		/// </summary>
		IDbCommand dcInsDatos;
		/// <summary>
		/// Comando que actualiza el registro de PESVVEHICULO
		/// </summary>
		IDbCommand dcUpd;
		/// <summary>
		/// Comando que borra el registro de PESVVEHICULO
		/// </summary>
		IDbCommand dcDel;
		/// <summary>
		/// Comando que consulta el registro de PESVVEHICULO
		/// </summary>
		IDbCommand dcSel;
		/// <summary>
		/// Comando que consulta los datos de PESVVEHICULOxx
		/// </summary>
		IDbCommand dcSelFechas;
		/// <summary>
		/// Comando que carga la informacion del centro de costo
		/// </summary>
		IDbCommand dcSelCC;
		/// <summary>
		/// Conexion de BD que usan los comandos
		/// </summary>
		IDbConnection cnBD;
		/// <summary>
		/// Adaptador que carga la informacion de PESVVEHICULO
		/// </summary>
		IDbDataAdapter daDatos;
		/// <summary>
		/// Adaptador que carga la informacion de PESVVEHICULOxx
		/// </summary>
		IDbDataAdapter daDatosFecha;
		/// <summary>
		/// Adaptador que carga la informacion del centro de cosot
		/// </summary>
		IDbDataAdapter daDatosCC;
		IDbDataAdapter daFiltro;
		IDbDataAdapter daSelGeneral;
		/// <summary>
		/// DataSourceFiltro reads the "Filtro" table of this DataSet. The class never assigns it,
		/// so the caller has to fill it before reading that property.
		/// </summary>
		public System.Data.DataSet dsFiltro;
        IDbCommand dcSelGeneral;
        IDbCommand dcSelFiltro;
        /// <summary>
        /// Creates the connection, the commands bound to it and the adapters over the select
        /// commands, then fixes the SQL for insert, update, soft delete and select on the main
        /// table. Each Motor.CrearParam call returns the placeholder text that is spliced into the
        /// SQL. The later Motor.ValorParam calls assign values by those same names.
        /// </summary>
        public PESVVehiculoBD (Motor MotorBD) : base (MotorBD)
		{
			dsPrincipal = new PESVVehiculoDs();
			// All commands below use this one connection, so they share it rather than each
			// opening its own.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd= Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
			dcSelCC = Motor.CrearCommand(cnBD);
			dcSelGeneral = Motor.CrearCommand(cnBD);
			// Each adapter wraps one select command. A later change to a command's text, such as
			// the child loads rewriting dcSelFechas, is what daDatosFecha then runs.
			daDatos = Motor.CrearDataAdapter(dcSel);
			daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC = Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
			// The parameters are appended in the same order as the column list, and a new column
			// must be added at the same position in both. Activo takes the literal 1 instead of a
			// parameter, so every inserted vehicle starts out active.
			dcIns.CommandText="Insert into PESVVEHICULO_TSS(CodRegistro, " +
			"FechaDiligenciamiento, Placa, Fasecolda, Marca, Clase, Linea, Linea2, Modelo, Cilindraje, Color, TIpoCarroceria, NivelBlindaje, Combustible, Chip, CapacidadTanque, TanqueoAutorizadoMensual, CapacidadPSI, NumeroMotor, VIN, NumeroSerie, NumeroChasis, NumeroLicencia, Kilometraje, FechaRevisionKilometraje, OrganismoTransito, EstadoGeneral, SituacionBaja, TipoPoliza, Observaciones, TipoAdquisicion, NITRunt, ObservacionesSeguros, CodEmpresa, Servicio, Activo) values(" + 
			Motor.CrearParam(dcIns, "CodRegistro") + "," + 
			Motor.CrearParam(dcIns, "FechaDiligenciamiento") + "," + 
			Motor.CrearParam(dcIns, "Placa") + "," + 
			Motor.CrearParam(dcIns, "Fasecolda") + "," + 
			Motor.CrearParam(dcIns, "Marca") + "," + 
			Motor.CrearParam(dcIns, "Clase") + "," + 
			Motor.CrearParam(dcIns, "Linea") + "," + 
			Motor.CrearParam(dcIns, "Linea2") + "," + 
			Motor.CrearParam(dcIns, "Modelo") + "," + 
			Motor.CrearParam(dcIns, "Cilindraje") + "," + 
			Motor.CrearParam(dcIns, "Color") + "," + 
			Motor.CrearParam(dcIns, "TIpoCarroceria") + "," + 
			Motor.CrearParam(dcIns, "NivelBlindaje") + "," + 
			Motor.CrearParam(dcIns, "Combustible") + "," + 
			Motor.CrearParam(dcIns, "Chip") + "," + 
			Motor.CrearParam(dcIns, "CapacidadTanque") + "," + 
			Motor.CrearParam(dcIns, "TanqueoAutorizadoMensual") + "," + 
			Motor.CrearParam(dcIns, "CapacidadPSI") + "," + 
			Motor.CrearParam(dcIns, "NumeroMotor") + "," + 
			Motor.CrearParam(dcIns, "VIN") + "," + 
			Motor.CrearParam(dcIns, "NumeroSerie") + "," + 
			Motor.CrearParam(dcIns, "NumeroChasis") + "," + 
			Motor.CrearParam(dcIns, "NumeroLicencia") + "," + 
			Motor.CrearParam(dcIns, "Kilometraje") + "," + 
			Motor.CrearParam(dcIns, "FechaRevisionKilometraje") + "," + 
			Motor.CrearParam(dcIns, "OrganismoTransito") + "," + 
			Motor.CrearParam(dcIns, "EstadoGeneral") + "," + 
			Motor.CrearParam(dcIns, "SituacionBaja") + "," + 
			Motor.CrearParam(dcIns, "TipoPoliza") + "," + 
			Motor.CrearParam(dcIns, "Observaciones") + "," + 
			Motor.CrearParam(dcIns, "TipoAdquisicion") + "," + 
			Motor.CrearParam(dcIns, "NITRunt") + "," + 
			Motor.CrearParam(dcIns, "ObservacionesSeguros") + "," + 
			Motor.CrearParam(dcIns, "CodEmpresa") + "," + 
			Motor.CrearParam(dcIns, "Servicio") +", 1)";
			// Overwrites every data column of the row matched by CODREGISTRO, including
			// CodEmpresa. Activo is not in the SET list, so updating a soft-deleted vehicle leaves
			// it inactive.
			dcUpd.CommandText = "Update PESVVEHICULO_TSS set " +
			"FechaDiligenciamiento=" + Motor.CrearParam(dcUpd, "FechaDiligenciamiento") + ", " + 
			"Placa=" + Motor.CrearParam(dcUpd, "Placa") + ", " + 
			"Fasecolda=" + Motor.CrearParam(dcUpd, "Fasecolda") + ", " + 
			"Marca=" + Motor.CrearParam(dcUpd, "Marca") + ", " + 
			"Clase=" + Motor.CrearParam(dcUpd, "Clase") + ", " + 
			"Linea=" + Motor.CrearParam(dcUpd, "Linea") + ", " + 
			"Linea2=" + Motor.CrearParam(dcUpd, "Linea2") + ", " + 
			"Modelo=" + Motor.CrearParam(dcUpd, "Modelo") + ", " + 
			"Cilindraje=" + Motor.CrearParam(dcUpd, "Cilindraje") + ", " + 
			"Color=" + Motor.CrearParam(dcUpd, "Color") + ", " + 
			"TIpoCarroceria=" + Motor.CrearParam(dcUpd, "TIpoCarroceria") + ", " + 
			"NivelBlindaje=" + Motor.CrearParam(dcUpd, "NivelBlindaje") + ", " + 
			"Combustible=" + Motor.CrearParam(dcUpd, "Combustible") + ", " + 
			"Chip=" + Motor.CrearParam(dcUpd, "Chip") + ", " + 
			"CapacidadTanque=" + Motor.CrearParam(dcUpd, "CapacidadTanque") + ", " + 
			"TanqueoAutorizadoMensual=" + Motor.CrearParam(dcUpd, "TanqueoAutorizadoMensual") + ", " + 
			"CapacidadPSI=" + Motor.CrearParam(dcUpd, "CapacidadPSI") + ", " + 
			"NumeroMotor=" + Motor.CrearParam(dcUpd, "NumeroMotor") + ", " + 
			"VIN=" + Motor.CrearParam(dcUpd, "VIN") + ", " + 
			"NumeroSerie=" + Motor.CrearParam(dcUpd, "NumeroSerie") + ", " + 
			"NumeroChasis=" + Motor.CrearParam(dcUpd, "NumeroChasis") + ", " + 
			"NumeroLicencia=" + Motor.CrearParam(dcUpd, "NumeroLicencia") + ", " + 
			"Kilometraje=" + Motor.CrearParam(dcUpd, "Kilometraje") + ", " + 
			"FechaRevisionKilometraje=" + Motor.CrearParam(dcUpd, "FechaRevisionKilometraje") + ", " + 
			"OrganismoTransito=" + Motor.CrearParam(dcUpd, "OrganismoTransito") + ", " + 
			"EstadoGeneral=" + Motor.CrearParam(dcUpd, "EstadoGeneral") + ", " + 
			"SituacionBaja=" + Motor.CrearParam(dcUpd, "SituacionBaja") + ", " + 
			"TipoPoliza=" + Motor.CrearParam(dcUpd, "TipoPoliza") + ", " + 
			"Observaciones=" + Motor.CrearParam(dcUpd, "Observaciones") + ", " + 
			"TipoAdquisicion=" + Motor.CrearParam(dcUpd, "TipoAdquisicion") + ", " + 
			"NITRunt=" + Motor.CrearParam(dcUpd, "NITRunt") + ", " + 
			"ObservacionesSeguros=" + Motor.CrearParam(dcUpd, "ObservacionesSeguros") + ", " + 
			"CodEmpresa=" + Motor.CrearParam(dcUpd, "CodEmpresa") + ", " + 
			"Servicio=" + Motor.CrearParam(dcUpd, "Servicio")+ 
			" where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
			// Borrar removes nothing. It flips ACTIVO to 0, so the row stays in the table and can
			// still be found through CargarFiltro with Eliminados set to "Si".
			dcDel.CommandText="UPDATE PESVVEHICULO_TSS SET ACTIVO = 0 " + 
			" where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");
			// Loads one vehicle by CODREGISTRO without filtering on ACTIVO, so soft-deleted rows
			// still load. Activo is not among the selected columns.
			dcSel.CommandText="Select CodRegistro, " +
			"FechaDiligenciamiento, Placa, Fasecolda, Marca, Clase, Linea, Linea2, Modelo, Cilindraje, Color, TIpoCarroceria, NivelBlindaje, Combustible, Chip, CapacidadTanque, TanqueoAutorizadoMensual, CapacidadPSI, NumeroMotor, VIN, NumeroSerie, NumeroChasis, NumeroLicencia, Kilometraje, FechaRevisionKilometraje, OrganismoTransito, EstadoGeneral, SituacionBaja, TipoPoliza, Observaciones, TipoAdquisicion, NITRunt, ObservacionesSeguros, CodEmpresa, Servicio from PESVVEHICULO_TSS " + 
			" where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
		}
		#region IDisposable Members

		/// <summary>
		/// When disposing, releases the connection, the DataSet and the seven commands created with
		/// an explicit Dispose here. It then nulls those fields in every case before handing off to
		/// BaseBD. Calling any method afterwards hits a null field and throws
		/// NullReferenceException.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing){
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
			dcUpd=null;
			dcDel=null;
			dcSel=null;
			dcSelFechas=null;
			dcSelCC=null;
			base.Dispose (disposing);
		}
		#endregion
		/// <summary>
		/// Inserta un registro de la tabla PESVVEHICULO
		/// <returns>Inserta un registro en la tabla PESVVEHICULO</returns>
		/// </summary>
		public void Insertar(object CodRegistro, object FechaDiligenciamiento, object Placa, object Fasecolda, object Marca, object Clase, object Linea, object Linea2, object Modelo, object Cilindraje, object Color, object TIpoCarroceria, object NivelBlindaje, object Combustible, object Chip, object CapacidadTanque, object TanqueoAutorizadoMensual, object CapacidadPSI, object NumeroMotor, object VIN, object NumeroSerie, object NumeroChasis, object NumeroLicencia, object Kilometraje, object FechaRevisionKilometraje, object OrganismoTransito, object EstadoGeneral, object SituacionBaja, object TipoPoliza, object Observaciones, object TipoAdquisicion, object NITRunt, object ObservacionesSeguros, object CodEmpresa, object Servicio){
			// The audit text is built before the permission check and before any database work. It
			// calls ToString on every argument, so a null argument throws NullReferenceException
			// and nothing is written. DBNull.Value is accepted and shows as an empty value, for
			// example " Placa= Marca=...".
			string sCamposAuditoria = " CodRegistro=" + CodRegistro.ToString() + " FechaDiligenciamiento=" + FechaDiligenciamiento.ToString() + " Placa=" + Placa.ToString() + " Fasecolda=" + Fasecolda.ToString() + " Marca=" + Marca.ToString() + " Clase=" + Clase.ToString() + " Linea=" + Linea.ToString() + " Linea2=" + Linea2.ToString() + " Modelo=" + Modelo.ToString() + " Cilindraje=" + Cilindraje.ToString() + " Color=" + Color.ToString() + " TIpoCarroceria=" + TIpoCarroceria.ToString() + " NivelBlindaje=" + NivelBlindaje.ToString() + " Combustible=" + Combustible.ToString() + " Chip=" + Chip.ToString() + " CapacidadTanque=" + CapacidadTanque.ToString() + " TanqueoAutorizadoMensual=" + TanqueoAutorizadoMensual.ToString() + " CapacidadPSI=" + CapacidadPSI.ToString() + " NumeroMotor=" + NumeroMotor.ToString() + " VIN=" + VIN.ToString() + " NumeroSerie=" + NumeroSerie.ToString() + " NumeroChasis=" + NumeroChasis.ToString() + " NumeroLicencia=" + NumeroLicencia.ToString() + " Kilometraje=" + Kilometraje.ToString() + " FechaRevisionKilometraje=" + FechaRevisionKilometraje.ToString() + " OrganismoTransito=" + OrganismoTransito.ToString() + " EstadoGeneral=" + EstadoGeneral.ToString() + " SituacionBaja=" + SituacionBaja.ToString() + " TipoPoliza=" + TipoPoliza.ToString() + " Observaciones=" + Observaciones.ToString() + " TipoAdquisicion=" + TipoAdquisicion.ToString() + " NITRunt=" + NITRunt.ToString() + " ObservacionesSeguros=" + ObservacionesSeguros.ToString() + " CodEmpresa=" + CodEmpresa.ToString() + " Servicio=" + Servicio.ToString();
			// The check runs before any parameter is set. If it throws, the row is neither
			// inserted nor audited.
			Motor.Seguridad.Permiso("PESVVEHICULO_TSS", "I");
			// The parameters were registered in the constructor, so each call only overwrites
			// their values. An argument left out here would keep the value from the previous
			// insert.
			Motor.ValorParam(dcIns,  "CodRegistro", CodRegistro);
			Motor.ValorParam(dcIns,  "FechaDiligenciamiento", FechaDiligenciamiento);
			Motor.ValorParam(dcIns,  "Placa", Placa);
			Motor.ValorParam(dcIns,  "Fasecolda", Fasecolda);
			Motor.ValorParam(dcIns,  "Marca", Marca);
			Motor.ValorParam(dcIns,  "Clase", Clase);
			Motor.ValorParam(dcIns,  "Linea", Linea);
			Motor.ValorParam(dcIns,  "Linea2", Linea2);
			Motor.ValorParam(dcIns,  "Modelo", Modelo);
			Motor.ValorParam(dcIns,  "Cilindraje", Cilindraje);
			Motor.ValorParam(dcIns,  "Color", Color);
			Motor.ValorParam(dcIns,  "TIpoCarroceria", TIpoCarroceria);
			Motor.ValorParam(dcIns,  "NivelBlindaje", NivelBlindaje);
			Motor.ValorParam(dcIns,  "Combustible", Combustible);
			Motor.ValorParam(dcIns,  "Chip", Chip);
			Motor.ValorParam(dcIns,  "CapacidadTanque", CapacidadTanque);
			Motor.ValorParam(dcIns,  "TanqueoAutorizadoMensual", TanqueoAutorizadoMensual);
			Motor.ValorParam(dcIns,  "CapacidadPSI", CapacidadPSI);
			Motor.ValorParam(dcIns,  "NumeroMotor", NumeroMotor);
			Motor.ValorParam(dcIns,  "VIN", VIN);
			Motor.ValorParam(dcIns,  "NumeroSerie", NumeroSerie);
			Motor.ValorParam(dcIns,  "NumeroChasis", NumeroChasis);
			Motor.ValorParam(dcIns,  "NumeroLicencia", NumeroLicencia);
			Motor.ValorParam(dcIns,  "Kilometraje", Kilometraje);
			Motor.ValorParam(dcIns,  "FechaRevisionKilometraje", FechaRevisionKilometraje);
			Motor.ValorParam(dcIns,  "OrganismoTransito", OrganismoTransito);
			Motor.ValorParam(dcIns,  "EstadoGeneral", EstadoGeneral);
			Motor.ValorParam(dcIns,  "SituacionBaja", SituacionBaja);
			Motor.ValorParam(dcIns,  "TipoPoliza", TipoPoliza);
			Motor.ValorParam(dcIns,  "Observaciones", Observaciones);
			Motor.ValorParam(dcIns,  "TipoAdquisicion", TipoAdquisicion);
			Motor.ValorParam(dcIns,  "NITRunt", NITRunt);
			Motor.ValorParam(dcIns,  "ObservacionesSeguros", ObservacionesSeguros);
			Motor.ValorParam(dcIns,  "CodEmpresa", CodEmpresa);
			Motor.ValorParam(dcIns,  "Servicio", Servicio);
			// The audit entry below is written only after this statement returns. A failed insert
			// therefore leaves no audit trace.
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SO", "PESVVEHICULO_TSS", "I", sCamposAuditoria);
		}
		/// <summary>
		/// Actualiza un registro de la tabla PESVVEHICULO
		/// <returns>Actualiza en la tabla PESVVEHICULO</returns>
		/// </summary>
		public void Actualizar(object CodRegistro, object FechaDiligenciamiento, object Placa, object Fasecolda, object Marca, object Clase, object Linea, object Linea2, object Modelo, object Cilindraje, object Color, object TIpoCarroceria, object NivelBlindaje, object Combustible, object Chip, object CapacidadTanque, object TanqueoAutorizadoMensual, object CapacidadPSI, object NumeroMotor, object VIN, object NumeroSerie, object NumeroChasis, object NumeroLicencia, object Kilometraje, object FechaRevisionKilometraje, object OrganismoTransito, object EstadoGeneral, object SituacionBaja, object TipoPoliza, object Observaciones, object TipoAdquisicion, object NITRunt, object ObservacionesSeguros, object CodEmpresa, object Servicio){
			// The audit string is built up front, as in Insertar, so a null argument fails before
			// the update runs.
			string sCamposAuditoria = " CodRegistro=" + CodRegistro.ToString() + " FechaDiligenciamiento=" + FechaDiligenciamiento.ToString() + " Placa=" + Placa.ToString() + " Fasecolda=" + Fasecolda.ToString() + " Marca=" + Marca.ToString() + " Clase=" + Clase.ToString() + " Linea=" + Linea.ToString() + " Linea2=" + Linea2.ToString() + " Modelo=" + Modelo.ToString() + " Cilindraje=" + Cilindraje.ToString() + " Color=" + Color.ToString() + " TIpoCarroceria=" + TIpoCarroceria.ToString() + " NivelBlindaje=" + NivelBlindaje.ToString() + " Combustible=" + Combustible.ToString() + " Chip=" + Chip.ToString() + " CapacidadTanque=" + CapacidadTanque.ToString() + " TanqueoAutorizadoMensual=" + TanqueoAutorizadoMensual.ToString() + " CapacidadPSI=" + CapacidadPSI.ToString() + " NumeroMotor=" + NumeroMotor.ToString() + " VIN=" + VIN.ToString() + " NumeroSerie=" + NumeroSerie.ToString() + " NumeroChasis=" + NumeroChasis.ToString() + " NumeroLicencia=" + NumeroLicencia.ToString() + " Kilometraje=" + Kilometraje.ToString() + " FechaRevisionKilometraje=" + FechaRevisionKilometraje.ToString() + " OrganismoTransito=" + OrganismoTransito.ToString() + " EstadoGeneral=" + EstadoGeneral.ToString() + " SituacionBaja=" + SituacionBaja.ToString() + " TipoPoliza=" + TipoPoliza.ToString() + " Observaciones=" + Observaciones.ToString() + " TipoAdquisicion=" + TipoAdquisicion.ToString() + " NITRunt=" + NITRunt.ToString() + " ObservacionesSeguros=" + ObservacionesSeguros.ToString() + " CodEmpresa=" + CodEmpresa.ToString() + " Servicio=" + Servicio.ToString();
			// Uses the "U" right for the same table name that Insertar checks with "I".
			Motor.Seguridad.Permiso("PESVVEHICULO_TSS", "U");
			// This value feeds the WHERE clause. A code that matches no row makes the update
			// change nothing, yet it is still audited.
			Motor.ValorParam(dcUpd,  "CodRegistro", CodRegistro);
			Motor.ValorParam(dcUpd,  "FechaDiligenciamiento", FechaDiligenciamiento);
			Motor.ValorParam(dcUpd,  "Placa", Placa);
			Motor.ValorParam(dcUpd,  "Fasecolda", Fasecolda);
			Motor.ValorParam(dcUpd,  "Marca", Marca);
			Motor.ValorParam(dcUpd,  "Clase", Clase);
			Motor.ValorParam(dcUpd,  "Linea", Linea);
			Motor.ValorParam(dcUpd,  "Linea2", Linea2);
			Motor.ValorParam(dcUpd,  "Modelo", Modelo);
			Motor.ValorParam(dcUpd,  "Cilindraje", Cilindraje);
			Motor.ValorParam(dcUpd,  "Color", Color);
			Motor.ValorParam(dcUpd,  "TIpoCarroceria", TIpoCarroceria);
			Motor.ValorParam(dcUpd,  "NivelBlindaje", NivelBlindaje);
			Motor.ValorParam(dcUpd,  "Combustible", Combustible);
			Motor.ValorParam(dcUpd,  "Chip", Chip);
			Motor.ValorParam(dcUpd,  "CapacidadTanque", CapacidadTanque);
			Motor.ValorParam(dcUpd,  "TanqueoAutorizadoMensual", TanqueoAutorizadoMensual);
			Motor.ValorParam(dcUpd,  "CapacidadPSI", CapacidadPSI);
			Motor.ValorParam(dcUpd,  "NumeroMotor", NumeroMotor);
			Motor.ValorParam(dcUpd,  "VIN", VIN);
			Motor.ValorParam(dcUpd,  "NumeroSerie", NumeroSerie);
			Motor.ValorParam(dcUpd,  "NumeroChasis", NumeroChasis);
			Motor.ValorParam(dcUpd,  "NumeroLicencia", NumeroLicencia);
			Motor.ValorParam(dcUpd,  "Kilometraje", Kilometraje);
			Motor.ValorParam(dcUpd,  "FechaRevisionKilometraje", FechaRevisionKilometraje);
			Motor.ValorParam(dcUpd,  "OrganismoTransito", OrganismoTransito);
			Motor.ValorParam(dcUpd,  "EstadoGeneral", EstadoGeneral);
			Motor.ValorParam(dcUpd,  "SituacionBaja", SituacionBaja);
			Motor.ValorParam(dcUpd,  "TipoPoliza", TipoPoliza);
			Motor.ValorParam(dcUpd,  "Observaciones", Observaciones);
			Motor.ValorParam(dcUpd,  "TipoAdquisicion", TipoAdquisicion);
			Motor.ValorParam(dcUpd,  "NITRunt", NITRunt);
			Motor.ValorParam(dcUpd,  "ObservacionesSeguros", ObservacionesSeguros);
			Motor.ValorParam(dcUpd,  "CodEmpresa", CodEmpresa);
			Motor.ValorParam(dcUpd,  "Servicio", Servicio);
			// After the update runs, the audit call below records the full set of new values, not
			// the previous ones.
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "PESVVEHICULO_TSS", "U", sCamposAuditoria);
		}
		/// <summary>
		/// Selecciona un registro de la tabla PESVVEHICULO
		/// <returns>Carga la informacion en el dsPrincipal</returns>
		/// </summary>
		public void Seleccionar(decimal CodRegistro)
		{
			// The audit trail for a read carries only the key that was requested.
			string sCamposAuditoria = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("PESVVEHICULO_TSS", "S");
			// Only the key is bound. The select text itself was fixed in the constructor.
			Motor.ValorParam(dcSel,  "CodRegistro", CodRegistro);
			// Fills the "PESVVEHICULO_TSS" table of dsPrincipal, which the DataSource property
			// exposes.
			Motor.CargarDatos(dsPrincipal, daDatos, "PESVVEHICULO_TSS");
			Motor.Auditoria.Pista("SO", "PESVVEHICULO_TSS", "S", sCamposAuditoria);
		}
		/// <summary>
		/// Borra un registro de la tabala PESVVEHICULO
		/// <returns>Borra el registro en la tabla PESVVEHICULO</returns>
		/// </summary>
		public void Borrar(decimal CodRegistro)
		{
			// Seleccionar and Borrar take a decimal key, while Insertar and Actualizar take
			// object. Here ToString cannot fail.
			string sCamposAuditoria = " CodRegistro=" + CodRegistro.ToString();
			// The "D" right guards the soft delete even though the SQL is an UPDATE.
			Motor.Seguridad.Permiso("PESVVEHICULO_TSS", "D");
			Motor.ValorParam(dcDel,  "CodRegistro", CodRegistro);
			// Runs the ACTIVO = 0 update. Child rows in the PESVVEHICULOxx tables are not touched.
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "PESVVEHICULO_TSS", "D", sCamposAuditoria);
		}
		/// <summary>
		/// Builds only a chain of conditions, each beginning with " AND ", on a fresh command. The
		/// caller has to place it after a query that already has a WHERE clause. An argument is
		/// skipped when its ToString is empty, which is the case for "" and DBNull.Value. For
		/// example, Placa "ABC" with Marca, Clase and CodEmpresa empty and Eliminados "No" gives "
		/// AND " + the Placa condition + " AND ACTIVO = 1".
		/// </summary>
		public IDbCommand CargarFiltro(object Placa, object Marca, object Clase, object CodEmpresa, object Eliminados)
		{
			// A new command is created on each call, so filters from earlier calls never
			// accumulate.
			IDbCommand cm = Motor.CrearCommand(cnBD);
			{
				// The text of the Placa, Marca and Clase conditions comes from
				// Motor.Sql.DividirParaLike, which is given the value, the column name and this
				// command.
				if (Placa.ToString() != "") cm.CommandText = cm.CommandText + " AND " + Motor.Sql.DividirParaLike(Placa.ToString(), "Placa", cm);
				if (Marca.ToString() != "") cm.CommandText = cm.CommandText + " AND " + Motor.Sql.DividirParaLike(Marca.ToString(), "Marca", cm);
				if (Clase.ToString() != "") cm.CommandText = cm.CommandText + " AND " + Motor.Sql.DividirParaLike(Clase.ToString(), "Clase", cm);
				// Unlike the text filters, CodEmpresa is compared for equality through a bound
				// parameter.
				if (CodEmpresa.ToString() != "") cm.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(cm, "CODEMPRESA", CodEmpresa);
				// Only the exact string "Si" selects the soft-deleted vehicles. Any other value,
				// including "si" or an empty string, selects the active ones.
				if (Eliminados.ToString() == "Si")
					cm.CommandText += " AND ACTIVO = 0";
				else
					cm.CommandText += " AND ACTIVO = 1";
				return cm;
			}
		} // Fin CargarFiltro
		/// <summary>
		/// DataTableCollection returns null for a name it does not contain, so this is null until
		/// dsFiltro holds a "Filtro" table.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get{return dsFiltro.Tables["Filtro"];}
		} // Fin DataSourceFiltro
		// Fin de Administracion Vehiculo
		public DataTable DataSource
		{
			// Null until Seleccionar has run, because the table only appears in dsPrincipal once
			// CargarDatos fills it.
			get{return dsPrincipal.Tables["PESVVEHICULO_TSS"];}
		}
		//
		// Modulo de Adhesion de PESV
		//
		/// <summary>
		/// INSERTA UN DATO LA TABLA PESVVEHICULOMANT
		/// </summary>
		public void InsertarMantenimiento(object CodRegistro, object CodVehiculo, object Tipo, object Fecha, object Kilometraje)
		{
			// The child-table methods each check their own table name rather than the vehicle
			// table, so a user needs rights on every child table separately.
			Motor.Seguridad.Permiso("PESVVEHICULOMANT_TSS ", "I");
			// dcInsDatos is shared by every child insert and delete. Clearing it first drops the
			// parameters left by the previous call, which would otherwise stay attached beside the
			// new ones.
			dcInsDatos.Parameters.Clear();
			// The text is rebuilt on every call. This overload of CrearParam takes the value
			// directly, so no separate ValorParam step is needed.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOMANT_TSS (CODREGISTRO, CODVEHICULO, TIPO, FECHA, KILOMETRAJE) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "TIPO", Tipo) + ", " +
				Motor.CrearParam(dcInsDatos, "FECHA", Fecha) + ", " +
				Motor.CrearParam(dcInsDatos, "KILOMETRAJE", Kilometraje) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// Here the audit text is built after the insert has run. A ToString failure on an
			// argument therefore surfaces only after the row has been written.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODVEHICULO={1},TIPO={2},FECHA={3},KILOMETRAJE={4}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), Tipo.ToString(), Fecha.ToString(), Kilometraje.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOMANT_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarMantenimiento
		
		/// <summary>
		/// CARGA UN DATO EN PESVVEHICULOMANT
		/// </summary>
		public void CargarMantenimimento(decimal oCodigoLista)
		{
			// dcSelFechas and daDatosFecha are shared by every child load in this class, so each
			// Cargar method replaces the command text and parameters before filling.
			Motor.Seguridad.Permiso("PESVVEHICULOMANT_TSS", "S");
			// Without this clear, the CODVEHICULO parameter from an earlier load would remain on
			// the command alongside the new one.
			dcSelFechas.Parameters.Clear();
			// Returns every maintenance row of one vehicle, matched through CODVEHICULO against
			// the main table's CodRegistro.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODVEHICULO, TIPO, FECHA, KILOMETRAJE\r\n\t\t\t\tfrom  PESVVEHICULOMANT_TSS\r\n" +
				"                where CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Fills "PESVVEHICULOMANT_TSS" in dsPrincipal for DataSourceMantenimiento. Child loads
			// write no audit entry.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOMANT_TSS");
		} // Fin de CargarMantenimimento
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOMANT
		/// </summary>
		public DataTable DataSourceMantenimiento
		{
			// Null until CargarMantenimimento has filled the table.
			get{return dsPrincipal.Tables["PESVVEHICULOMANT_TSS"];}
		} // Fin de DataSourceMantenimiento
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOMANT
		/// </summary>
		public void EliminarMantenimiento(object oCodRegistro)
		{
			// Child deletes are physical DELETE statements, unlike the main table's Borrar, which
			// only sets ACTIVO to 0.
			Motor.Seguridad.Permiso("PESVVEHICULOMANT_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Removes one maintenance row by its own CODREGISTRO, not every row of a vehicle.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOMANT_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOMANT_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarMantenimiento
		
		/// <summary>
		/// INSERTA UN DATO LA TABLA PESVVEHICULOCOMP
		/// </summary>
		public void InsertarComparendo(object CodRegistro, object CodVehiculo, object Comparendo, object Fecha, object FechaNotificacion, object Estado)
		{
			// Checks insert rights on the comparendo table before the shared command is reused.
			Motor.Seguridad.Permiso("PESVVEHICULOCOMP_TSS ", "I");
			// Same reuse of dcInsDatos as the maintenance insert, so the clear is required here
			// too.
			dcInsDatos.Parameters.Clear();
			// ESTADO is stored as given. CargarComparendosPendientes counts only rows whose ESTADO
			// is exactly 'Pendiente'.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOCOMP_TSS (CODREGISTRO, CODVEHICULO, COMPARENDO, FECHA, FECHANOTIFICACION, ESTADO) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "COMPARENDO", Comparendo) + ", " +
				Motor.CrearParam(dcInsDatos, "FECHA", Fecha) + ", " +
				Motor.CrearParam(dcInsDatos, "FECHANOTIFICACION", FechaNotificacion) + ", " +
				Motor.CrearParam(dcInsDatos, "ESTADO", Estado) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// Audits all six values after the insert has succeeded.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODVEHICULO={1},COMPARENDO={2},FECHA={3},FECHANOTIFICACION={4},ESTADO={5}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), Comparendo.ToString(), Fecha.ToString(), FechaNotificacion.ToString(), Estado.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOCOMP_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarComparendo
		
		/// <summary>
		/// CARGA UN DATO EN PESVVEHICULOCOMP
		/// </summary>
		public void CargarComparendo(decimal oCodigoLista)
		{
			// Checks read rights on the comparendo table before dcSelFechas is rewritten.
			Motor.Seguridad.Permiso("PESVVEHICULOCOMP_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// Lists all comparendos of the vehicle whatever their ESTADO.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODVEHICULO, COMPARENDO, FECHA, FECHANOTIFICACION, ESTADO\r\n\t\t\t\tfrom  PESVVEHICULOCOMP_TSS\r\n" +
				"                where CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Fills the "PESVVEHICULOCOMP_TSS" table read by DataSourceComparendo.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOCOMP_TSS");
		} // Fin de CargarComparendo
		
		/// <summary>
		/// CUENTA LOS COMPARENDOS PENDIENTES EN PESVVEHICULOCOMP
		/// </summary>
		public int CargarComparendosPendientes(decimal oCodigoLista)
		{
			// Uses the same read right as CargarComparendo, and it also rewrites the shared
			// dcSelFechas.
			Motor.Seguridad.Permiso("PESVVEHICULOCOMP_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// COUNT(*) always yields one row, so a vehicle without pending comparendos gives 0 and
			// not an empty result. The 'Pendiente' literal must match the stored ESTADO text
			// exactly.
			dcSelFechas.CommandText = "SELECT COUNT(*)\r\n\t\t\t\tfrom  PESVVEHICULOCOMP_TSS\r\n" +
				"                where ESTADO = 'Pendiente' AND CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Reads the scalar through Motor and converts it to int. The count goes into no
			// DataSet table, so DataSourceComparendo is left unchanged.
			return Convert.ToInt32(Motor.LeerEscalar(dcSelFechas, 0));
		} // Fin de CargarComparendosPendientes
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOCOMP
		/// </summary>
		public DataTable DataSourceComparendo
		{
			// Null until CargarComparendo has run.
			get{return dsPrincipal.Tables["PESVVEHICULOCOMP_TSS"];}
		} // Fin de DataSourceComparendo
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOCOMP
		/// </summary>
		public void EliminarComparendo(object oCodRegistro)
		{
			// Deletes a single comparendo by its own key.
			Motor.Seguridad.Permiso("PESVVEHICULOCOMP_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// A physical DELETE, so the row cannot be recovered through a filter the way
			// soft-deleted vehicles can.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOCOMP_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOCOMP_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarComparendo
		
		/// <summary>
		/// INSERTA UN DATO LA TABLA PESVVEHICULOING
		/// </summary>
		public void InsertarIngreso(object CodRegistro, object CodVehiculo, object FechaMatricula, object FechaIngreso, object Propietario)
		{
			// Checks insert rights on the ingreso table first.
			Motor.Seguridad.Permiso("PESVVEHICULOING_TSS ", "I");
			// Clears the shared command before building the ingreso insert.
			dcInsDatos.Parameters.Clear();
			// Stores the registration and entry dates and the owner for one vehicle through
			// CODVEHICULO.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOING_TSS (CODREGISTRO, CODVEHICULO, FECHAMATRICULA, FECHAINGRESO, PROPIETARIO) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "FECHAMATRICULA", FechaMatricula) + ", " +
				Motor.CrearParam(dcInsDatos, "FECHAINGRESO", FechaIngreso) + ", " +
				Motor.CrearParam(dcInsDatos, "PROPIETARIO", Propietario) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// The audit text follows the column order of the insert.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODVEHICULO={1},FECHAMATRICULA={2},FECHAINGRESO={3},PROPIETARIO={4}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), FechaMatricula.ToString(), FechaIngreso.ToString(), Propietario.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOING_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarIngreso
		
		/// <summary>
		/// CARGA UN DATO EN PESVVEHICULOING
		/// </summary>
		public void CargarIngreso(decimal oCodigoLista)
		{
			// Each load replaces the text of dcSelFechas, so only the most recent child query
			// stays on that command.
			Motor.Seguridad.Permiso("PESVVEHICULOING_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// Lists all ingreso rows of the vehicle.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODVEHICULO, FECHAMATRICULA, FECHAINGRESO, PROPIETARIO\r\n\t\t\t\tfrom  PESVVEHICULOING_TSS\r\n" +
				"                where CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Fills "PESVVEHICULOING_TSS" for DataSourceIngreso.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOING_TSS");
		} // Fin de CargarIngreso
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOING
		/// </summary>
		public DataTable DataSourceIngreso
		{
			// Null until CargarIngreso has run.
			get{return dsPrincipal.Tables["PESVVEHICULOING_TSS"];}
		} // Fin de DataSourceIngreso
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOING
		/// </summary>
		public void EliminarIngreso(object oCodRegistro)
		{
			// Checks delete rights on the ingreso table.
			Motor.Seguridad.Permiso("PESVVEHICULOING_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Deletes one ingreso row by its own CODREGISTRO.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOING_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOING_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarIngreso
		
		/// <summary>
		/// INSERTA UN DATO LA TABLA PESVVEHICULOSOAT
		/// </summary>
		public void InsertarSOAT(object CodRegistro, object CodVehiculo, object Numero, object Compania, object expedicion, object inicio, object vencimiento)
		{
			// Checks insert rights on the SOAT table.
			Motor.Seguridad.Permiso("PESVVEHICULOSOAT_TSS ", "I");
			dcInsDatos.Parameters.Clear();
			// The Compania argument is stored in CODCOMPANIA, a code that CargarSOAT joins against
			// PESVTIPO_TSS.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOSOAT_TSS (CODREGISTRO, CODVEHICULO, NUMERO, CODCOMPANIA, EXPEDICION, INICIO, VENCIMIENTO) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "NUMERO", Numero) + ", " +
				Motor.CrearParam(dcInsDatos, "CODCOMPANIA", Compania) + ", " +
				Motor.CrearParam(dcInsDatos, "EXPEDICION", expedicion) + ", " +
				Motor.CrearParam(dcInsDatos, "INICIO", inicio) + ", " +
				Motor.CrearParam(dcInsDatos, "VENCIMIENTO", vencimiento) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// The audit uses the column names, for example CODCOMPANIA, rather than the parameter
			// names.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODVEHICULO={1},NUMERO={2},CODCOMPANIA={3},EXPEDICION={4},INICIO={5},VENCIMIENTO={6}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), Numero.ToString(), Compania.ToString(), expedicion.ToString(), inicio.ToString(), vencimiento.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOSOAT_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarSOAT
		
		/// <summary>
		/// CARGA UN DATO EN PESVVEHICULOSOAT
		/// </summary>
		public void CargarSOAT(decimal oCodigoLista)
		{
			// Checks read rights on the SOAT table only, even though the query also reads
			// PESVTIPO_TSS.
			Motor.Seguridad.Permiso("PESVVEHICULOSOAT_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// The INNER JOIN adds the company's VALOR as COMPANIA. A SOAT row whose CODCOMPANIA
			// has no match in PESVTIPO_TSS is left out of the result altogether.
			dcSelFechas.CommandText = "SELECT t.CODREGISTRO, t.CODVEHICULO, t.NUMERO, t.CODCOMPANIA, t1.VALOR COMPANIA, t.EXPEDICION, t.INICIO, t.VENCIMIENTO\r\n\t\t\t\tfrom  PESVVEHICULOSOAT_TSS t\r\n\t\t\t\tINNER JOIN PESVTIPO_TSS t1 ON (t.CODCOMPANIA = t1.CODREGISTRO)\r\n" +
				"                where CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Fills "PESVVEHICULOSOAT_TSS", which also carries the joined COMPANIA column.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOSOAT_TSS");
		} // Fin de CargarSOAT
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOSOAT
		/// </summary>
		public DataTable DataSourceSOAT
		{
			// Null until CargarSOAT has run.
			get{return dsPrincipal.Tables["PESVVEHICULOSOAT_TSS"];}
		} // Fin de DataSourceSOAT
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOSOAT
		/// </summary>
		public void EliminarSOAT(object oCodRegistro)
		{
			// Checks delete rights on the SOAT table.
			Motor.Seguridad.Permiso("PESVVEHICULOSOAT_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Deletes one SOAT row by its own key.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOSOAT_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOSOAT_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarSOAT

		/// <summary>
		/// INSERTA UN DATO LA TABLA PESVVEHICULOTECNO
		/// </summary>
		public void InsertarTecnomecanica(object CodRegistro, object CodVehiculo, object Numero, object expedicion, object vencimiento)
		{
			// Checks insert rights on the tecnomecánica table.
			Motor.Seguridad.Permiso("PESVVEHICULOTECNO_TSS ", "I");
			dcInsDatos.Parameters.Clear();
			// Stores the certificate number with its issue and expiry dates for the vehicle.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOTECNO_TSS (CODREGISTRO, CODVEHICULO, NUMERO, EXPEDICION, VENCIMIENTO) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "NUMERO", Numero) + ", " +
				Motor.CrearParam(dcInsDatos, "EXPEDICION", expedicion) + ", " +
				Motor.CrearParam(dcInsDatos, "VENCIMIENTO", vencimiento) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// Audits after the insert, in the same order as the columns.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODVEHICULO={1},NUMERO={2},EXPEDICION={3},VENCIMIENTO={4}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), Numero.ToString(), expedicion.ToString(), vencimiento.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOTECNO_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarTecnomecanica
		
		/// <summary>
		/// CARGA UN DATO EN PESVVEHICULOTECNO
		/// </summary>
		public void CargarTecnomecanica(decimal oCodigoLista)
		{
			// Checks read rights on the tecnomecánica table.
			Motor.Seguridad.Permiso("PESVVEHICULOTECNO_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// Lists all tecnomecánica rows of the vehicle.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODVEHICULO, NUMERO, EXPEDICION, VENCIMIENTO\r\n\t\t\t\tfrom  PESVVEHICULOTECNO_TSS \r\n" +
				"                where CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Fills "PESVVEHICULOTECNO_TSS" for DataSourceTecnomecanica.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOTECNO_TSS");
		} // Fin de CargarTecnomecanica
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOTECNO
		/// </summary>
		public DataTable DataSourceTecnomecanica
		{
			// Null until CargarTecnomecanica has run.
			get{return dsPrincipal.Tables["PESVVEHICULOTECNO_TSS"];}
		} // Fin de DataSourceTecnomecanica
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOTECNO
		/// </summary>
		public void EliminarTecnomecanica(object oCodRegistro)
		{
			// Checks delete rights on the tecnomecánica table.
			Motor.Seguridad.Permiso("PESVVEHICULOTECNO_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Deletes one tecnomecánica row by its own key.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOTECNO_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOTECNO_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarTecnomecanica

		/// <summary>
		/// INSERTA UN DATO LA TABLA PESVVEHICULOUBI
		/// </summary>
		public void InsertarUbicacion(object CodRegistro, object CodVehiculo, object Ubicacion, object CodCorporacion, object Ciudad, object Despacho)
		{
			// Checks insert rights on the location table.
			Motor.Seguridad.Permiso("PESVVEHICULOUBI_TSS ", "I");
			dcInsDatos.Parameters.Clear();
			// CODCORPORACION holds a code that CargarUbicacion looks up in PESVTIPO_TSS.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOUBI_TSS (CODREGISTRO, CODVEHICULO, UBICACION, CODCORPORACION, CIUDAD, DESPACHO) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "UBICACION", Ubicacion) + ", " +
				Motor.CrearParam(dcInsDatos, "CODCORPORACION", CodCorporacion) + ", " +
				Motor.CrearParam(dcInsDatos, "CIUDAD", Ciudad) + ", " +
				Motor.CrearParam(dcInsDatos, "DESPACHO", Despacho) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// Audits the six inserted values after the statement succeeds.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODVEHICULO={1},UBICACION={2},CODCORPORACION={3},CIUDAD={4},DESPACHO={5}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), Ubicacion.ToString(), CodCorporacion.ToString(), Ciudad.ToString(), Despacho.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOUBI_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarUbicacion
		
		/// <summary>
		/// CARGA UN DATO EN PESVVEHICULOUBI
		/// </summary>
		public void CargarUbicacion(decimal oCodigoLista)
		{
			// Checks read rights on the location table.
			Motor.Seguridad.Permiso("PESVVEHICULOUBI_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// Unlike the SOAT load, this is a LEFT JOIN. Location rows whose CODCORPORACION has no
			// match still appear, with Corporacion null.
			dcSelFechas.CommandText = "SELECT t.CODREGISTRO, t.CODVEHICULO, t.UBICACION, t.CODCORPORACION, t1.VALOR Corporacion, t.CIUDAD, t.DESPACHO\r\n\t\t\t\tfrom  PESVVEHICULOUBI_TSS t\r\n\t\t\t\tLEFT JOIN PESVTIPO_TSS t1 ON (t.CODCORPORACION = t1.CODREGISTRO)\t\t\t\t\r\n" +
				"                where CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Fills "PESVVEHICULOUBI_TSS" for DataSourceUbicacion.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOUBI_TSS");
		} // Fin de CargarUbicacion
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOUBI
		/// </summary>
		public DataTable DataSourceUbicacion
		{
			// Null until CargarUbicacion has run.
			get{return dsPrincipal.Tables["PESVVEHICULOUBI_TSS"];}
		} // Fin de DataSourceUbicacion
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOUBI
		/// </summary>
		public void EliminarUbicacion(object oCodRegistro)
		{
			// Checks delete rights on the location table.
			Motor.Seguridad.Permiso("PESVVEHICULOUBI_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Deletes one location row by its own key.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOUBI_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOUBI_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarUbicacion

		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOFUN
		/// </summary>
		public DataTable DataSourceFuncionario
		{
			// No method in this class loads a "PESVVEHICULOFUN_TSS" table into dsPrincipal, so
			// this property returns null unless that table gets added elsewhere.
			get{return dsPrincipal.Tables["PESVVEHICULOFUN_TSS"];}
		} // Fin de DataSourceFuncionario
		
		/// <summary>
		/// INSERTA UN DOCUMENTO DE ARCHIVO
		/// </summary>
		public void InsertarDocumento(object CodRegistro, object CodVehiculo, object CodSoporte, object Nombre)
		{
			// Checks insert rights on the document table.
			Motor.Seguridad.Permiso("PESVVEHICULOARC_TSS ", "I");
			dcInsDatos.Parameters.Clear();
			// The vehicle key goes into CODPESVVEHICULO here, not CODVEHICULO. FECHACARGA takes
			// the local clock at the time of the call instead of an argument.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOARC_TSS (CODREGISTRO, CODPESVVEHICULO, FECHACARGA, CODSOPORTE, NOMBRE) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODPESVVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "FECHACARGA", DateTime.Now) + ", " +
				Motor.CrearParam(dcInsDatos, "CODSOPORTE", CodSoporte) + ", " +
				Motor.CrearParam(dcInsDatos, "NOMBRE", Nombre) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// DateTime.Now is read again for the audit, so the audited upload time can differ
			// slightly from the stored FECHACARGA.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODPESVVEHICULO={1},FECHACARGA={2},CODSOPORTE={3},NOMBRE={4}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), DateTime.Now.ToString(), CodSoporte.ToString(), Nombre.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOARC_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarDocumento
		
		/// <summary>
		/// CARGA UN DOCUMENTOS DE PESVVEHICULOARC
		/// </summary>
		public void CargarDocumento(decimal oCodigoLista)
		{
			// Checks read rights on the document table.
			Motor.Seguridad.Permiso("PESVVEHICULOARC_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// Filters on CODPESVVEHICULO, matching the column this insert writes.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODPESVVEHICULO, FECHACARGA, CODSOPORTE, NOMBRE\r\n\t\t\t\tfrom  PESVVEHICULOARC_TSS\t\t\t\t\r\n" +
				"                where CODPESVVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODPESVVEHICULO", oCodigoLista); 
			// Fills "PESVVEHICULOARC_TSS" for DataSourceDocumento.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOARC_TSS");
		} // Fin de CargarDocumento
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOARC
		/// </summary>
		public DataTable DataSourceDocumento
		{
			// Null until CargarDocumento has run.
			get{return dsPrincipal.Tables["PESVVEHICULOARC_TSS"];}
		} // Fin de DataSourceDocumento
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOARC
		/// </summary>
		public void EliminarDocumento(object oCodRegistro)
		{
			// Checks delete rights on the document table.
			Motor.Seguridad.Permiso("PESVVEHICULOARC_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Deletes the document row by its own key. Only the database row is removed here.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOARC_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOARC_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarDocumento

		/// <summary>
		/// INSERTA UN DATO LA TABLA PESVVEHICULOCON
		/// </summary>
		public void InsertarConductor(object CodRegistro, object CodVehiculo, object FechaEntrega, object Identificacion, object Nombre, object Cargo, object Celular, object Telefono)
		{
			// Checks insert rights on the conductor table.
			Motor.Seguridad.Permiso("PESVVEHICULOCON_TSS ", "I");
			dcInsDatos.Parameters.Clear();
			// Records which person received the vehicle and on what date, with their contact data.
			dcInsDatos.CommandText = "INSERT INTO PESVVEHICULOCON_TSS (CODREGISTRO, CODVEHICULO, FECHAENTREGA, IDENTIFICACION, NOMBRE, CARGO, CELULAR, TELEFONO) " +
				" VALUES (" + 
				Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " +
				Motor.CrearParam(dcInsDatos, "CODVEHICULO", CodVehiculo) + ", " +
				Motor.CrearParam(dcInsDatos, "FECHAENTREGA", FechaEntrega) + ", " +
				Motor.CrearParam(dcInsDatos, "IDENTIFICACION", Identificacion) + ", " +
				Motor.CrearParam(dcInsDatos, "NOMBRE", Nombre) + ", " +
				Motor.CrearParam(dcInsDatos, "CARGO", Cargo) + ", " +
				Motor.CrearParam(dcInsDatos, "CELULAR", Celular) + ", " +
				Motor.CrearParam(dcInsDatos, "TELEFONO", Telefono) + ")";
			// Runs the insert before the audit text is built, like the other child inserts.
			Motor.EjecutarNoQuery(dcInsDatos);
			// All eight values, including phone numbers, go into the audit text.
			string sCamposAuditoria = string.Format("CODREGISTRO={0},CODVEHICULO={1},FECHAENTREGA={2},IDENTIFICACION={3},NOMBRE={4},CARGO={5},CELULAR={6},TELEFONO={7}", 
				CodRegistro.ToString(), CodVehiculo.ToString(), FechaEntrega.ToString(), Identificacion.ToString(), Nombre.ToString(), Cargo.ToString(), Celular.ToString(), Telefono.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOCON_TSS ", "I", sCamposAuditoria);
		} // Fin de InsertarConductor
		
		/// <summary>
		/// CARGA UN DOCUMENTOS DE PESVVEHICULOCON
		/// </summary>
		public void CargarConductor(decimal oCodigoLista)
		{
			// Checks read rights on the conductor table.
			Motor.Seguridad.Permiso("PESVVEHICULOCON_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// Lists every conductor assignment of the vehicle, with no filter on dates.
			dcSelFechas.CommandText = "SELECT CODREGISTRO, CODVEHICULO, FECHAENTREGA, IDENTIFICACION, NOMBRE, CARGO, CELULAR, TELEFONO\r\n\t\t\t\tfrom  PESVVEHICULOCON_TSS\t\t\t\t\r\n" +
				"                where CODVEHICULO = " + Motor.CrearParam(dcSelFechas, "CODVEHICULO", oCodigoLista); 
			// Fills "PESVVEHICULOCON_TSS" for DataSourceConductor.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "PESVVEHICULOCON_TSS");
		} // Fin de CargarConductor
		
		/// <summary>
		/// SUPLIDOR DE DATO DE PESVVEHICULOCON
		/// </summary>
		public DataTable DataSourceConductor
		{
			// Null until CargarConductor has run.
			get{return dsPrincipal.Tables["PESVVEHICULOCON_TSS"];}
		} // Fin de DataSourceConductor
		
		/// <summary>
		/// ELIMINA UN DATO DE LA TABLA PESVVEHICULOCON
		/// </summary>
		public void EliminarConductor(object oCodRegistro)
		{
			// Checks delete rights on the conductor table.
			Motor.Seguridad.Permiso("PESVVEHICULOCON_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Deletes one conductor assignment by its own key.
			dcInsDatos.CommandText = "DELETE FROM PESVVEHICULOCON_TSS " +
				" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro) ; 
			Motor.EjecutarNoQuery(dcInsDatos);
			string sCamposAuditoria = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO", "PESVVEHICULOCON_TSS ", "D", sCamposAuditoria);
		} // Fin de EliminarConductor
	} // Fin de Clase
} // Fin de Namespace
