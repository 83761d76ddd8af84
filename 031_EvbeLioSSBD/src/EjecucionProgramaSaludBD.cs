/*
 * Gives data access to the table EjecucionProgramaSalud_TSS, keyed by the pair
 * CodEjecucionProgramaSalud and CodProgramaSalud. The constructor builds fixed insert, update,
 * delete and select commands on one shared connection, and each public method only fills their
 * parameters and runs them through Motor. Insertar, Actualizar and Borrar write directly, while
 * Seleccionar loads the matching row into an internal DataSet that DataSource then exposes. Each
 * operation passes Motor.Seguridad.Permiso with its code (I, U, S or D), runs, and then writes an
 * audit entry under module "SS". CargarFiltro is separate: it returns a new command made only of
 * optional AND conditions.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.SS.BD
{
	/// <summary>
	/// Clase para interactuar con la tabla EjecucionProgramaSalud_TSS.
	/// </summary>
	public class EjecucionProgramaSaludBD : BaseBD
	{
		/// <summary>
		/// Typed DataSet that Seleccionar fills and DataSource reads from.
		/// </summary>
		private EjecucionProgramaSaludDs dsEjecucionProgramaSalud; 
		/// <summary>
		/// The four commands are built once, share cnBD and are reused on every call, so each call
		/// overwrites the parameter values left by the previous one.
		/// </summary>
		private IDbCommand dcIns, dcUpd, dcDel, dcSel;
		/// <summary>
		/// Single connection created here and shared by every command of this instance;
		/// CargarFiltro also binds its new commands to it.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Adapter whose select command is dcSel, so it fills with whatever key values Seleccionar
		/// last set.
		/// </summary>
		private IDbDataAdapter daDatos;   
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;   
		/// <summary>
		/// Holds the table named "Filtro" that DataSourceFiltro returns.
		/// </summary>
		private EjecucionProgramaSaludFltDs dsFiltro;
  
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="MotorBD">Instancia al motor de base de datos.</param>
		public EjecucionProgramaSaludBD(Motor MotorBD):base(MotorBD)
		{
			dsEjecucionProgramaSalud = new EjecucionProgramaSaludDs();
			dsFiltro = new EjecucionProgramaSaludFltDs();
			// The connection must exist before the commands, because each command is created bound
			// to it.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD); 
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			// Builds the INSERT with one parameter per column in column order. The text CrearParam
			// returns is spliced in as the placeholder, and the two dates are declared as
			// DbType.Date.
			dcIns.CommandText = "Insert into EjecucionProgramaSalud_TSS" +
				"(" +
				"CodEjecucionProgramaSalud" +
				",CodProgramaSalud" +
				",FechaIni" +
				",FechaFin" +
				",TipoEntidad" +
				",CodEntidadProgramaSalud" +
				",ParticipanAfiliados" +
				",ParticipanBeneficiarios" +
				",ParticipanNoAfiliados" +
				",CodEmpleadoResponsable" +
				",Obs" +
				") values(" +
				Motor.CrearParam(dcIns, "CodEjecucionProgramaSalud") + "," +
				Motor.CrearParam(dcIns, "CodProgramaSalud") + "," +
				Motor.CrearParam(dcIns, "FechaIni", DbType.Date, 0) + "," +
				Motor.CrearParam(dcIns, "FechaFin", DbType.Date, 0) + "," +
				Motor.CrearParam(dcIns, "TipoEntidad") + "," +
				Motor.CrearParam(dcIns, "CodEntidadProgramaSalud") + "," +
				Motor.CrearParam(dcIns, "ParticipanAfiliados") + "," +
				Motor.CrearParam(dcIns, "ParticipanBeneficiarios") + "," +
				Motor.CrearParam(dcIns, "ParticipanNoAfiliados") + "," +
				Motor.CrearParam(dcIns, "CodEmpleadoResponsable") + "," +
				Motor.CrearParam(dcIns, "Obs") +
				")";
			// Only the nine non-key columns are in SET and the key pair is in WHERE, so this
			// command cannot change a row's key. If the key matches no row, nothing is updated.
			dcUpd.CommandText = "Update EjecucionProgramaSalud_TSS set " +
				"FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date, 0) + "," +
				"FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date, 0) + "," +
				"TipoEntidad=" + Motor.CrearParam(dcUpd, "TipoEntidad") + "," +
				"CodEntidadProgramaSalud=" + Motor.CrearParam(dcUpd, "CodEntidadProgramaSalud") + "," +
				"ParticipanAfiliados=" + Motor.CrearParam(dcUpd, "ParticipanAfiliados") + "," +
				"ParticipanBeneficiarios=" + Motor.CrearParam(dcUpd, "ParticipanBeneficiarios") + "," +
				"ParticipanNoAfiliados=" + Motor.CrearParam(dcUpd, "ParticipanNoAfiliados") + "," +
				"CodEmpleadoResponsable=" + Motor.CrearParam(dcUpd, "CodEmpleadoResponsable") + "," +
				"Obs=" + Motor.CrearParam(dcUpd, "Obs") +
				" where " +
				"CodEjecucionProgramaSalud=" + Motor.CrearParam(dcUpd, "CodEjecucionProgramaSalud") + " And " +
				"CodProgramaSalud=" + Motor.CrearParam(dcUpd, "CodProgramaSalud");
			// Deletes by the full composite key, so at most the single row with that key pair is
			// removed.
			dcDel.CommandText = "Delete from EjecucionProgramaSalud_TSS " +
				" where " +
				"CodEjecucionProgramaSalud=" + Motor.CrearParam(dcDel, "CodEjecucionProgramaSalud") + " And " +
				"CodProgramaSalud=" + Motor.CrearParam(dcDel, "CodProgramaSalud");
			// Selects every column for one key pair, so Seleccionar loads at most one row.
			dcSel.CommandText = "Select " +
				"CodEjecucionProgramaSalud" +
				",CodProgramaSalud" +
				",FechaIni" +
				",FechaFin" +
				",TipoEntidad" +
				",CodEntidadProgramaSalud" +
				",ParticipanAfiliados" +
				",ParticipanBeneficiarios" +
				",ParticipanNoAfiliados" +
				",CodEmpleadoResponsable" +
				",Obs" +
				" from EjecucionProgramaSalud_TSS " +
				" where CodEjecucionProgramaSalud=" + Motor.CrearParam(dcSel, "CodEjecucionProgramaSalud") + " And CodProgramaSalud=" + Motor.CrearParam(dcSel, "CodProgramaSalud");
		}

		/// <summary>
		/// Libera recursos
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Managed objects are disposed only on the explicit path (disposing true). The fields
			// are set to null on both paths.
			if (disposing)
			{
				cnBD.Dispose();
				dsEjecucionProgramaSalud.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose(); 
			}
			// After this, the fields are null and the instance cannot be used again.
			cnBD = null;
			dsEjecucionProgramaSalud = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}
		/// <summary>
		/// Inserta la un(a) Ejecucion de Programa de Salud en la tabla EjecucionProgramaSalud_TSS.
		/// </summary>
		public void Insertar(decimal CodEjecucionProgramaSalud, decimal CodProgramaSalud, DateTime FechaIni, DateTime FechaFin, string TipoEntidad, decimal CodEntidadProgramaSalud, string ParticipanAfiliados, string ParticipanBeneficiarios, string ParticipanNoAfiliados, decimal CodEmpleadoResponsable, string Obs)
		{
			// The audit text is built before the permission check. Because ToString is called on
			// each argument, a null string argument (for example Obs) throws
			// NullReferenceException before anything runs.
			string Datos = " CodEjecucionProgramaSalud=" + CodEjecucionProgramaSalud.ToString() + " CodProgramaSalud=" + CodProgramaSalud.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " TipoEntidad=" + TipoEntidad.ToString() + " CodEntidadProgramaSalud=" + CodEntidadProgramaSalud.ToString() + " ParticipanAfiliados=" + ParticipanAfiliados.ToString() + " ParticipanBeneficiarios=" + ParticipanBeneficiarios.ToString() + " ParticipanNoAfiliados=" + ParticipanNoAfiliados.ToString() + " CodEmpleadoResponsable=" + CodEmpleadoResponsable.ToString() + " Obs=" + Obs.ToString();
			// The permission check comes first, so parameters are set and the insert runs only
			// after it returns.
			Motor.Seguridad.Permiso("EjecucionProgramaSalud", "I");
			Motor.ValorParam(dcIns, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
			Motor.ValorParam(dcIns, "CodProgramaSalud", CodProgramaSalud);
			Motor.ValorParam(dcIns, "FechaIni", FechaIni);
			Motor.ValorParam(dcIns, "FechaFin", FechaFin);
			Motor.ValorParam(dcIns, "TipoEntidad", TipoEntidad);
			Motor.ValorParam(dcIns, "CodEntidadProgramaSalud", CodEntidadProgramaSalud);
			Motor.ValorParam(dcIns, "ParticipanAfiliados", ParticipanAfiliados);
			Motor.ValorParam(dcIns, "ParticipanBeneficiarios", ParticipanBeneficiarios);
			Motor.ValorParam(dcIns, "ParticipanNoAfiliados", ParticipanNoAfiliados);
			Motor.ValorParam(dcIns, "CodEmpleadoResponsable", CodEmpleadoResponsable);
			Motor.ValorParam(dcIns, "Obs", Obs);
			// The audit entry follows execution, so if the insert throws, no "I" entry is written.
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SS", "EjecucionProgramaSalud", "I", Datos);
		}
		/// <summary>
		/// Actualiza la un(a) Ejecucion de Programa de Salud en la tabla EjecucionProgramaSalud_TSS.
		/// </summary>
		public void Actualizar(decimal CodEjecucionProgramaSalud, decimal CodProgramaSalud, DateTime FechaIni, DateTime FechaFin, string TipoEntidad, decimal CodEntidadProgramaSalud, string ParticipanAfiliados, string ParticipanBeneficiarios, string ParticipanNoAfiliados, decimal CodEmpleadoResponsable, string Obs)
		{
			// Same audit text as Insertar. A null string argument throws here before the
			// permission check.
			string Datos = " CodEjecucionProgramaSalud=" + CodEjecucionProgramaSalud.ToString() + " CodProgramaSalud=" + CodProgramaSalud.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " TipoEntidad=" + TipoEntidad.ToString() + " CodEntidadProgramaSalud=" + CodEntidadProgramaSalud.ToString() + " ParticipanAfiliados=" + ParticipanAfiliados.ToString() + " ParticipanBeneficiarios=" + ParticipanBeneficiarios.ToString() + " ParticipanNoAfiliados=" + ParticipanNoAfiliados.ToString() + " CodEmpleadoResponsable=" + CodEmpleadoResponsable.ToString() + " Obs=" + Obs.ToString();
			Motor.Seguridad.Permiso("EjecucionProgramaSalud", "U");
			// The key values fill the WHERE placeholders and the rest fill SET, matching the
			// column split made in the constructor.
			Motor.ValorParam(dcUpd, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
			Motor.ValorParam(dcUpd, "CodProgramaSalud", CodProgramaSalud);
			Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
			Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
			Motor.ValorParam(dcUpd, "TipoEntidad", TipoEntidad);
			Motor.ValorParam(dcUpd, "CodEntidadProgramaSalud", CodEntidadProgramaSalud);
			Motor.ValorParam(dcUpd, "ParticipanAfiliados", ParticipanAfiliados);
			Motor.ValorParam(dcUpd, "ParticipanBeneficiarios", ParticipanBeneficiarios);
			Motor.ValorParam(dcUpd, "ParticipanNoAfiliados", ParticipanNoAfiliados);
			Motor.ValorParam(dcUpd, "CodEmpleadoResponsable", CodEmpleadoResponsable);
			Motor.ValorParam(dcUpd, "Obs", Obs);
			Motor.EjecutarNoQuery(dcUpd);
			// Logged only after the update returns, even when the key matched no row.
			Motor.Auditoria.Pista("SS", "EjecucionProgramaSalud", "U", Datos);
		}
		/// <summary>
		/// Carga en el DataSet los datos de la Ejecucion de Programa de Salud.
		/// </summary>
		public void Seleccionar(decimal CodEjecucionProgramaSalud, decimal CodProgramaSalud)
		{
			// Only the key pair is recorded for reads.
			string Datos = " CodEjecucionProgramaSalud=" + CodEjecucionProgramaSalud.ToString() + " CodProgramaSalud=" + CodProgramaSalud.ToString();
			Motor.Seguridad.Permiso("EjecucionProgramaSalud", "S");
			// Both key parameters must be set before CargarDatos, because daDatos runs dcSel with
			// its current values.
			Motor.ValorParam(dcSel, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
			Motor.ValorParam(dcSel, "CodProgramaSalud", CodProgramaSalud);
			// Loads the result into the table EjecucionProgramaSalud_TSS of
			// dsEjecucionProgramaSalud, where DataSource reads it.
			Motor.CargarDatos(dsEjecucionProgramaSalud, daDatos, "EjecucionProgramaSalud_TSS");
			Motor.Auditoria.Pista("SS", "EjecucionProgramaSalud", "S", Datos);
		}
		/// <summary>
		/// Deletes the row of Ejecucion de Programa de Salud from EjecucionProgramaSalud_TSS table
		/// </summary>
		public void Borrar(decimal CodEjecucionProgramaSalud, decimal CodProgramaSalud)
		{
			string Datos = " CodEjecucionProgramaSalud=" + CodEjecucionProgramaSalud.ToString() + " CodProgramaSalud=" + CodProgramaSalud.ToString();
			// Delete permission uses code "D". The audit call comes last, so a failed delete
			// leaves no trail entry.
			Motor.Seguridad.Permiso("EjecucionProgramaSalud", "D");
			Motor.ValorParam(dcDel, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
			Motor.ValorParam(dcDel, "CodProgramaSalud", CodProgramaSalud);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SS", "EjecucionProgramaSalud", "D", Datos);
		}

		/// <summary>
		/// Obtiene la fuente de datos de la tabla EjecucionProgramaSalud_TSS.
		/// </summary>		
		public DataTable DataSource
		{
			get
			{
				// The DataTableCollection name indexer returns null if no table has this name.
				return dsEjecucionProgramaSalud.Tables["EjecucionProgramaSalud_TSS"] ;
			}
		}
		/// <summary>
		/// Builds a new command whose text gains one " AND ..." clause per supplied criterion, and
		/// returns it without executing it; the caller takes ownership of it. A null argument
		/// throws on ToString. For example, with CodProgramaSalud = 5 and the others empty, only
		/// the CODPROGRAMASALUD clause with its parameter placeholder is added.
		/// </summary>
		public IDbCommand CargarFiltro(Object CodProgramaSalud,Object FechaIni,Object FechaFin,Object CodEntidadProgramaSalud) 
		{
			IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
			{
				// Program and entity codes are bound as string parameters. An argument whose text
				// is empty adds no clause.
				if (CodProgramaSalud.ToString() != "")
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODPROGRAMASALUD = " + Motor.CrearParam(dcSelFiltro, "CODPROGRAMASALUD", CodProgramaSalud.ToString());
				// The start date adds a clause only when Validar.EsFecha accepts its text. It is
				// then reparsed and inlined as a SQL literal through Motor.Sql.Fecha rather than
				// bound as a parameter.
				if (Validar.EsFecha(FechaIni.ToString()))
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND FECHAINI >= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni.ToString()).ToShortDateString()); 
				// The end date is tested only for non-empty text, not with Validar.EsFecha, before
				// Fecha.ParseFecha runs. ToShortDateString formats it in the current culture
				// before Motor.Sql.Fecha converts it.
				if (FechaFin.ToString() != "")
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND FECHAFIN <= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin.ToString()).ToShortDateString());
				if (CodEntidadProgramaSalud.ToString() != "")
					dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODENTIDADPROGRAMASALUD = " + Motor.CrearParam(dcSelFiltro, "CODENTIDADPROGRAMASALUD", CodEntidadProgramaSalud.ToString());

				// The returned command was created on the shared connection cnBD, and the caller
				// is the one that executes it.
				return dcSelFiltro;
			}
		}
		/// <summary>
		/// Obtiene la fuente de datos del filtro.
		/// </summary>		
		public DataTable DataSourceFiltro
		{
			get
			{
				// Reads the "Filtro" table from dsFiltro; the name indexer returns null if that
				// table is absent.
				return dsFiltro.Tables["Filtro"];
			}
		}
	}
}
