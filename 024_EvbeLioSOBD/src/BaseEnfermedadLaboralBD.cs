/*
 * Reads and writes occupational-illness records in BASEENFERMEDADLABORAL_TSS and their linked
 * diagnosis rows in BASEENFERMEDADLABORALDIAG_TSS through the Motor database layer. The
 * constructor builds the parameterized insert, update, delete and select SQL once, with every
 * command on one shared connection. Each public method checks a permission through
 * Motor.Seguridad, binds values, runs the command through Motor and, for most operations, writes
 * an audit entry through Motor.Auditoria. Loads fill a private dataset whose tables are read
 * through DataSource and DataSourceDiagnostico, so a load call must come before reading those
 * properties. CargarFiltro builds and returns a separate command from optional filter values.
 */
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
using EvbeLio.SO;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Data-access object for one record type. It keeps its own connection, commands, adapters and
	/// dataset for its whole lifetime and releases them in Dispose.
	/// </summary>
	public class BaseEnfermedadLaboralBD : BaseBD
{
		/// <summary>
		/// Holds the tables filled by Seleccionar and CargarDiagnostico. DataSource and
		/// DataSourceDiagnostico return its tables by name, so those names must match the ones
		/// passed to CargarDatos.
		/// </summary>
		private BaseEnfermedadLaboralDs dsPrincipal;

		/// <summary>
		/// Fixed insert command. Its SQL and parameters are set once in the constructor, and each
		/// Insertar call only replaces the values.
		/// </summary>
		private IDbCommand dcIns;
		/// <summary>
		/// Shared by InsertarDiagnostico and EliminarDiagnostico. Each of those methods clears its
		/// parameters and replaces its SQL before running, so the command's state belongs to
		/// whichever call ran last.
		/// </summary>
		private IDbCommand dcInsDatos;

		private IDbCommand dcUpd;

		private IDbCommand dcDel;

		private IDbCommand dcSel;
		/// <summary>
		/// Wrapped by daDatosFecha. CargarDiagnostico rewrites this command's text, and the adapter
		/// then runs that new text because it holds this same command object.
		/// </summary>
		private IDbCommand dcSelFechas;

		private IDbCommand dcSelCC;
		private IDbCommand dcSelGeneral;
		private IDbCommand dcSelFiltro;

		/// <summary>
		/// A single connection that all commands built in this class, including the one returned by
		/// CargarFiltro, are attached to.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Adapter over dcSel, used by Seleccionar to fill dsPrincipal.
		/// </summary>
		private IDbDataAdapter daDatos;

		private IDbDataAdapter daDatosFecha;
		private IDbDataAdapter daDatosCC;
		private IDbDataAdapter daFiltro;
		private IDbDataAdapter daSelGeneral;
	/// <summary>
	/// Public and never assigned inside this class. DataSourceFiltro reads from it, so it must be
	/// set from outside before that property is used.
	/// </summary>
	public DataSet dsFiltro;
		
	public BaseEnfermedadLaboralBD(Motor MotorBD) : base(MotorBD)
	{
		dsPrincipal = new BaseEnfermedadLaboralDs();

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

		// CrearParam both registers a parameter on dcIns and returns its placeholder text for the
		// SQL. The 45 placeholders must therefore stay in the same order as the 45 column names,
		// or values land in the wrong columns.
		dcIns.CommandText = "Insert into BASEENFERMEDADLABORAL_TSS(" +
			"CodRegistro, Seccional, NumeroSiniestro, CodEmpleado, Ciudad, Edificio, DiagnosticoAccidente, ParteCuerpo, FechaEstructuracion, FechaDictamenFirme, EntidadDictamen, PCLFirme, CalificadorPCL, FechaPCLFirme, OrigenEPS, FechaEstructuracionEPS, PorcentajePCLEPS, FechaEPS, SoporteMinTrabajo, OrigenAFP, FechaEstructuracionAFP, PorcentajePCLAFP, FechaAFP, OrigenARL, FechaEstructuracionARL, PorcentajePCLARL, FechaARL, OrigenJRCI, FechaEstructuracionJRCI, PorcentajePCLJRCI, FechaJRCI, OrigenJNCI, FechaEstructuracionJNCI, PorcentajePCLJNCI, FechaJNCI, CalificacionDefinitivaOrigen, PorcentajePCLDefinitiva, EnfermedadHeredada, ARLCalifico, ReportadaMintrabajo, FechaInvestigacionRama, Observacion, Estrato, Antiguedad, TipoContrato) " +
			"values(" +
			Motor.CrearParam(dcIns,"CodRegistro") + "," +
			Motor.CrearParam(dcIns,"Seccional") + "," +
			Motor.CrearParam(dcIns,"NumeroSiniestro") + "," +
			Motor.CrearParam(dcIns,"CodEmpleado") + "," +
			Motor.CrearParam(dcIns,"Ciudad") + "," +
			Motor.CrearParam(dcIns,"Edificio") + "," +
			Motor.CrearParam(dcIns,"DiagnosticoAccidente") + "," +
			Motor.CrearParam(dcIns,"ParteCuerpo") + "," +
			Motor.CrearParam(dcIns,"FechaEstructuracion") + "," +
			Motor.CrearParam(dcIns,"FechaDictamenFirme") + "," +
			Motor.CrearParam(dcIns,"EntidadDictamen") + "," +
			Motor.CrearParam(dcIns,"PCLFirme") + "," +
			Motor.CrearParam(dcIns,"CalificadorPCL") + "," +
			Motor.CrearParam(dcIns,"FechaPCLFirme") + "," +
			Motor.CrearParam(dcIns,"OrigenEPS") + "," +
			Motor.CrearParam(dcIns,"FechaEstructuracionEPS") + "," +
			Motor.CrearParam(dcIns,"PorcentajePCLEPS") + "," +
			Motor.CrearParam(dcIns,"FechaEPS") + "," +
			Motor.CrearParam(dcIns,"SoporteMinTrabajo") + "," +
			Motor.CrearParam(dcIns,"OrigenAFP") + "," +
			Motor.CrearParam(dcIns,"FechaEstructuracionAFP") + "," +
			Motor.CrearParam(dcIns,"PorcentajePCLAFP") + "," +
			Motor.CrearParam(dcIns,"FechaAFP") + "," +
			Motor.CrearParam(dcIns,"OrigenARL") + "," +
			Motor.CrearParam(dcIns,"FechaEstructuracionARL") + "," +
			Motor.CrearParam(dcIns,"PorcentajePCLARL") + "," +
			Motor.CrearParam(dcIns,"FechaARL") + "," +
			Motor.CrearParam(dcIns,"OrigenJRCI") + "," +
			Motor.CrearParam(dcIns,"FechaEstructuracionJRCI") + "," +
			Motor.CrearParam(dcIns,"PorcentajePCLJRCI") + "," +
			Motor.CrearParam(dcIns,"FechaJRCI") + "," +
			Motor.CrearParam(dcIns,"OrigenJNCI") + "," +
			Motor.CrearParam(dcIns,"FechaEstructuracionJNCI") + "," +
			Motor.CrearParam(dcIns,"PorcentajePCLJNCI") + "," +
			Motor.CrearParam(dcIns,"FechaJNCI") + "," +
			Motor.CrearParam(dcIns,"CalificacionDefinitivaOrigen") + "," +
			Motor.CrearParam(dcIns,"PorcentajePCLDefinitiva") + "," +
			Motor.CrearParam(dcIns,"EnfermedadHeredada") + "," +
			Motor.CrearParam(dcIns,"ARLCalifico") + "," +
			Motor.CrearParam(dcIns,"ReportadaMintrabajo") + "," +
			Motor.CrearParam(dcIns,"FechaInvestigacionRama") + "," +
			Motor.CrearParam(dcIns,"Observacion") + "," +
			Motor.CrearParam(dcIns,"Estrato") + "," +
			Motor.CrearParam(dcIns,"Antiguedad") + "," +
			Motor.CrearParam(dcIns,"TipoContrato") +
			")";

		// Sets every column except the key. CODREGISTRO appears only in the WHERE clause, so an
		// update can never change a record's key.
		dcUpd.CommandText = "Update BASEENFERMEDADLABORAL_TSS set " +
			"Seccional=" + Motor.CrearParam(dcUpd,"Seccional") + ", NumeroSiniestro=" + Motor.CrearParam(dcUpd,"NumeroSiniestro") + ", CodEmpleado=" + Motor.CrearParam(dcUpd,"CodEmpleado") + ", Ciudad=" + Motor.CrearParam(dcUpd,"Ciudad") + ", Edificio=" + Motor.CrearParam(dcUpd,"Edificio") + ", DiagnosticoAccidente=" + Motor.CrearParam(dcUpd,"DiagnosticoAccidente") + ", ParteCuerpo=" + Motor.CrearParam(dcUpd,"ParteCuerpo") + ", FechaEstructuracion=" + Motor.CrearParam(dcUpd,"FechaEstructuracion") + ", FechaDictamenFirme =" + Motor.CrearParam(dcUpd,"FechaDictamenFirme") + ", EntidadDictamen =" + Motor.CrearParam(dcUpd,"EntidadDictamen") + ", PCLFirme =" + Motor.CrearParam(dcUpd,"PCLFirme") + ", CalificadorPCL =" + Motor.CrearParam(dcUpd,"CalificadorPCL") + ", FechaPCLFirme =" + Motor.CrearParam(dcUpd,"FechaPCLFirme") + ", OrigenEPS =" + Motor.CrearParam(dcUpd,"OrigenEPS") + ", FechaEstructuracionEPS=" + Motor.CrearParam(dcUpd,"FechaEstructuracionEPS") + ", PorcentajePCLEPS=" + Motor.CrearParam(dcUpd,"PorcentajePCLEPS") + ", FechaEPS=" + Motor.CrearParam(dcUpd,"FechaEPS") + ", SoporteMinTrabajo=" + Motor.CrearParam(dcUpd,"SoporteMinTrabajo") + ", OrigenAFP=" + Motor.CrearParam(dcUpd,"OrigenAFP") + ", FechaEstructuracionAFP=" + Motor.CrearParam(dcUpd,"FechaEstructuracionAFP") + ", PorcentajePCLAFP=" + Motor.CrearParam(dcUpd,"PorcentajePCLAFP") + ", FechaAFP=" + Motor.CrearParam(dcUpd,"FechaAFP") + ", OrigenARL=" + Motor.CrearParam(dcUpd,"OrigenARL") + ", FechaEstructuracionARL=" + Motor.CrearParam(dcUpd,"FechaEstructuracionARL") + ", PorcentajePCLARL=" + Motor.CrearParam(dcUpd,"PorcentajePCLARL") + ", FechaARL=" + Motor.CrearParam(dcUpd,"FechaARL") + ", OrigenJRCI=" + Motor.CrearParam(dcUpd,"OrigenJRCI") + ", FechaEstructuracionJRCI=" + Motor.CrearParam(dcUpd,"FechaEstructuracionJRCI") + ", PorcentajePCLJRCI=" + Motor.CrearParam(dcUpd,"PorcentajePCLJRCI") + ", FechaJRCI=" + Motor.CrearParam(dcUpd,"FechaJRCI") + ", OrigenJNCI=" + Motor.CrearParam(dcUpd,"OrigenJNCI") + ", FechaEstructuracionJNCI=" + Motor.CrearParam(dcUpd,"FechaEstructuracionJNCI") + ", PorcentajePCLJNCI=" + Motor.CrearParam(dcUpd,"PorcentajePCLJNCI") + ", FechaJNCI=" + Motor.CrearParam(dcUpd,"FechaJNCI") + ", CalificacionDefinitivaOrigen=" + Motor.CrearParam(dcUpd,"CalificacionDefinitivaOrigen") + ", PorcentajePCLDefinitiva=" + Motor.CrearParam(dcUpd,"PorcentajePCLDefinitiva") + ", EnfermedadHeredada=" + Motor.CrearParam(dcUpd,"EnfermedadHeredada") + ", ARLCalifico=" + Motor.CrearParam(dcUpd,"ARLCalifico") + ", ReportadaMintrabajo=" + Motor.CrearParam(dcUpd,"ReportadaMintrabajo") + ", FechaInvestigacionRama=" + Motor.CrearParam(dcUpd,"FechaInvestigacionRama") + ", Observacion=" + Motor.CrearParam(dcUpd,"Observacion") + ", Estrato=" + Motor.CrearParam(dcUpd,"Estrato") + ", Antiguedad=" + Motor.CrearParam(dcUpd,"Antiguedad") + ", TipoContrato=" + Motor.CrearParam(dcUpd,"TipoContrato") +
			" where CODREGISTRO=" + Motor.CrearParam(dcUpd,"CODREGISTRO");
		
		// Deletes by key only. Diagnosis rows in BASEENFERMEDADLABORALDIAG_TSS are not touched by
		// this command.
		dcDel.CommandText = "Delete from BASEENFERMEDADLABORAL_TSS " +
			" where CODREGISTRO=" + Motor.CrearParam(dcDel,"CODREGISTRO");

		// Selects all 45 columns for one key. The rows go into the BASEENFERMEDADLABORAL_TSS table
		// of dsPrincipal through daDatos.
		dcSel.CommandText = "Select CodRegistro, Seccional, NumeroSiniestro, CodEmpleado, Ciudad, Edificio, DiagnosticoAccidente, ParteCuerpo, FechaEstructuracion, FechaDictamenFirme, EntidadDictamen, PCLFirme, CalificadorPCL, FechaPCLFirme, OrigenEPS, FechaEstructuracionEPS, PorcentajePCLEPS, FechaEPS, SoporteMinTrabajo, OrigenAFP, FechaEstructuracionAFP, PorcentajePCLAFP, FechaAFP, OrigenARL, FechaEstructuracionARL, PorcentajePCLARL, FechaARL, OrigenJRCI, FechaEstructuracionJRCI, PorcentajePCLJRCI, FechaJRCI, OrigenJNCI, FechaEstructuracionJNCI, PorcentajePCLJNCI, FechaJNCI, CalificacionDefinitivaOrigen, PorcentajePCLDefinitiva, EnfermedadHeredada, ARLCalifico, ReportadaMintrabajo, FechaInvestigacionRama, Observacion, Estrato, Antiguedad, TipoContrato from BASEENFERMEDADLABORAL_TSS " +
			" where CODREGISTRO=" + Motor.CrearParam(dcSel,"CODREGISTRO");
		
	}

	/// <summary>
	/// When disposing is true, the connection, dataset and command objects are released. The fields
	/// are set to null in both cases, so any method called after Dispose fails with a null
	/// reference. The base class is disposed last.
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
		//para asignarlos null
		cnBD = null;
		dsPrincipal = null;
		dcIns = null;
		dcInsDatos = null;
		dcUpd = null;
		dcDel = null;
		dcSel = null;
		dcSelFechas = null;
		dcSelCC = null;

		base.Dispose( disposing );
	}

	/// <summary>
	/// Inserts one record from 45 loosely typed values in column order. Each value is handed to
	/// Motor.ValorParam as given, so type conversion, and DBNull for absent values, is up to the
	/// caller and Motor.
	/// </summary>
	public void Insertar( object CodRegistro
		, object Seccional
		, object NumeroSiniestro
		, object CodEmpleado
		, object Ciudad
		, object Edificio
		, object DiagnosticoAccidente
		, object ParteCuerpo
		, object FechaEstructuracion
		, object FechaDictamenFirme
		, object EntidadDictamen
		, object PCLFirme
		, object CalificadorPCL
		, object FechaPCLFirme
		, object OrigenEPS
		, object FechaEstructuracionEPS
		, object PorcentajePCLEPS
		, object FechaEPS
		, object SoporteMinTrabajo
		, object OrigenAFP
		, object FechaEstructuracionAFP
		, object PorcentajePCLAFP
		, object FechaAFP
		, object OrigenARL
		, object FechaEstructuracionARL
		, object PorcentajePCLARL
		, object FechaARL
		, object OrigenJRCI
		, object FechaEstructuracionJRCI
		, object PorcentajePCLJRCI
		, object FechaJRCI
		, object OrigenJNCI
		, object FechaEstructuracionJNCI
		, object PorcentajePCLJNCI
		, object FechaJNCI
		, object CalificacionDefinitivaOrigen
		, object PorcentajePCLDefinitiva
		, object EnfermedadHeredada
		, object ARLCalifico
		, object ReportadaMintrabajo
		, object FechaInvestigacionRama
		, object Observacion
		, object oEstrato
		, object oAntiguedad
		, object oTipoContrato)
	{
		// Builds the audit text before anything else runs. ToString is called on every argument,
		// so a C# null in any position throws before the permission check. DBNull.Value gives an
		// empty string, and dates and numbers take the current culture's format.
		string strAntes = " CodRegistro=" + CodRegistro.ToString() + " Seccional=" + Seccional.ToString() + " NumeroSiniestro=" + NumeroSiniestro.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Ciudad=" + Ciudad.ToString() + " Edificio=" + Edificio.ToString() + " DiagnosticoAccidente=" + DiagnosticoAccidente.ToString() + " ParteCuerpo=" + ParteCuerpo.ToString() + " FechaEstructuracion=" + FechaEstructuracion.ToString() + " FechaDictamenFirme =" + FechaDictamenFirme.ToString() + " EntidadDictamen =" + EntidadDictamen.ToString() + " PCLFirme =" + PCLFirme.ToString() + " CalificadorPCL =" + CalificadorPCL.ToString() + " FechaPCLFirme =" + FechaPCLFirme.ToString() + " OrigenEPS =" + OrigenEPS.ToString() + " FechaEstructuracionEPS=" + FechaEstructuracionEPS.ToString() + " PorcentajePCLEPS=" + PorcentajePCLEPS.ToString() + " FechaEPS=" + FechaEPS.ToString() + " SoporteMinTrabajo=" + SoporteMinTrabajo.ToString() + " OrigenAFP=" + OrigenAFP.ToString() + " FechaEstructuracionAFP=" + FechaEstructuracionAFP.ToString() + " PorcentajePCLAFP=" + PorcentajePCLAFP.ToString() + " FechaAFP=" + FechaAFP.ToString() + " OrigenARL=" + OrigenARL.ToString() + " FechaEstructuracionARL=" + FechaEstructuracionARL.ToString() + " PorcentajePCLARL=" + PorcentajePCLARL.ToString() + " FechaARL=" + FechaARL.ToString() + " OrigenJRCI=" + OrigenJRCI.ToString() + " FechaEstructuracionJRCI=" + FechaEstructuracionJRCI.ToString() + " PorcentajePCLJRCI=" + PorcentajePCLJRCI.ToString() + " FechaJRCI=" + FechaJRCI.ToString() + " OrigenJNCI=" + OrigenJNCI.ToString() + " FechaEstructuracionJNCI=" + FechaEstructuracionJNCI.ToString() + " PorcentajePCLJNCI=" + PorcentajePCLJNCI.ToString() + " FechaJNCI=" + FechaJNCI.ToString() + " CalificacionDefinitivaOrigen=" + CalificacionDefinitivaOrigen.ToString() + " PorcentajePCLDefinitiva=" + PorcentajePCLDefinitiva.ToString() + " EnfermedadHeredada=" + EnfermedadHeredada.ToString() + " ARLCalifico=" + ARLCalifico.ToString() + " ReportadaMintrabajo=" + ReportadaMintrabajo.ToString() + " FechaInvestigacionRama=" + FechaInvestigacionRama.ToString() + " Observacion=" + Observacion.ToString() + " Antiguedad=" + oAntiguedad.ToString() + " TipoContrato=" + oTipoContrato.ToString();
		// The permission for insert ("I") on this table is checked before any value is bound or
		// SQL runs.
		Motor.Seguridad.Permiso("BASEENFERMEDADLABORAL_TSS", "I");
		// Values are bound by name onto the parameters created in the constructor, so each name
		// here must match one passed to CrearParam for dcIns.
		Motor.ValorParam(dcIns,"CodRegistro", CodRegistro);
		Motor.ValorParam(dcIns,"Seccional", Seccional);
		Motor.ValorParam(dcIns,"NumeroSiniestro", NumeroSiniestro);
		Motor.ValorParam(dcIns,"CodEmpleado", CodEmpleado);
		Motor.ValorParam(dcIns,"Ciudad", Ciudad);
		Motor.ValorParam(dcIns,"Edificio", Edificio);
		Motor.ValorParam(dcIns,"DiagnosticoAccidente", DiagnosticoAccidente);
		Motor.ValorParam(dcIns,"ParteCuerpo", ParteCuerpo);
		Motor.ValorParam(dcIns,"FechaEstructuracion", FechaEstructuracion);
		Motor.ValorParam(dcIns,"FechaDictamenFirme", FechaDictamenFirme);
		Motor.ValorParam(dcIns,"EntidadDictamen", EntidadDictamen);
		Motor.ValorParam(dcIns,"PCLFirme", PCLFirme);
		Motor.ValorParam(dcIns,"CalificadorPCL", CalificadorPCL);
		Motor.ValorParam(dcIns,"FechaPCLFirme", FechaPCLFirme);
		Motor.ValorParam(dcIns,"OrigenEPS", OrigenEPS);
		Motor.ValorParam(dcIns,"FechaEstructuracionEPS", FechaEstructuracionEPS);
		Motor.ValorParam(dcIns,"PorcentajePCLEPS", PorcentajePCLEPS);
		Motor.ValorParam(dcIns,"FechaEPS", FechaEPS);
		Motor.ValorParam(dcIns,"SoporteMinTrabajo", SoporteMinTrabajo);
		Motor.ValorParam(dcIns,"OrigenAFP", OrigenAFP);
		Motor.ValorParam(dcIns,"FechaEstructuracionAFP", FechaEstructuracionAFP);
		Motor.ValorParam(dcIns,"PorcentajePCLAFP", PorcentajePCLAFP);
		Motor.ValorParam(dcIns,"FechaAFP", FechaAFP);
		Motor.ValorParam(dcIns,"OrigenARL", OrigenARL);
		Motor.ValorParam(dcIns,"FechaEstructuracionARL", FechaEstructuracionARL);
		Motor.ValorParam(dcIns,"PorcentajePCLARL", PorcentajePCLARL);
		Motor.ValorParam(dcIns,"FechaARL", FechaARL);
		Motor.ValorParam(dcIns,"OrigenJRCI", OrigenJRCI);
		Motor.ValorParam(dcIns,"FechaEstructuracionJRCI", FechaEstructuracionJRCI);
		Motor.ValorParam(dcIns,"PorcentajePCLJRCI", PorcentajePCLJRCI);
		Motor.ValorParam(dcIns,"FechaJRCI", FechaJRCI);
		Motor.ValorParam(dcIns,"OrigenJNCI", OrigenJNCI);
		Motor.ValorParam(dcIns,"FechaEstructuracionJNCI", FechaEstructuracionJNCI);
		Motor.ValorParam(dcIns,"PorcentajePCLJNCI", PorcentajePCLJNCI);
		Motor.ValorParam(dcIns,"FechaJNCI", FechaJNCI);
		Motor.ValorParam(dcIns,"CalificacionDefinitivaOrigen", CalificacionDefinitivaOrigen);
		Motor.ValorParam(dcIns,"PorcentajePCLDefinitiva", PorcentajePCLDefinitiva);
		Motor.ValorParam(dcIns,"EnfermedadHeredada", EnfermedadHeredada);
		Motor.ValorParam(dcIns,"ARLCalifico", ARLCalifico);
		Motor.ValorParam(dcIns,"ReportadaMintrabajo", ReportadaMintrabajo);
		Motor.ValorParam(dcIns,"FechaInvestigacionRama", FechaInvestigacionRama);
		Motor.ValorParam(dcIns,"Observacion", Observacion);
		Motor.ValorParam(dcIns,"Estrato", oEstrato);
		Motor.ValorParam(dcIns,"Antiguedad", oAntiguedad);
		Motor.ValorParam(dcIns,"TipoContrato", oTipoContrato);
		// The audit entry below is written only after this statement returns. If execution throws,
		// no trail entry is recorded.
		Motor.EjecutarNoQuery(dcIns);
		// Records module "SO", the table, the same operation code used for the permission check,
		// and the values text built above.
		Motor.Auditoria.Pista("SO","BASEENFERMEDADLABORAL_TSS","I",strAntes);
	}

	/// <summary>
	/// Updates the record whose key is CodRegistro with the other 44 values. The parameter order
	/// and the null handling are the same as in Insertar.
	/// </summary>
	public void Actualizar(object CodRegistro
		, object Seccional
		, object NumeroSiniestro
		, object CodEmpleado
		, object Ciudad
		, object Edificio
		, object DiagnosticoAccidente
		, object ParteCuerpo
		, object FechaEstructuracion
		, object FechaDictamenFirme
		, object EntidadDictamen
		, object PCLFirme
		, object CalificadorPCL
		, object FechaPCLFirme
		, object OrigenEPS
		, object FechaEstructuracionEPS
		, object PorcentajePCLEPS
		, object FechaEPS
		, object SoporteMinTrabajo
		, object OrigenAFP
		, object FechaEstructuracionAFP
		, object PorcentajePCLAFP
		, object FechaAFP
		, object OrigenARL
		, object FechaEstructuracionARL
		, object PorcentajePCLARL
		, object FechaARL
		, object OrigenJRCI
		, object FechaEstructuracionJRCI
		, object PorcentajePCLJRCI
		, object FechaJRCI
		, object OrigenJNCI
		, object FechaEstructuracionJNCI
		, object PorcentajePCLJNCI
		, object FechaJNCI
		, object CalificacionDefinitivaOrigen
		, object PorcentajePCLDefinitiva
		, object EnfermedadHeredada
		, object ARLCalifico
		, object ReportadaMintrabajo
		, object FechaInvestigacionRama
		, object Observacion
		, object oEstrato
		, object oAntiguedad
		, object oTipoContrato)
	{
		// Built before the permission check. A C# null argument throws here, while DBNull.Value
		// renders as an empty string.
		string strAntes = " CodRegistro=" + CodRegistro.ToString() + " Seccional=" + Seccional.ToString() + " NumeroSiniestro=" + NumeroSiniestro.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Ciudad=" + Ciudad.ToString() + " Edificio=" + Edificio.ToString() + " DiagnosticoAccidente=" + DiagnosticoAccidente.ToString() + " ParteCuerpo=" + ParteCuerpo.ToString() + " FechaEstructuracion=" + FechaEstructuracion.ToString() + " FechaDictamenFirme =" + FechaDictamenFirme.ToString() + " EntidadDictamen =" + EntidadDictamen.ToString() + " PCLFirme =" + PCLFirme.ToString() + " CalificadorPCL =" + CalificadorPCL.ToString() + " FechaPCLFirme =" + FechaPCLFirme.ToString() + " OrigenEPS =" + OrigenEPS.ToString() + " FechaEstructuracionEPS=" + FechaEstructuracionEPS.ToString() + " PorcentajePCLEPS=" + PorcentajePCLEPS.ToString() + " FechaEPS=" + FechaEPS.ToString() + " SoporteMinTrabajo=" + SoporteMinTrabajo.ToString() + " OrigenAFP=" + OrigenAFP.ToString() + " FechaEstructuracionAFP=" + FechaEstructuracionAFP.ToString() + " PorcentajePCLAFP=" + PorcentajePCLAFP.ToString() + " FechaAFP=" + FechaAFP.ToString() + " OrigenARL=" + OrigenARL.ToString() + " FechaEstructuracionARL=" + FechaEstructuracionARL.ToString() + " PorcentajePCLARL=" + PorcentajePCLARL.ToString() + " FechaARL=" + FechaARL.ToString() + " OrigenJRCI=" + OrigenJRCI.ToString() + " FechaEstructuracionJRCI=" + FechaEstructuracionJRCI.ToString() + " PorcentajePCLJRCI=" + PorcentajePCLJRCI.ToString() + " FechaJRCI=" + FechaJRCI.ToString() + " OrigenJNCI=" + OrigenJNCI.ToString() + " FechaEstructuracionJNCI=" + FechaEstructuracionJNCI.ToString() + " PorcentajePCLJNCI=" + PorcentajePCLJNCI.ToString() + " FechaJNCI=" + FechaJNCI.ToString() + " CalificacionDefinitivaOrigen=" + CalificacionDefinitivaOrigen.ToString() + " PorcentajePCLDefinitiva=" + PorcentajePCLDefinitiva.ToString() + " EnfermedadHeredada=" + EnfermedadHeredada.ToString() + " ARLCalifico=" + ARLCalifico.ToString() + " ReportadaMintrabajo=" + ReportadaMintrabajo.ToString() + " FechaInvestigacionRama=" + FechaInvestigacionRama.ToString() + " Observacion=" + Observacion.ToString() + " Antiguedad=" + oAntiguedad.ToString() + " TipoContrato=" + oTipoContrato.ToString();
		Motor.Seguridad.Permiso("BASEENFERMEDADLABORAL_TSS","U");
		// The key value bound here feeds only the WHERE clause of dcUpd.
		Motor.ValorParam(dcUpd,"CodRegistro", CodRegistro);
		Motor.ValorParam(dcUpd,"Seccional", Seccional);
		Motor.ValorParam(dcUpd,"NumeroSiniestro", NumeroSiniestro);
		Motor.ValorParam(dcUpd,"CodEmpleado", CodEmpleado);
		Motor.ValorParam(dcUpd,"Ciudad", Ciudad);
		Motor.ValorParam(dcUpd,"Edificio", Edificio);
		Motor.ValorParam(dcUpd,"DiagnosticoAccidente", DiagnosticoAccidente);
		Motor.ValorParam(dcUpd,"ParteCuerpo", ParteCuerpo);
		Motor.ValorParam(dcUpd,"FechaEstructuracion", FechaEstructuracion);
		Motor.ValorParam(dcUpd,"FechaDictamenFirme", FechaDictamenFirme);
		Motor.ValorParam(dcUpd,"EntidadDictamen", EntidadDictamen);
		Motor.ValorParam(dcUpd,"PCLFirme", PCLFirme);
		Motor.ValorParam(dcUpd,"CalificadorPCL", CalificadorPCL);
		Motor.ValorParam(dcUpd,"FechaPCLFirme", FechaPCLFirme);
		Motor.ValorParam(dcUpd,"OrigenEPS", OrigenEPS);
		Motor.ValorParam(dcUpd,"FechaEstructuracionEPS", FechaEstructuracionEPS);
		Motor.ValorParam(dcUpd,"PorcentajePCLEPS", PorcentajePCLEPS);
		Motor.ValorParam(dcUpd,"FechaEPS", FechaEPS);
		Motor.ValorParam(dcUpd,"SoporteMinTrabajo", SoporteMinTrabajo);
		Motor.ValorParam(dcUpd,"OrigenAFP", OrigenAFP);
		Motor.ValorParam(dcUpd,"FechaEstructuracionAFP", FechaEstructuracionAFP);
		Motor.ValorParam(dcUpd,"PorcentajePCLAFP", PorcentajePCLAFP);
		Motor.ValorParam(dcUpd,"FechaAFP", FechaAFP);
		Motor.ValorParam(dcUpd,"OrigenARL", OrigenARL);
		Motor.ValorParam(dcUpd,"FechaEstructuracionARL", FechaEstructuracionARL);
		Motor.ValorParam(dcUpd,"PorcentajePCLARL", PorcentajePCLARL);
		Motor.ValorParam(dcUpd,"FechaARL", FechaARL);
		Motor.ValorParam(dcUpd,"OrigenJRCI", OrigenJRCI);
		Motor.ValorParam(dcUpd,"FechaEstructuracionJRCI", FechaEstructuracionJRCI);
		Motor.ValorParam(dcUpd,"PorcentajePCLJRCI", PorcentajePCLJRCI);
		Motor.ValorParam(dcUpd,"FechaJRCI", FechaJRCI);
		Motor.ValorParam(dcUpd,"OrigenJNCI", OrigenJNCI);
		Motor.ValorParam(dcUpd,"FechaEstructuracionJNCI", FechaEstructuracionJNCI);
		Motor.ValorParam(dcUpd,"PorcentajePCLJNCI", PorcentajePCLJNCI);
		Motor.ValorParam(dcUpd,"FechaJNCI", FechaJNCI);
		Motor.ValorParam(dcUpd,"CalificacionDefinitivaOrigen", CalificacionDefinitivaOrigen);
		Motor.ValorParam(dcUpd,"PorcentajePCLDefinitiva", PorcentajePCLDefinitiva);
		Motor.ValorParam(dcUpd,"EnfermedadHeredada", EnfermedadHeredada);
		Motor.ValorParam(dcUpd,"ARLCalifico", ARLCalifico);
		Motor.ValorParam(dcUpd,"ReportadaMintrabajo", ReportadaMintrabajo);
		Motor.ValorParam(dcUpd,"FechaInvestigacionRama", FechaInvestigacionRama);
		Motor.ValorParam(dcUpd,"Observacion", Observacion);
		Motor.ValorParam(dcUpd,"Estrato", oEstrato);
		Motor.ValorParam(dcUpd,"Antiguedad", oAntiguedad);
		Motor.ValorParam(dcUpd,"TipoContrato", oTipoContrato);
		// Nothing here checks how many rows changed. A key with no matching row still runs without
		// error from this code and still gets an audit entry.
		Motor.EjecutarNoQuery(dcUpd);
		Motor.Auditoria.Pista("SO","BASEENFERMEDADLABORAL_TSS","U", strAntes);
	}

	/// <summary>
	/// Loads at most the rows matching one key into dsPrincipal. The caller then reads them through
	/// DataSource.
	/// </summary>
	public void Seleccionar(decimal CodRegistro)
	{
		string strAntes = " CodRegistro=" + CodRegistro.ToString();
		Motor.Seguridad.Permiso("BASEENFERMEDADLABORAL_TSS","S");
		// dcSel is the command inside daDatos, so binding the key here sets the value the
		// adapter's fill will use.
		Motor.ValorParam(dcSel,"CodRegistro", CodRegistro);
		// Fills the table named BASEENFERMEDADLABORAL_TSS in dsPrincipal, which is the same name
		// DataSource reads.
		Motor.CargarDatos(dsPrincipal, daDatos, "BASEENFERMEDADLABORAL_TSS");
		Motor.Auditoria.Pista("SO","BASEENFERMEDADLABORAL_TSS","S", strAntes);
	}

	/// <summary>
	/// Deletes one record by key after a delete ("D") permission check, then writes an audit entry
	/// with the key.
	/// </summary>
	public void Borrar(decimal CodRegistro)
	{
		string strAntes = " CodRegistro=" + CodRegistro.ToString();
		Motor.Seguridad.Permiso("BASEENFERMEDADLABORAL_TSS","D");
		Motor.ValorParam(dcDel,"CodRegistro", CodRegistro);
		// As with Actualizar, an unknown key is not detected here, and the audit line still runs
		// if no exception is thrown.
		Motor.EjecutarNoQuery(dcDel);
		Motor.Auditoria.Pista("SO","BASEENFERMEDADLABORAL_TSS","D",strAntes);
	}

	/// <summary>
	/// Builds a new command on the shared connection on each call and returns it. The caller owns
	/// that command and is responsible for disposing of it. Each non-empty argument adds one " AND
	/// ..." condition to the command's text.
	/// </summary>
	public IDbCommand CargarFiltro(object CodEmpleado ,object CodSeccional)
	{
		// A new command rather than a field, so filters from one call never carry over into the
		// next.
		IDbCommand dcSelTotal = Motor.CrearCommand(cnBD);
		{ 
		// ToString is called on the argument, so a C# null throws here. An empty string or
		// DBNull.Value skips the employee condition.
		if (CodEmpleado.ToString() != "")
		{
			// Motor.Sql.DividirParaLike receives the employee value, the column name and the
			// command, and its returned text becomes the condition on CODEMPLEADO.
			dcSelTotal.CommandText = dcSelTotal.CommandText + " AND " + Motor.Sql.DividirParaLike((string) CodEmpleado.ToString(),"CODEMPLEADO", dcSelTotal);
		}
		// The seccional value filters on the CODEMPRESA column.
		if (CodSeccional.ToString() != "" )
		{
			// Passes the value as a string to CrearParam, which registers the parameter on
			// dcSelTotal and returns the placeholder text.
			dcSelTotal.CommandText = dcSelTotal.CommandText + " AND CODEMPRESA = " + Motor.CrearParam(dcSelTotal,"CODEMPRESA", CodSeccional.ToString());
		}
		// Trace with CodEmpleado "" and CodSeccional "5": only the second branch runs, so the text
		// is " AND CODEMPRESA = " plus the placeholder, with one parameter holding "5". If both
		// arguments are empty, the text stays as CrearCommand left it.
		return dcSelTotal;
		} 
	}

	/// <summary>
	/// Returns the "Filtro" table of dsFiltro. It returns null if that table is absent, and it
	/// throws if dsFiltro was never assigned.
	/// </summary>
	public DataTable DataSourceFiltro
	{
		get
		{
			return dsFiltro.Tables["Filtro"];
		}
	}

		/// <summary>
		/// The main table filled by Seleccionar. It returns null until a load has created the table
		/// in dsPrincipal.
		/// </summary>
		public DataTable DataSource
		{
			get {return dsPrincipal.Tables["BASEENFERMEDADLABORAL_TSS"]; }
		}

		/// <summary>
		/// Inserts one diagnosis row linked to a main record. oCodigoGrupo goes into
		/// CODBASEENFERMEDAD, which is the column CargarDiagnostico later filters on.
		/// </summary>
		public void InsertarDiagnostico(object oCodigoRegistro, object oCodigoGrupo, object oCodCie10, object oDescCie10, object oGrupoCie10, object oParteCuerpo)
		{
			Motor.Seguridad.Permiso("BASEENFERMEDADLABORALDIAG_TSS ", "I");
			// Clearing is needed because dcInsDatos is reused. Without it, the parameters from an
			// earlier insert or delete would stay attached alongside the new ones.
			dcInsDatos.Parameters.Clear();
			// This overload of CrearParam also takes the value, so the SQL text, the parameters
			// and the values are all rebuilt together on each call.
			dcInsDatos.CommandText = "INSERT INTO BASEENFERMEDADLABORALDIAG_TSS (CODREGISTRO, CODBASEENFERMEDAD, CODCIE10, DESCCIE10, GRUPOCIE10, PARTECUERPO) " +
				" VALUES (" +
				Motor.CrearParam(dcInsDatos,"CODREGISTRO", oCodigoRegistro) +  ", " +
				Motor.CrearParam(dcInsDatos,"CODBASEENFERMEDAD", oCodigoGrupo) +  ", " +
				Motor.CrearParam(dcInsDatos,"CODCIE10", oCodCie10) +  ", " +
				Motor.CrearParam(dcInsDatos,"DESCCIE10", oDescCie10) +  ", " +
				Motor.CrearParam(dcInsDatos,"GRUPOCIE10", oGrupoCie10) +  ", " +
				Motor.CrearParam(dcInsDatos,"PARTECUERPO", oParteCuerpo) +
				")";
			// Executes before the audit text is built. A failing insert therefore records nothing,
			// while a null argument only throws after the row has been written.
			Motor.EjecutarNoQuery(dcInsDatos);
			// Audit text for the new row, with one name=value pair per inserted column, separated
			// by commas.
			string strAntes = $"CODREGISTRO={oCodigoRegistro.ToString()},CODBASEENFERMEDAD={oCodigoGrupo.ToString()},CODCIE10={oCodCie10.ToString()},DESCCIE10={oDescCie10.ToString()},GRUPOCIE10={oGrupoCie10.ToString()},PARTECUERPO={oParteCuerpo.ToString()}";
			Motor.Auditoria.Pista("SO","BASEENFERMEDADLABORALDIAG_TSS ", "I",strAntes);
		}

		/// <summary>
		/// Loads every diagnosis row whose CODBASEENFERMEDAD equals oCodGrupo into dsPrincipal.
		/// There is no audit entry for this read.
		/// </summary>
		public void CargarDiagnostico(decimal oCodGrupo)
		{
			Motor.Seguridad.Permiso("BASEENFERMEDADLABORALDIAG_TSS", "S");
			// dcSelFechas is shared with daDatosFecha, so stale parameters from a previous call
			// must be removed before the new one is added.
			dcSelFechas.Parameters.Clear();
			// The aliases rename DESCCIE10 to descripcion and GRUPOCIE10 to grupo. Code reading
			// DataSourceDiagnostico must use those alias names instead of the table's column
			// names.
			dcSelFechas.CommandText = @"SELECT t1.CODREGISTRO, t1.CODBASEENFERMEDAD, t1.CODCIE10, t1.DESCCIE10 descripcion, t1.GRUPOCIE10 grupo, t1.PARTECUERPO from  BASEENFERMEDADLABORALDIAG_TSS  t1 
                where CODBASEENFERMEDAD = " + Motor.CrearParam(dcSelFechas,"CODBASEENFERMEDAD", oCodGrupo);
			// Runs the rewritten dcSelFechas through daDatosFecha and puts the result into the
			// table that DataSourceDiagnostico reads.
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "BASEENFERMEDADLABORALDIAG_TSS");
		}

		/// <summary>
		/// Returns the diagnosis rows from the last CargarDiagnostico call, or null if that table
		/// has never been loaded.
		/// </summary>
		public DataTable DataSourceDiagnostico
		{
			get {return dsPrincipal.Tables["BASEENFERMEDADLABORALDIAG_TSS"]; }
		}

		/// <summary>
		/// Deletes diagnosis rows by the CODREGISTRO column, using the same shared command as
		/// InsertarDiagnostico.
		/// </summary>
		public void EliminarDiagnostico(object oCodRegistro)
		{
			Motor.Seguridad.Permiso("BASEENFERMEDADLABORALDIAG_TSS ", "D");
			// Clears the parameters left on the shared command by the last insert or delete, so
			// that only CODREGISTRO is bound.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "DELETE FROM BASEENFERMEDADLABORALDIAG_TSS  " +
									" WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos,"CODREGISTRO", oCodRegistro);
			// As in InsertarDiagnostico, the audit text is built only after execution succeeds.
			Motor.EjecutarNoQuery(dcInsDatos);
			string strAntes = $"CODREGISTRO={oCodRegistro.ToString()}";
			Motor.Auditoria.Pista("SO","BASEENFERMEDADLABORALDIAG_TSS ", "D",strAntes);
		}
	}
}
