/*
 * Reads and writes PlanBienestar plans and the records attached to them: budget rows, support
 * files, responsible employees and goals. It also computes progress and accumulated-cost figures
 * from the activity, course, program and incentive tables. Every command runs on the one
 * connection the instance creates. The plan statements are built once in the constructor. Most
 * other methods rewrite the text of a shared command and bind fresh parameter values on each call.
 * Write methods check a permission through Motor.Seguridad, run the statement, then add an audit
 * entry through Motor.Auditoria. Load methods fill the plan data set or the filter data set, and
 * the DataSource properties hand those tables to callers afterwards.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;
using System.Linq;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// An instance holds its connection and its command objects between calls, so the text and
    /// parameters left by one call stay on the shared commands until the next method replaces them.
    /// Dispose releases the connection.
    /// </summary>
    public class PlanBienestarBD : BaseBD
    {
        /// <summary>
        /// Receives the rows loaded by Seleccionar. DataSource exposes its PLANBIENESTARG_TBS
        /// table.
        /// </summary>
        PlanBienestarDs dsPlanBienestar;

        /// <summary>
        /// Plan insert command. Its SQL is fixed in the constructor, and each Insertar call only
        /// sets the parameter values by name.
        /// </summary>
        IDbCommand dcIns = null;
        /// <summary>
        /// Plan update command, prepared in the constructor and keyed on plan code plus level.
        /// </summary>
        IDbCommand dcUpd = null;
        /// <summary>
        /// Plan delete command, prepared in the constructor and keyed on plan code plus level.
        /// </summary>
        IDbCommand dcDel = null;
        /// <summary>
        /// Plan select command. It is also the command behind daDatos, so Seleccionar fills through
        /// it after binding the code.
        /// </summary>
        IDbCommand dcSel = null;
        /// <summary>
        /// Gets new INSERT text on every InsertarEmpleado call.
        /// </summary>
        IDbCommand dcInsEmpleado = null;
        /// <summary>
        /// Reused by InsertarPresupuesto, InsertarPresupuestoSeccional and InsertarArchivo. Each of
        /// them replaces the whole INSERT text before running it.
        /// </summary>
        IDbCommand dcInsPresupuesto = null;
        /// <summary>
        /// Gets new INSERT text on every InsertarMeta call.
        /// </summary>
        IDbCommand dcInsMeta = null;
        /// <summary>
        /// Behind daEmpleados. CargarEmpleados sets its text just before the fill.
        /// </summary>
        IDbCommand dcSelEmpleados = null;
        /// <summary>
        /// Budget update command. Its text is fixed in the constructor, and ActualizarPresupuesto
        /// binds values by name.
        /// </summary>
        IDbCommand dcUpdPresupuesto = null;
        /// <summary>
        /// Behind daPresupuesto for both budget loads. It is also reused by the accumulated-cost,
        /// date-validation, budget-value and accumulated-update methods, each of which overwrites
        /// its text first.
        /// </summary>
        IDbCommand dcSelPresupuesto = null;
        /// <summary>
        /// Behind daArchivos. CargarArchivo sets its text before filling.
        /// </summary>
        IDbCommand dcSelArchivo = null;
        /// <summary>
        /// Behind daMetas. CargarMetas sets its text before filling.
        /// </summary>
        IDbCommand dcSelMetas = null;
        /// <summary>
        /// Shared by the three parameterised existence checks, ObtenerPlanBienestar,
        /// ValidarRecursosPlanBienestarNivel and both progress methods. Each replaces the text
        /// before reading, and the queries that run in one method use distinct parameter names.
        /// </summary>
        IDbCommand dcSelDatos = null;
        /// <summary>
        /// Gets new DELETE text on every BorrarEmpleado call.
        /// </summary>
        IDbCommand dcDelEmpleado = null;
        /// <summary>
        /// Reused by BorrarPresupuesto and BorrarArchivo. Each sets its own DELETE text.
        /// </summary>
        IDbCommand dcDelPresupuesto = null;
        /// <summary>
        /// Gets new DELETE text on every BorrarMeta call.
        /// </summary>
        IDbCommand dcDelMeta = null;
        /// <summary>
        /// The single connection every command of this instance is created on. It is disposed in
        /// Dispose.
        /// </summary>
        IDbConnection cnBD = null;

        /// <summary>
        /// Each adapter is built around one select command. The text that command holds at the
        /// moment CargarDatos runs decides which rows the adapter loads.
        /// </summary>
        IDbDataAdapter daArchivos;
        IDbDataAdapter daDatos;
        IDbDataAdapter daEmpleados;
        IDbDataAdapter daPresupuesto;
        IDbDataAdapter daMetas;

        /// <summary>
        /// Holds the lists loaded by the Cargar methods, each under the table name passed to
        /// CargarDatos. Most DataSource properties read from here.
        /// </summary>
        PlanBienestarFltDs dsFiltro;

        /// <summary>
        /// Creates the connection, all commands and adapters, and the two data sets. It then writes
        /// the fixed SQL for the plan commands and the budget update. Nothing is executed here.
        /// </summary>
        public PlanBienestarBD(Motor MotorBD) : base(MotorBD)
        {
            dsPlanBienestar = new PlanBienestarDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcInsEmpleado = Motor.CrearCommand(cnBD);
            dcInsPresupuesto = Motor.CrearCommand(cnBD);
            dcInsMeta = Motor.CrearCommand(cnBD);
            dcSelEmpleados = Motor.CrearCommand(cnBD);
            dcSelPresupuesto = Motor.CrearCommand(cnBD);
            dcSelArchivo = Motor.CrearCommand(cnBD);
            dcSelDatos = Motor.CrearCommand(cnBD);
            dcUpdPresupuesto = Motor.CrearCommand(cnBD);
            dcSelMetas = Motor.CrearCommand(cnBD);
            dcDelEmpleado = Motor.CrearCommand(cnBD);
            dcDelPresupuesto = Motor.CrearCommand(cnBD);
            dcDelMeta = Motor.CrearCommand(cnBD);

            // Each adapter gets the select command it will fill through. dcSel doubles as the plan
            // select and the source for daDatos.
            daEmpleados = Motor.CrearDataAdapter(dcSelEmpleados);
            daPresupuesto = Motor.CrearDataAdapter(dcSelPresupuesto);
            daArchivos = Motor.CrearDataAdapter(dcSelArchivo);
            daMetas = Motor.CrearDataAdapter(dcSelMetas);
            daDatos = Motor.CrearDataAdapter(dcSel);

            dsFiltro = new PlanBienestarFltDs();

            // CrearParam is called here without a value. The placeholder text it returns is
            // spliced into the SQL, and Insertar later supplies each value through ValorParam
            // under the same name.
            dcIns.CommandText = "Insert into PLANBIENESTARG_TBS(CodPlanBienestar,Descripcion,FechaInicio,FechaFin,Estado,Avance,CodNivel)" +
                " values(" + Motor.CrearParam(dcIns, "CodPlanBienestar") + "," + Motor.CrearParam(dcIns, "Descripcion") + "," + Motor.CrearParam(dcIns, "FechaInicio") + "," + Motor.CrearParam(dcIns, "FechaFin") + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "Avance") + "," + Motor.CrearParam(dcIns, "CodNivel") + ")";
            // The WHERE clause needs both CodPlanBienestar and CodNivel. Actualizar always binds
            // level 1, so a plan row stored at another level is not matched.
            dcUpd.CommandText = "Update PLANBIENESTARG_TBS set " +
                " Descripcion=" + Motor.CrearParam(dcUpd, "Descripcion") +
				", FechaInicio=" + Motor.CrearParam(dcUpd, "FechaInicio") +
				", FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin") +
				", Estado=" + Motor.CrearParam(dcUpd, "Estado") +
				", Avance=" + Motor.CrearParam(dcUpd, "Avance") +
				" where " +
                " CodPlanBienestar=" + Motor.CrearParam(dcUpd, "CodPlanBienestar") + " and CodNivel=" + Motor.CrearParam(dcUpd, "CodNivel");
            // Delete also matches on code and level. Borrar binds level 1, so only the level-1 row
            // with that code is removed.
            dcDel.CommandText = "Delete from PLANBIENESTARG_TBS " +
                " where " +
                " CodPlanBienestar=" + Motor.CrearParam(dcDel, "CodPlanBienestar") + " and CodNivel=" + Motor.CrearParam(dcDel, "CodNivel");
            // Select filters by code only, with no level condition. It loads the row for that code
            // at whatever level it is stored.
            dcSel.CommandText = "Select CodPlanBienestar,Descripcion,FechaInicio,FechaFin, Estado,Avance, CodNivel " +
                " from PLANBIENESTARG_TBS " + " where " +
                " CodPlanBienestar=" + Motor.CrearParam(dcSel, "CodPlanBienestar");
            // Matches only on codPresupuesto. codNivel and tipoPresupuesto are not in the SET
            // list, so they keep the values written at insert time.
            dcUpdPresupuesto.CommandText = "Update PLANBIENESTARPREG_TBS set " +
                " codPlanBienestar=" + Motor.CrearParam(dcUpdPresupuesto, "codPlanBienestar") +
                ", CodActoAdministrativo=" + Motor.CrearParam(dcUpdPresupuesto, "CodActoAdministrativo") +
                ", numeroAprobacion=" + Motor.CrearParam(dcUpdPresupuesto, "numeroAprobacion") +
                ", fecha=" + Motor.CrearParam(dcUpdPresupuesto, "fecha") +
                ", recursosAsignados=" + Motor.CrearParam(dcUpdPresupuesto, "recursosAsignados") +
                ", acumulado=" + Motor.CrearParam(dcUpdPresupuesto, "acumulado") +
                ", asignadousuario=" + Motor.CrearParam(dcUpdPresupuesto, "asignadousuario") +
                " where " +
                " codPresupuesto=" + Motor.CrearParam(dcUpdPresupuesto, "codPresupuesto");
        }

		/// <summary>
		/// Libera todos los recursos
		/// </summary>
		/// <param name="disposing">Indica si libera memoria administrada</param>
		protected override void Dispose(bool disposing)
		{
			// When disposing is true, the connection, the plan data set and the four plan commands
			// are disposed.
			if (disposing)
			{
				cnBD.Dispose();
				dsPlanBienestar.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			// References are cleared whether or not disposing is true, and then the base class
			// finishes its own cleanup.
			cnBD = null;	
			dsPlanBienestar = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;	
			base.Dispose(disposing);
		}

        #region Métodos
        #region Plan bienestar
        /// <summary>
        /// Adds a plan row at level 1. The permission check comes first, then the insert, then the
        /// audit entry that records every field.
        /// </summary>
        public void Insertar(decimal CodPlanBienestar, string Descripcion, DateTime FechaInicio, DateTime FechaFin, string Estado, string Avance)
        {
            // The audit text is built before the permission check. Calling ToString on a null
            // Descripcion, Estado or Avance throws at this point, before anything reaches the
            // database.
            string datos = " CodPlanBienestar=" + CodPlanBienestar.ToString() +
				" Descripcion=" + Descripcion.ToString() +
				" FechaInicio=" + FechaInicio.ToString() +
				" FechaFin=" + FechaFin.ToString() +
				" Estado=" + Estado.ToString() +
				" Avance=" + Avance.ToString();
			// An exception from the permission check stops the method before any parameter is
			// bound or the insert runs.
			Motor.Seguridad.Permiso("PlanBienestar", "I");

            Motor.ValorParam(dcIns, "CodPlanBienestar", CodPlanBienestar);
            Motor.ValorParam(dcIns, "Descripcion", Descripcion);
            Motor.ValorParam(dcIns, "FechaInicio", FechaInicio);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
			Motor.ValorParam(dcIns, "Estado", Estado);
			Motor.ValorParam(dcIns, "Avance", Avance);
            // Plans inserted here always get CodNivel 1.
            Motor.ValorParam(dcIns, "CodNivel", 1);
            // The audit entry is written only after the insert returns. An insert that throws
            // leaves no audit record.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("BS", "PlanBienestar", "I", datos);
        }
        /// <summary>
        /// Rewrites the descriptive fields of the plan with this code at level 1. The key values
        /// and the new values are bound on the prepared dcUpd command.
        /// </summary>
        public void Actualizar(decimal CodPlanBienestar, string Descripcion, DateTime FechaInicio, DateTime FechaFin, string Estado, string Avance)
        {
            string datos = " CodPlanBienestar=" + CodPlanBienestar.ToString() +
				" Descripcion=" + Descripcion.ToString() +
				" FechaInicio=" + FechaInicio.ToString() +
				" FechaFin=" + FechaFin.ToString() +
				" Estado=" + Estado.ToString() +
				" Avance=" + Avance.ToString();
			Motor.Seguridad.Permiso("PlanBienestar", "U");

            // CodPlanBienestar and CodNivel are used only in the WHERE clause of dcUpd. Neither
            // the code nor the level can be changed through this method.
            Motor.ValorParam(dcUpd, "CodPlanBienestar", CodPlanBienestar);
            Motor.ValorParam(dcUpd, "Descripcion", Descripcion);
            Motor.ValorParam(dcUpd, "FechaInicio", FechaInicio);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
			Motor.ValorParam(dcUpd, "Estado", Estado);
			Motor.ValorParam(dcUpd, "Avance", Avance);
            Motor.ValorParam(dcUpd, "CodNivel", 1);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("BS", "PlanBienestar", "U", datos);
        }
        /// <summary>
        /// Loads the plan row with this code into dsPlanBienestar, which callers then read through
        /// DataSource. It needs "S" permission and logs the read in the audit trail.
        /// </summary>
        public void Seleccionar(decimal CodPlanBienestar)
        {
            string datos = " CodPlanBienestar=" + CodPlanBienestar.ToString() ;
			Motor.Seguridad.Permiso("PlanBienestar", "S");

            // dcSel is the select command inside daDatos, so binding the code here sets the filter
            // the fill below uses.
            Motor.ValorParam(dcSel, "CodPlanBienestar", CodPlanBienestar);

            // Fills the PLANBIENESTARG_TBS table of the plan data set. If no plan has this code,
            // the fill finds no rows.
            Motor.CargarDatos(dsPlanBienestar, daDatos, "PLANBIENESTARG_TBS");
            Motor.Auditoria.Pista("BS", "PlanBienestar", "S", datos);

        }
        /// <summary>
        /// Deletes the level-1 plan row with this code. Budget, file, employee and goal rows are
        /// separate statements in this class and are not removed here.
        /// </summary>
        public void Borrar(decimal CodPlanBienestar)
        {
            string datos = " CodPlanBienestar=" + CodPlanBienestar.ToString() ;
			Motor.Seguridad.Permiso("PlanBienestar", "D");

            Motor.ValorParam(dcDel, "CodPlanBienestar", CodPlanBienestar);
            Motor.ValorParam(dcDel, "CodNivel", 1);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("BS", "PlanBienestar", "D", datos);
        }
        #endregion
        #region Presupuesto
        /// <summary>
        /// Inserts an ordinary budget row, with tipoPresupuesto 0. codTipoDocumento is stored as
        /// CodActoAdministrativo and RecursosAsignar as asignadousuario. The caller supplies
        /// codPresupuesto, so this method generates no key.
        /// </summary>
        public void InsertarPresupuesto(decimal codPresupuesto, decimal codPlanBienestar, decimal codTipoDocumento, string numeroAprobacion, DateTime fecha, double recursosAsignados, double acumulado, decimal codNivel, double RecursosAsignar)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "I");
            // The whole INSERT text is rebuilt with valued parameters on every call. The shared
            // command is therefore ready to run as soon as the text is set.
            dcInsPresupuesto.CommandText = "INSERT INTO PLANBIENESTARPREG_TBS" +
                " (codPresupuesto" +
                ", codPlanBienestar" +
                ", CodActoAdministrativo" +
                ", numeroAprobacion" +
                ", fecha" +
                ", recursosAsignados" +
                ", acumulado" +
                ", codNivel" +
                ", tipoPresupuesto" +
                ", asignadousuario" +
                ") VALUES (" +
                Motor.CrearParam(dcInsPresupuesto, "codPresupuesto",  codPresupuesto) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "CodPlanBienestar", codPlanBienestar) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "CodActoAdministrativo", codTipoDocumento) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "numeroAprobacion", numeroAprobacion) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "fecha", fecha) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "recursosAsignados", recursosAsignados) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "acumulado", acumulado) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "codNivel", codNivel) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "tipoPresupuesto", 0) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "asignadousuario", RecursosAsignar) +
                ")";
            Motor.EjecutarNoQuery(dcInsPresupuesto);
            // Only the budget code and plan code go into the audit text. Amounts and dates are not
            // logged.
            string datos = string.Format(" CodPresupuesto={0} CodPlanBienestar={1}", codPresupuesto.ToString(), codPlanBienestar.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestar", "I", datos);
        }

        /// <summary>
        /// Same insert as InsertarPresupuesto except that tipoPresupuesto is 1. The budget loads
        /// and checks below use this value to tell the two kinds of row apart.
        /// </summary>
        public void InsertarPresupuestoSeccional(decimal codPresupuesto, decimal codPlanBienestar, decimal codTipoDocumento, string numeroAprobacion, DateTime fecha, double recursosAsignados, double acumulado, decimal codNivel, double RecursosAsignar)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "I");
            dcInsPresupuesto.CommandText = "INSERT INTO PLANBIENESTARPREG_TBS" +
                " (codPresupuesto" +
                ", codPlanBienestar" +
                ", CodActoAdministrativo" +
                ", numeroAprobacion" +
                ", fecha" +
                ", recursosAsignados" +
                ", acumulado" +
                ", codNivel" +
                ", tipoPresupuesto" +
                ", asignadousuario" +
                ") VALUES (" +
                Motor.CrearParam(dcInsPresupuesto, "codPresupuesto",  codPresupuesto) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "CodPlanBienestar", codPlanBienestar) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "CodActoAdministrativo", codTipoDocumento) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "numeroAprobacion", numeroAprobacion) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "fecha", fecha) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "recursosAsignados", recursosAsignados) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "acumulado", acumulado) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "codNivel", codNivel) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "tipoPresupuesto", 1) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "asignadousuario", RecursosAsignar) +
                ")";
            Motor.EjecutarNoQuery(dcInsPresupuesto);
            string datos = string.Format(" CodPresupuesto={0} CodPlanBienestar={1}", codPresupuesto.ToString(), codPlanBienestar.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestar", "I", datos);
        }

        /// <summary>
        /// Rewrites a budget row found by codPresupuesto through the prepared dcUpdPresupuesto
        /// command. The plan code is written as a SET column, not used as a filter.
        /// </summary>
        public void ActualizarPresupuesto(decimal codPresupuesto, decimal codPlanBienestar, decimal codTipoDocumento, string numeroAprobacion, DateTime fecha, double recursosAsignados, double acumulado)
        {
            // The audit text is assembled before the permission check. A null numeroAprobacion
            // throws on ToString here.
            string datos = " codPresupuesto=" + codPresupuesto.ToString() +
            " codPlanBienestar=" + codPlanBienestar.ToString() +
            " CodActoAdministrativo=" + codTipoDocumento.ToString() +
            " numeroAprobacion=" + numeroAprobacion.ToString() +
            " fecha=" + fecha.ToString() +
            " recursosAsignados=" + recursosAsignados.ToString() +
            " acumulado=" + acumulado.ToString();
            Motor.Seguridad.Permiso("PlanBienestar", "U");

            Motor.ValorParam(dcUpdPresupuesto, "codPresupuesto", codPresupuesto);
            Motor.ValorParam(dcUpdPresupuesto, "codPlanBienestar", codPlanBienestar);
            Motor.ValorParam(dcUpdPresupuesto, "CodActoAdministrativo", codTipoDocumento);
            Motor.ValorParam(dcUpdPresupuesto, "numeroAprobacion", numeroAprobacion);
            Motor.ValorParam(dcUpdPresupuesto, "fecha", fecha);
            Motor.ValorParam(dcUpdPresupuesto, "recursosAsignados", recursosAsignados);
            Motor.ValorParam(dcUpdPresupuesto, "acumulado", acumulado);
            // asignadousuario receives recursosAsignados, so after an update the two columns hold
            // the same amount. For example, 5000 assigned gives asignadousuario 5000.
            Motor.ValorParam(dcUpdPresupuesto, "asignadousuario", recursosAsignados);
            Motor.EjecutarNoQuery(dcUpdPresupuesto);
            Motor.Auditoria.Pista("BS", "PlanBienestar", "U", datos);
        }

        /// <summary>
        /// Deletes one budget row matched on both budget code and plan code. It requires "U"
        /// permission rather than "D", and audits under the entity name PlanBienestarPre.
        /// </summary>
        public void BorrarPresupuesto(decimal codPresupuesto, decimal codPlanBienestar)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "U");
            dcDelPresupuesto.CommandText = "DELETE FROM PLANBIENESTARPREG_TBS" +
              " WHERE " +
              "codPresupuesto = " + Motor.CrearParam(dcDelPresupuesto, "codPresupuesto", codPresupuesto) +
              " AND CodPlanBienestar = " + Motor.CrearParam(dcDelPresupuesto, "CodPlanBienestar", codPlanBienestar);
            Motor.EjecutarNoQuery(dcDelPresupuesto);
            string datos = String.Format(" codPresupuesto={0} CodPlanBienestar={1}", codPresupuesto.ToString(), codPlanBienestar.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestarPre", "D", datos);
        }
        #endregion
        #region Archivo
        /// <summary>
        /// True when a budget row exists with this budget code under this plan. There is no
        /// permission check. A null or empty scalar result counts as no match.
        /// </summary>
        public bool ExistePresupuesto(decimal codPresupuesto, decimal codPlanBienestar)
        {
            dcSelDatos.CommandText = "SELECT 'Presupuesto' FROM PLANBIENESTARPREG_TBS" +
               " WHERE " +
               "CodPresupuesto = " + Motor.CrearParam(dcSelDatos, "codPresupuesto", codPresupuesto) +
               " AND CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar", codPlanBienestar);
            // The query selects a constant literal, so any matching row yields non-empty text and
            // the method returns true.
            string datos = (string)Motor.LeerEscalar(dcSelDatos, string.Empty);
            if (String.IsNullOrEmpty(datos))
                return false;
            return true;
        }

        /// <summary>
        /// Records a support file for a plan. FECHACARGA is taken from DateTime.Now on the machine
        /// running this code, not from the database. The method reuses the budget insert command
        /// with new text.
        /// </summary>
        public void InsertarArchivo(decimal codArchivo, decimal codPlanBienestar, decimal codSoporte, string NombreArchivo, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "I");
            dcInsPresupuesto.CommandText = "INSERT INTO PLANBIENESTARARCG_TBS" +
                " (CODARCHIVO" +
                ", CODPLANBIENESTAR" +
                ", CODSOPORTE" +
                ", ARCHIVO" +
                ", FECHACARGA" +
                ",CODNIVEL" +
                ",TIPOPRESUPUESTO" +
                ") VALUES (" +
                Motor.CrearParam(dcInsPresupuesto, "CODARCHIVO",  codArchivo) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "CODPLANBIENESTAR", codPlanBienestar) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "CODSOPORTE", codSoporte) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "ARCHIVO", NombreArchivo) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "FECHACARGA", DateTime.Now) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "CODNIVEL", codNivel) + ", " +
                Motor.CrearParam(dcInsPresupuesto, "TipoPresupuesto", tipoPresupuesto) +
                ")";
            Motor.EjecutarNoQuery(dcInsPresupuesto);
            string datos = string.Format(" codArchivo={0} codPlanBienestar={1}", codArchivo.ToString(), codPlanBienestar.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestarArc", "I", datos);
        }

        /// <summary>
        /// Removes a file row by CODARCHIVO alone. It requires "U" permission.
        /// </summary>
        public void BorrarArchivo(decimal codArchivo)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "U");
            dcDelPresupuesto.CommandText = "DELETE FROM PLANBIENESTARARCG_TBS" +
              " WHERE " +
              "CODARCHIVO = " + Motor.CrearParam(dcDelPresupuesto, "CODARCHIVO", codArchivo);
            Motor.EjecutarNoQuery(dcDelPresupuesto);
            // The format string has only {0}, so the audit text carries the file code once.
            string datos = String.Format(" codArchivo={0}", codArchivo.ToString(), codArchivo.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestarArc", "D", datos);
        }

        /// <summary>
        /// Loads the files for a plan into the PLANBIENESTARARCG_TBS table of dsFiltro. Stored
        /// level 0 and budget type 0 act as wildcards that match any requested value. For example,
        /// level 3 and type 1 also return rows stored as (0,1), (3,0) and (0,0).
        /// </summary>
        public void CargarArchivo(decimal codPlanBienestar, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "S");
            dcSelArchivo.CommandText = "SELECT codarchivo, codplanbienestar, codsoporte, archivo, fechacarga, CodNivel, TipoPresupuesto " +
                "FROM PLANBIENESTARARCG_TBS " +
                " WHERE " +
                "CodPlanBienestar = " + Motor.CrearParam(dcSelArchivo, "CodPlanBienestar", codPlanBienestar) +
                " AND (CodNivel = " + Motor.CrearParam(dcSelArchivo, "CODNIVEL", codNivel) + " OR CodNivel = 0 )" +
                " AND (TipoPresupuesto = " + Motor.CrearParam(dcSelArchivo, "TipoPresupuesto", tipoPresupuesto) + " OR TipoPresupuesto = 0)";
            Motor.CargarDatos(dsFiltro, daArchivos, "PLANBIENESTARARCG_TBS");
        }
        #endregion

        #region Responsable
        /// <summary>
        /// Links a responsible employee to a plan for one level and budget type. It does not check
        /// for duplicates; ExisteEmpleado can be called first with the same four values.
        /// </summary>
        public void InsertarEmpleado(decimal codResponsable, decimal codPlanBienestar, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "I");
            dcInsEmpleado.CommandText = "INSERT INTO PLANBIENESTARRESPG_TBS" +
                " (codResponsable" +
                ", codPlanBienestar" +
                ", CodNivel" +
                ", TipoPresupuesto" +
                ") VALUES (" +
                Motor.CrearParam(dcInsEmpleado, "CodResponsable", codResponsable) + ", " +
                Motor.CrearParam(dcInsEmpleado, "CodPlanBienestar", codPlanBienestar) + ", " +
                Motor.CrearParam(dcInsEmpleado, "CODNIVEL", codNivel) + ", " +
                Motor.CrearParam(dcInsEmpleado, "TipoPresupuesto", tipoPresupuesto) +
                ")";
            Motor.EjecutarNoQuery(dcInsEmpleado);
            string datos = string.Format(" CodResponsable={0} CodPlanBienestar={1}", codResponsable.ToString(), codPlanBienestar.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestar", "I", datos);
        }

        /// <summary>
        /// Deletes the employee link only when all four key values match. A link stored under
        /// another level or budget type is kept.
        /// </summary>
        public void BorrarEmpleado(decimal codEmpleado, decimal codPlanBienestar, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "U");
            dcDelEmpleado.CommandText = "DELETE FROM PLANBIENESTARRESPG_TBS" +
              " WHERE " +
              "codResponsable = " + Motor.CrearParam(dcDelEmpleado, "codResponsable", codEmpleado) +
              " AND CodPlanBienestar = " + Motor.CrearParam(dcDelEmpleado, "CodPlanBienestar", codPlanBienestar) +
              " AND CodNivel = " + Motor.CrearParam(dcDelEmpleado, "CODNIVEL", codNivel) +
              " AND TipoPresupuesto = " + Motor.CrearParam(dcDelEmpleado, "TipoPresupuesto", tipoPresupuesto);
            Motor.EjecutarNoQuery(dcDelEmpleado);
            string datos = String.Format(" codResponsable={0} CodPlanBienestar={1}", codEmpleado.ToString(), codPlanBienestar.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestarResp", "D", datos);
        }

        /// <summary>
        /// True when the employee is already linked to this plan at this level and budget type. It
        /// runs no permission check and treats a null or empty scalar as no match.
        /// </summary>
        public bool ExisteEmpleado(decimal CodResponsable, decimal codPlanBienestar,decimal tipoPresupuesto, decimal codNivel)
        {
            dcSelDatos.CommandText = "SELECT 'Responsable' FROM PLANBIENESTARRESPG_TBS" +
              " WHERE " +
              "CodResponsable = " + Motor.CrearParam(dcSelDatos, "CodResponsable", CodResponsable) +
              " AND CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar", codPlanBienestar) +
              " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CODNIVEL", codNivel) +
              " AND TipoPresupuesto = " + Motor.CrearParam(dcSelDatos, "TipoPresupuesto", tipoPresupuesto);
            string datos = (string)Motor.LeerEscalar(dcSelDatos, string.Empty);
            if (string.IsNullOrEmpty(datos))
                return false;
            return true;
        }
        #endregion

        #region Meta
        /// <summary>
        /// Stores a goal text for a plan, level and budget type. The goal text itself is included
        /// in the audit entry.
        /// </summary>
        public void InsertarMeta(decimal codMeta, decimal codPlanBienestar, string meta, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "I");
            dcInsMeta.CommandText = "INSERT INTO PLANBIENESTARMETAG_TBS" +
                " (codmeta" +
                ", CodPlanBienestar" +
                ", meta" +
                ", CodNivel" +
                ", TipoPresupuesto" +
                ") VALUES (" +
                Motor.CrearParam(dcInsMeta, "CodMeta", codMeta) + ", " +
                Motor.CrearParam(dcInsMeta, "CodPlanBienestar", codPlanBienestar) + ", " +
                Motor.CrearParam(dcInsMeta, "Meta", meta) + ", " +
                Motor.CrearParam(dcInsMeta, "CODNIVEL", codNivel) + ", " +
                Motor.CrearParam(dcInsMeta, "TipoPresupuesto", tipoPresupuesto) +
                ")";
            Motor.EjecutarNoQuery(dcInsMeta);
            string datos = string.Format(" CodMeta={0} CodPlanBienestar={1} Meta={2}", codMeta.ToString(), codPlanBienestar.ToString(), meta);
            Motor.Auditoria.Pista("BS", "PlanBienestar", "I", datos);
        }

        /// <summary>
        /// The delete has no TipoPresupuesto condition. One call removes the goal code at this plan
        /// and level under every budget type it appears in.
        /// </summary>
        public void BorrarMeta(decimal codMeta, decimal codPlanBienestar, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "U");
            dcDelMeta.CommandText = "DELETE FROM PLANBIENESTARMETAG_TBS" +
              " WHERE " +
              "codmeta = " + Motor.CrearParam(dcDelMeta, "CodMeta", codMeta) +
              " AND CodPlanBienestar = " + Motor.CrearParam(dcDelMeta, "CodPlanBienestar", codPlanBienestar) +
              " AND CodNivel = " + Motor.CrearParam(dcDelMeta, "CODNIVEL", codNivel);
            Motor.EjecutarNoQuery(dcDelMeta);
            string datos = String.Format(" CodMeta={0} CodPlanBienestar={1}", codMeta.ToString(), codPlanBienestar.ToString());
            Motor.Auditoria.Pista("BS", "PlanBienestarMeta", "D", datos);
        }

        /// <summary>
        /// Used to detect an existing goal with the same text before inserting. A null meta throws
        /// on ToUpper before the query runs.
        /// </summary>
        public bool ExisteMeta(decimal codPlanBienestar, string meta, decimal tipoPresupuesto, decimal codNivel)
        {
            // The match is case-insensitive because both the stored goal and the argument are
            // upper-cased. Plan, level and budget type must also match.
            dcSelDatos.CommandText = "SELECT 'META' FROM PLANBIENESTARMETAG_TBS" +
              " WHERE " +
              "UPPER(META) = " + Motor.CrearParam(dcSelDatos, "Meta", meta.ToUpper()) +
              " AND CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar", codPlanBienestar) +
              " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CODNIVEL", codNivel) +
              " AND TipoPresupuesto = " + Motor.CrearParam(dcSelDatos, "TipoPresupuesto", tipoPresupuesto);
            // A null or empty scalar result means no goal with that text matched.
            string datos = (string)Motor.LeerEscalar(dcSelDatos, string.Empty);
            if (string.IsNullOrEmpty(datos))
                return false;
            return true;
        }
        #endregion

        #region Plan
        /// <summary>
        /// True when another plan's date range overlaps the given one. The plan's own code is
        /// excluded so that editing does not collide with itself. Example: a stored plan running
        /// day 5 to day 12 and a request for day 10 to day 20 give 5 &lt;= 20 and 12 &gt;= 10,
        /// which counts as an overlap.
        /// </summary>
        public bool ExistePlan(decimal codPlanBienestar, DateTime fechaIni, DateTime fechaFin)
        {
            // Unlike the checks above, the code is concatenated as literal text and the dates are
            // formatted by Motor.Sql.Fecha. The SQL string runs through the LeerEscalar overload
            // that takes text instead of a command.
            string sql = "SELECT 'DESCRIPCION' FROM PLANBIENESTARG_TBS" +
              " WHERE " +
              "CodPlanBienestar" + " <> " + codPlanBienestar.ToString() + " AND fechainicio <= " + Motor.Sql.Fecha(fechaFin) +
              " AND fechafin >= " + Motor.Sql.Fecha(fechaIni);
            string datos = (string)Motor.LeerEscalar(sql, string.Empty);
            if (String.IsNullOrEmpty(datos))
                return false;
            return true;
        }

        /// <summary>
        /// Overload keyed on plan, level and budget type instead of budget code. It reports whether
        /// that combination already has a budget row. Values are concatenated as literals.
        /// </summary>
        public bool ExistePresupuesto(decimal codPlanBienestar, decimal codNivel, decimal codTipoPresupuesto)
        {
            string sql = "SELECT '1' FROM PLANBIENESTARPREG_TBS" +
              " WHERE " +
              "CodPlanBienestar" + " = " + codPlanBienestar.ToString() + " AND CodNivel = " + codNivel.ToString() +
              " AND TipoPresupuesto = " + codTipoPresupuesto.ToString();
            string datos = (string)Motor.LeerEscalar(sql, string.Empty);
            if (String.IsNullOrEmpty(datos))
                return false;
            return true;
        }
        /// <summary>
        /// The next five checks each ask whether one dependent table has any row for the plan. A
        /// null or empty scalar gives false.
        /// </summary>
        public bool ExisteActividad(decimal codPlanBienestar)
        {
            string sql = string.Format("SELECT '1' FROM ACTIVIDADG_TBS WHERE CODPLANBIENESTAR = {0}", codPlanBienestar);
            string datos = (string)Motor.LeerEscalar(sql, string.Empty);
            return !string.IsNullOrEmpty(datos);
        }
        public bool ExisteCursoCapacitacion(decimal codPlanBienestar)
        {
            string sql = string.Format("SELECT '1' FROM CURSOCAPACITACIONG_TBS WHERE CODPLANBIENESTAR = {0}", codPlanBienestar);
            string datos = (string)Motor.LeerEscalar(sql, string.Empty);
            return !string.IsNullOrEmpty(datos);
        }
        public bool ExisteIncentivo(decimal codPlanBienestar)
        {
            string sql = string.Format("SELECT '1' FROM DEFINIRINCENTIVOG_TBS WHERE CODPLANBIENESTAR = {0}", codPlanBienestar);
            string datos = (string)Motor.LeerEscalar(sql, string.Empty);
            return !string.IsNullOrEmpty(datos);
        }
        public bool ExistePrograma(decimal codPlanBienestar)
        {
            string sql = string.Format("SELECT '1' FROM PROGRAMAG_TBS WHERE CODPLANBIENESTAR = {0}", codPlanBienestar);
            string datos = (string)Motor.LeerEscalar(sql, string.Empty);
            return !string.IsNullOrEmpty(datos);
        }
        public bool ExisteSubPrograma(decimal codPlanBienestar)
        {
            string sql = string.Format("SELECT '1' FROM SUBPROGRAMAG_TBS WHERE CODPLANBIENESTAR = {0}", codPlanBienestar);
            string datos = (string)Motor.LeerEscalar(sql, string.Empty);
            return !string.IsNullOrEmpty(datos);
        }
        /// <summary>
        /// True only when each of the five dependent tables has at least one row for the plan in
        /// state 'E'. Example: activities, courses, incentives and programs each have one, but
        /// subprograms have none, so the result is false. A plan with no dependent rows at all also
        /// gives false.
        /// </summary>
        public bool EventosImplementados(decimal codPlanBienestar)
        {
            // The state column is CODESTADO for activities, courses and subprograms and ESTADO for
            // incentives and programs. Each query uses the column name of its own table.
            string sql = string.Format("SELECT '1' FROM ACTIVIDADG_TBS WHERE CODPLANBIENESTAR = {0} AND CODESTADO ='E'", codPlanBienestar);
            bool datos = !string.IsNullOrEmpty((string)Motor.LeerEscalar(sql, string.Empty));

            sql = string.Format("SELECT '1' FROM CURSOCAPACITACIONG_TBS WHERE CODPLANBIENESTAR = {0} AND CODESTADO ='E'", codPlanBienestar);
            bool dato = !string.IsNullOrEmpty((string)Motor.LeerEscalar(sql, string.Empty));

            sql = string.Format("SELECT '1' FROM DEFINIRINCENTIVOG_TBS WHERE CODPLANBIENESTAR = {0} AND ESTADO ='E'", codPlanBienestar);
            bool dat = !string.IsNullOrEmpty((string)Motor.LeerEscalar(sql, string.Empty));

            sql = string.Format("SELECT '1' FROM PROGRAMAG_TBS WHERE CODPLANBIENESTAR = {0} AND ESTADO ='E'", codPlanBienestar);
            bool da = !string.IsNullOrEmpty((string)Motor.LeerEscalar(sql, string.Empty));

            sql = string.Format("SELECT '1' FROM SUBPROGRAMAG_TBS WHERE CODPLANBIENESTAR = {0} AND CODESTADO ='E'", codPlanBienestar);
            bool datI = !string.IsNullOrEmpty((string)Motor.LeerEscalar(sql, string.Empty));

            // All five queries always run, because each result is computed before the final AND.
            return datos && dato && dat && da && datI;
        }

        #endregion

        #region Cargar
        /// <summary>
        /// Loads one plan's budget rows for a level and budget type into the PLANBIENESTARPREG_TBS
        /// table of dsFiltro. Saldo is computed in SQL as assigned minus accumulated; for example,
        /// 1000 assigned and 250 accumulated gives 750.
        /// </summary>
        public void CargarPresupuesto(decimal codPlanBienestar, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "S");
            // Both joins are inner joins. A budget row whose plan or CodActoAdministrativo has no
            // match in the joined table is left out of the result.
            dcSelPresupuesto.CommandText = "SELECT ps.CodPlanBienestar, ps.CodPresupuesto, ps.CodActoAdministrativo AS CodActoAdministrativo,AC.ActoAdministrativo AS ActoAdministrativo,ps.NumeroAprobacion,ps.Fecha, ps.CodNivel,ps.TipoPresupuesto,ps.RecursosAsignados, ps.Acumulado, ps.AsignadoUsuario, ps.recursosasignados - ps.acumulado Saldo " +
				 "FROM PLANBIENESTARPREG_TBS ps " +
                " INNER JOIN PLANBIENESTARG_TBS P ON P.CODPLANBIENESTAR = PS.CODPLANBIENESTAR " +
                " INNER JOIN ACTOADMINISTRATIVO_TH AC ON PS.CODACTOADMINISTRATIVO = AC.CODACTOADMINISTRATIVO " +
				" WHERE " +
                "ps.CodPlanBienestar = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar", codPlanBienestar) +
                " AND ps.CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL", codNivel) +
                " AND ps.TipoPresupuesto = " + Motor.CrearParam(dcSelPresupuesto, "TipoPresupuesto", tipoPresupuesto);
            Motor.CargarDatos(dsFiltro, daPresupuesto, "PLANBIENESTARPREG_TBS");
        }
        /// <summary>
        /// Loads, for each level, only the newest sectional budget (type 1) of the plan. The newest
        /// is the highest codPresupuesto within that level. For example, if level 2 has codes 4 and
        /// 7, only code 7 is returned.
        /// </summary>
        public void CargarPresupuestoSeccional(decimal codPlanBienestar)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "S");
            // The outer filter and the MAX subquery get the same plan code under two parameter
            // names, CodPlanBienestarS and CodPlanBienestarMax. The join with
            // PLANBIENESTARNIVELG_TBS supplies the Nivel text.
            dcSelPresupuesto.CommandText = "SELECT ps.CodPlanBienestar, ps.CodPresupuesto, ps.CodActoAdministrativo AS CodActoAdministrativo,AC.ActoAdministrativo AS ActoAdministrativo,ps.NumeroAprobacion,ps.Fecha,ps.CodNivel,ps.TipoPresupuesto, ps.RecursosAsignados, ps.Acumulado, EM.Nivel Nivel, ps.Asignadousuario, ps.Recursosasignados - ps.acumulado saldo " +
                 "FROM PLANBIENESTARPREG_TBS ps " +
                " INNER JOIN PLANBIENESTARG_TBS P ON P.CODPLANBIENESTAR = PS.CODPLANBIENESTAR " +
                " INNER JOIN PLANBIENESTARNIVELG_TBS EM ON ps.CODNIVEL = EM.CODNIVEL " +
                " INNER JOIN ACTOADMINISTRATIVO_TH AC ON PS.CODACTOADMINISTRATIVO = AC.CODACTOADMINISTRATIVO " +
                " WHERE " +
                "ps.CodPlanBienestar = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestarS", codPlanBienestar) +
                " AND ps.TipoPresupuesto = 1 AND ps.CodPresupuesto IN (select max(codpresupuesto) from PLANBIENESTARPREG_TBS" +
                " tM WHERE tM.CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestarMax", codPlanBienestar) + " AND tM.TipoPresupuesto = 1 " +
                " GROUP BY CODNIVEL)";
            // The rows go into dsFiltro under the name PLANBIENESTARPRESECG_TBS, which
            // DataSourcePresupuestoSeccional reads. They therefore do not replace the rows loaded
            // by CargarPresupuesto.
            Motor.CargarDatos(dsFiltro, daPresupuesto, "PLANBIENESTARPRESECG_TBS");
        }
        /// <summary>
        /// Loads the responsible employees for a plan, level and budget type into dsFiltro. Names
        /// come from EMPLEADO_VIPP, so a responsible code with no row there is left out by the
        /// inner join.
        /// </summary>
        public void CargarEmpleados(decimal codPlanBienestar, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "S");
            dcSelEmpleados.CommandText = "SELECT ps.codPlanBienestar, e.codempleado, e.empleado " +
                " FROM PLANBIENESTARRESPG_TBS ps " +
                " INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = PS.CODRESPONSABLE " +
                " INNER JOIN PLANBIENESTARG_TBS P ON P.CODPLANBIENESTAR = PS.CODPLANBIENESTAR " +
                " WHERE " +
                "ps.CodPlanBienestar = " + Motor.CrearParam(dcSelEmpleados, "CodPlanBienestar", codPlanBienestar) +
                " AND ps.CodNivel = " + Motor.CrearParam(dcSelEmpleados, "CODNIVEL", codNivel) +
                " AND ps.TipoPresupuesto = " + Motor.CrearParam(dcSelEmpleados, "TIPOPRESUPUESTO", tipoPresupuesto);
            Motor.CargarDatos(dsFiltro, daEmpleados, "PLANBIENESTARRESPG_TBS");
        }

        /// <summary>
        /// Loads the goal codes and texts for a plan, level and budget type into the
        /// PLANBIENESTARMETAG_TBS table of dsFiltro.
        /// </summary>
        public void CargarMetas(decimal codPlanBienestar, decimal tipoPresupuesto, decimal codNivel)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "S");
            dcSelMetas.CommandText = "SELECT ps.CodPlanBienestar, ps.codmeta, ps.meta " +
                " FROM PLANBIENESTARMETAG_TBS ps " +
                " INNER JOIN PLANBIENESTARG_TBS P ON P.CODPLANBIENESTAR = PS.CODPLANBIENESTAR " +
                " WHERE " +
                "ps.CodPlanBienestar = " + Motor.CrearParam(dcSelMetas, "CodPlanBienestar", codPlanBienestar) +
                " AND ps.CodNivel = " + Motor.CrearParam(dcSelMetas, "CODNIVEL", codNivel) +
                " AND ps.TipoPresupuesto = " + Motor.CrearParam(dcSelMetas, "TIPOPRESUPUESTO", tipoPresupuesto);
            Motor.CargarDatos(dsFiltro, daMetas, "PLANBIENESTARMETAG_TBS");
        }

        /// <summary>
        /// Reads a single scalar from a SELECT * on the plan and returns it as text. No permission
        /// check is made.
        /// </summary>
        public string ObtenerPlanBienestar(decimal codPlanBienestar)
        {
            dcSelDatos.CommandText = "SELECT * FROM PLANBIENESTARG_TBS" +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar", codPlanBienestar);
            string datos = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();
            return datos;
        }

        /// <summary>
        /// Counts the sectional budget rows (type 1) for a plan at one level and returns the count
        /// as a double. For example, two rows give 2.0. A level of 0 always gives 0, because the
        /// query excludes level 0.
        /// </summary>
        public double ValidarRecursosPlanBienestarNivel(decimal codPlanBienestar, decimal codNivel)
        {
            string datosCantidad;
            double datos = 0;
            dcSelDatos.CommandText = "SELECT count(CODPRESUPUESTO) AS Recursos " +
                "FROM [dbo].[PLANBIENESTARPREG_TBS] " +
                " WHERE " +
                "CODPLANBIENESTAR = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestarRec", codPlanBienestar) +
                " AND " +
                " CODNIVEL = " + Motor.CrearParam(dcSelDatos, "CodNivelRec", codNivel) + " AND TipoPresupuesto = 1 AND CODNIVEL NOT IN(0)";
            datosCantidad = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();
            // COUNT always yields one value, so the parse gets a number, including zero when no
            // row matches.
            datos = double.Parse(datosCantidad);

            return datos;
        }
        #endregion
        #region Avance
        /// <summary>
        /// Computes the plan's progress at level 1. Each of the four dependent tables gives an
        /// average of the PORCENTAJE of its rows' states. The four averages are then averaged
        /// equally. CodContrato is bound as the plan code.
        /// </summary>
        public string ObtenerAvance(string CodContrato)
        {
            // SUM divided by COUNT gives that table's average percentage. Each query gets its own
            // parameter names, such as CodPlanBienestar__ and CODNIVEL__, because all four run on
            // dcSelDatos.
            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CodActividad) Avance " +
                "FROM ACTIVIDADG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.CodEstado " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__", CodContrato) + " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CODNIVEL__", 1);
            string datosActividad = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CODCURSOCAPACITACION) Avance " +
                "FROM CURSOCAPACITACIONG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.CodEstado " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__1", CodContrato) + " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CODNIVEL__1", 1);
            string datosCurso = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CODPROGRAMA) Avance " +
                "FROM PROGRAMAG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.ESTADO " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__2", CodContrato) + " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CODNIVEL__2", 1);
            string datosPrograma = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CODDEFINIRINCENTIVO) Avance " +
                "FROM DEFINIRINCENTIVOG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.ESTADO " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__3", CodContrato) + " AND CodNivel = " + Motor.CrearParam(dcSelDatos, "CODNIVEL__3", 1);
            string datosDefinirIncentivo = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            // A table with no rows for the plan gives an empty result, and it is replaced by 0 so
            // the parse succeeds. Such a table still counts in the divide by 4.
            if (datosActividad == "") datosActividad = "0";
            if (datosCurso == "") datosCurso = "0";
            if (datosPrograma == "") datosPrograma = "0";
            if (datosDefinirIncentivo == "") datosDefinirIncentivo = "0";
            // Example: activities 50, courses empty (0), programs 80 and incentives 30 give (50 +
            // 0 + 80 + 30) / 4 = 40.
            double datos = ((double.Parse(datosActividad) + double.Parse(datosCurso) + double.Parse(datosPrograma) + double.Parse(datosDefinirIncentivo)) / 4);

            // The value is rounded to two decimals and returned as text formatted by the current
            // culture.
            return Math.Round(datos, 2).ToString();
        }

        /// <summary>
        /// Same four-table average as ObtenerAvance but without a level condition, so rows at every
        /// level feed the result.
        /// </summary>
        public string ObtenerAvanceNacional(string CodContrato)
        {
            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CodActividad) Avance " +
                "FROM ACTIVIDADG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.CodEstado " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__", CodContrato);
            string datosActividad = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CODCURSOCAPACITACION) Avance " +
                "FROM CURSOCAPACITACIONG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.CodEstado " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__1", CodContrato);
            string datosCurso = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CODPROGRAMA) Avance " +
                "FROM PROGRAMAG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.ESTADO " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__2", CodContrato);
            string datosPrograma = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            dcSelDatos.CommandText = "SELECT  SUM(est.PORCENTAJE)/COUNT(act.CODDEFINIRINCENTIVO) Avance " +
                "FROM DEFINIRINCENTIVOG_TBS act INNER JOIN ESTADOG_TBS est ON est.CodEstado = act.ESTADO " +
              " WHERE " +
              "CodPlanBienestar = " + Motor.CrearParam(dcSelDatos, "CodPlanBienestar__3", CodContrato);
            string datosDefinirIncentivo = Motor.LeerEscalar(dcSelDatos, string.Empty).ToString();

            if (datosActividad == "") datosActividad = "0";
            if (datosCurso == "") datosCurso = "0";
            if (datosPrograma == "") datosPrograma = "0";
            if (datosDefinirIncentivo == "") datosDefinirIncentivo = "0";
            double datos = ((double.Parse(datosActividad) + double.Parse(datosCurso) + double.Parse(datosPrograma) + double.Parse(datosDefinirIncentivo)) / 4);

            return Math.Round(datos, 2).ToString();
        }
        #endregion
        #region Acumulado
        /// <summary>
        /// Adds up the costs recorded for a plan at one level across activities, courses and
        /// programs. An empty CodNivel means level 1.
        /// </summary>
        public string ObtenerAcumulado(decimal CodPlanBienestar, string CodNivel = "")
        {
            dcSelPresupuesto.CommandText = "SELECT SUM(COSTOENTIDAD) ACUMULADO " +
                " FROM ACTIVIDADG_TBS" +
                " WHERE " +
                "CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar_", CodPlanBienestar);
            // Each of the three queries has its own level branch. The default of 1 is bound as a
            // number, while an explicit level is bound as the string passed in.
            if (CodNivel.Length == 0)
            {
                dcSelPresupuesto.CommandText += " AND CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL_", 1);
            }
            else
            {
                dcSelPresupuesto.CommandText += " AND CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL_", CodNivel);
            }
            // This first query sums COSTOENTIDAD from ACTIVIDADG_TBS, but its result is stored in
            // datosCursoCosto. The next one sums course COSTOPROGRAMADO into datosActividadCosto.
            string datosCursoCosto = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            dcSelPresupuesto.CommandText = "SELECT SUM(COSTOPROGRAMADO) ACUMULADO " +
                " FROM CURSOCAPACITACIONG_TBS" +
                " WHERE " +
                "CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar_1", CodPlanBienestar);
            if (CodNivel.Length == 0)
            {
                dcSelPresupuesto.CommandText += " AND CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL_1", 1);
            }
            else
            {
                dcSelPresupuesto.CommandText += " AND CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL_1", CodNivel);
            }
            string datosActividadCosto = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            dcSelPresupuesto.CommandText = "SELECT SUM(COSTOPROGRAMADO) ACUMULADO " +
                " FROM PROGRAMAG_TBS" +
                " WHERE " +
                "CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar_2", CodPlanBienestar);
            if (CodNivel.Length == 0)
            {
                dcSelPresupuesto.CommandText += " AND CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL_2", 1);
            }
            else
            {
                dcSelPresupuesto.CommandText += " AND CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL_2", CodNivel);
            }
            string datosProgramaCosto = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            // Empty sums, meaning no rows at that level, become 0 before parsing.
            if (datosCursoCosto == "") datosCursoCosto = "0";
            if (datosActividadCosto == "") datosActividadCosto = "0";
            if (datosProgramaCosto == "") datosProgramaCosto = "0";

            // Example: activities 1000, courses empty (0) and programs 250.5 give "1250.5". The
            // text is produced with the current culture's number format.
            return (double.Parse(datosCursoCosto) + double.Parse(datosActividadCosto) + double.Parse(datosProgramaCosto)).ToString();
        }

        /// <summary>
        /// Sums COSTOPROGRAMADO across activities, courses and programs for the plan at every
        /// level. Here the activity figure uses COSTOPROGRAMADO, not the COSTOENTIDAD used by
        /// ObtenerAcumulado.
        /// </summary>
        public string ObtenerAcumuladoNacional(decimal CodPlanBienestar)
        {
            dcSelPresupuesto.CommandText = "SELECT SUM(COSTOPROGRAMADO) ACUMULADO " +
                " FROM ACTIVIDADG_TBS" +
                " WHERE " +
                "CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar_", CodPlanBienestar);
            string datosCursoCosto = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            dcSelPresupuesto.CommandText = "SELECT SUM(COSTOPROGRAMADO) ACUMULADO " +
                " FROM CURSOCAPACITACIONG_TBS" +
                " WHERE " +
                "CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar_1", CodPlanBienestar);
            string datosActividadCosto = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            dcSelPresupuesto.CommandText = "SELECT SUM(COSTOPROGRAMADO) ACUMULADO " +
                " FROM PROGRAMAG_TBS" +
                " WHERE " +
                "CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar_2", CodPlanBienestar);
            string datosProgramaCosto = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            // A table with no rows for the plan contributes 0.
            if (datosCursoCosto == "") datosCursoCosto = "0";
            if (datosActividadCosto == "") datosActividadCosto = "0";
            if (datosProgramaCosto == "") datosProgramaCosto = "0";

            return (double.Parse(datosCursoCosto) + double.Parse(datosActividadCosto) + double.Parse(datosProgramaCosto)).ToString();
        }
        #endregion

        #region Metodos Validacion Fecha

        /// <summary>
        /// Returns the day after the end date of a plan whose start falls inside the given range.
        /// Callers can read an empty result as meaning no such plan. The values are passed as
        /// objects and bound as given.
        /// </summary>
        public string ValidarFechasPlan(object FechaIni, object FechaFin)
        {
            dcSelPresupuesto.CommandText = "SELECT DATEADD(DAY,1,FECHAFIN) " +
                " FROM PLANBIENESTARG_TBS " +
                "WHERE " +
                "FECHAINICIO BETWEEN " + Motor.CrearParam(dcSelPresupuesto, "FechaIni", FechaIni) +
                " AND " + Motor.CrearParam(dcSelPresupuesto, "FechaFin", FechaFin);
            string datos = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();
            return datos.ToString();
        }
        /// <summary>
        /// For editing: among the other plans whose range contains either given date, it returns
        /// the latest end date plus one day. Example: another plan running day 1 to day 15, with a
        /// requested start of day 10, gives day 16.
        /// </summary>
        public string ValidarFechasPlanEdicion(object FechaIni, object FechaFin, object CodPlanBienestar)
        {
            dcSelPresupuesto.CommandText = string.Format(
                "SELECT MAX(DATEADD(DAY,1,FECHAFIN)) FROM PLANBIENESTARG_TBS WHERE (({0} BETWEEN FECHAINICIO AND FECHAFIN) OR ({1} BETWEEN FECHAINICIO AND FECHAFIN)) AND CODPLANBIENESTAR <> {2}",
                Motor.CrearParam(dcSelPresupuesto, "FechaIni", FechaIni),
                Motor.CrearParam(dcSelPresupuesto, "FechaFin", FechaFin),
                Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestarEd", CodPlanBienestar));
            string datos = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();
            return datos.ToString();
        }
        /// <summary>
        /// Returns the assigned amount for a plan, level and budget type as text. If no row matches
        /// and the result is empty, it returns "0".
        /// </summary>
        public string ObtenerValorPresupuesto(object CodPlanBienestar, object CodNivel, object CodTipoPresupuesto)
        {
            dcSelPresupuesto.CommandText = "SELECT RECURSOSASIGNADOS " +
                " FROM PLANBIENESTARPREG_TBS PS " +
                " WHERE " +
                "PS.CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar2", CodPlanBienestar) +
                " AND PS.TIPOPRESUPUESTO = " + Motor.CrearParam(dcSelPresupuesto, "CodTipoPresupuesto2", CodTipoPresupuesto) +
                " AND PS.CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL2", CodNivel);
            string datos = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();
            if (datos == "")
                datos = "0";
            return datos.ToString();
        }

        /// <summary>
        /// Recomputes a plan's accumulated cost at a level and stores it on the newest matching
        /// budget row. The method returns the same total it wrote.
        /// </summary>
        public string ActualizarValorAcumulado(decimal CodPlanBienestar, decimal CodNivel, decimal CodTipoPresupuesto)
        {

            // The total is computed for the given level. CodNivel and CodTipoPresupuesto also
            // choose which budget row receives that total.
            string acumulado = ObtenerAcumulado(CodPlanBienestar, CodNivel.ToString());

            // Newest means the highest CODPRESUPUESTO among rows with this plan, budget type and
            // level.
            dcSelPresupuesto.CommandText = " SELECT TOP 1 PS.CODPRESUPUESTO " +
              " FROM PLANBIENESTARPREG_TBS PS " +
              "INNER JOIN PLANBIENESTARG_TBS P ON P.CODPLANBIENESTAR = PS.CODPLANBIENESTAR " +
              " WHERE " +
              "PS.CODPLANBIENESTAR = " + Motor.CrearParam(dcSelPresupuesto, "CodPlanBienestar3", CodPlanBienestar) +
              " AND " +
              "PS.TIPOPRESUPUESTO = " + Motor.CrearParam(dcSelPresupuesto, "CodTipoPresupuesto3", CodTipoPresupuesto) +
              " AND PS.CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL3", CodNivel) + " ORDER BY CODPRESUPUESTO DESC";
            string presupuesto = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            // The UPDATE again filters on type and level, so the budget code found above is only
            // written when those still match.
            dcSelPresupuesto.CommandText = " UPDATE PS SET PS.ACUMULADO = " + Motor.CrearParam(dcSelPresupuesto, "Acumulado", acumulado) +
              " FROM PLANBIENESTARPREG_TBS PS " +
              " INNER JOIN PLANBIENESTARG_TBS P ON P.CODPLANBIENESTAR = PS.CODPLANBIENESTAR " +
              " WHERE " +
              "PS.CODPRESUPUESTO = " + Motor.CrearParam(dcSelPresupuesto, "CodPresupuesto", presupuesto) +
              " AND " +
              "PS.TIPOPRESUPUESTO = " + Motor.CrearParam(dcSelPresupuesto, "CodTipoPresupuesto4", CodTipoPresupuesto) +
              " AND PS.CodNivel = " + Motor.CrearParam(dcSelPresupuesto, "CODNIVEL4", CodNivel);
            // The UPDATE runs through LeerEscalar, and its result is not used.
            string datos = Motor.LeerEscalar(dcSelPresupuesto, string.Empty).ToString();

            // The returned text is the total from ObtenerAcumulado, whatever the number of rows
            // the update changed.
            return acumulado;
        }
        #endregion
        #endregion

        /// <summary>
		/// Vista de datos de base
		/// </summary>
		public DataTable DataSource
        {
            get
            {
                // Filled by Seleccionar.
                return dsPlanBienestar.Tables["PLANBIENESTARG_TBS"];
            }
        }
        public DataTable DataSourceEmpleados
        {
            get
            {
                // Filled by CargarEmpleados.
                return dsFiltro.Tables["PLANBIENESTARRESPG_TBS"];
            }
        }
        public DataTable DataSourceMetas
        {
            get
            {
                // Filled by CargarMetas.
                return dsFiltro.Tables["PLANBIENESTARMETAG_TBS"];
            }
        }
        public DataTable DataSourcePresupuesto
        {
            get
            {
                // Filled by CargarPresupuesto.
                return dsFiltro.Tables["PLANBIENESTARPREG_TBS"];
            }
        }
        public DataTable DataSourceArchivos
        {
            get
            {
                // Filled by CargarArchivo.
                return dsFiltro.Tables["PLANBIENESTARARCG_TBS"];
            }
        }
        public DataTable DataSourcePresupuestoSeccional
        {
            get
            {
                // Filled by CargarPresupuestoSeccional under this name.
                return dsFiltro.Tables["PLANBIENESTARPRESECG_TBS"];
            }
        }
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
        /// <summary>
        /// Returns a new command on cnBD that carries only a condition fragment starting with " AND
        /// ". A null, empty or blank code adds no condition. The caller owns the returned command.
        /// </summary>
        public IDbCommand CargarFiltro(string codPlanBienestar)
        {
            Motor.Seguridad.Permiso("PlanBienestar", "S");

            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                // The code text is passed through Motor.Sql.Numero before being bound as the
                // parameter value.
                if (!String.IsNullOrWhiteSpace(codPlanBienestar))
                    dcSelFiltro.CommandText += " AND CODPLANBIENESTAR  = " + Motor.CrearParam(dcSelFiltro, "CODPLANBIENESTAR", Motor.Sql.Numero(codPlanBienestar.ToString()));
					     
                return dcSelFiltro;
            }
        }
        /// <summary>
        /// Builds a condition fragment for a grid on a new command. The plan code is added only
        /// when it is greater than 0, the description is compared for equality when not blank, and
        /// level 1 is always required. Example: code 0 and description "A" give " AND DESCRIPCION =
        /// p AND CODNIVEL = p".
        /// </summary>
        public IDbCommand CargarGrid(decimal CodPlanBienestar, string descripcion)
        {
            IDbCommand dcSelFiltro = null;
            dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (CodPlanBienestar > 0 && !String.IsNullOrWhiteSpace(CodPlanBienestar.ToString()))
                    dcSelFiltro.CommandText += " AND CODPLANBIENESTAR = " + Motor.CrearParam(dcSelFiltro, "CODPLANBIENESTAR", CodPlanBienestar.ToString());
                if (!String.IsNullOrWhiteSpace(descripcion))
                    dcSelFiltro.CommandText += " AND DESCRIPCION = " + Motor.CrearParam(dcSelFiltro, "DESCRIPCION", descripcion.ToString());
                // This condition is appended on every call, so the fragment always limits the grid
                // to level 1.
                dcSelFiltro.CommandText += " AND CODNIVEL = " + Motor.CrearParam(dcSelFiltro, "CODNIVEL", 1);
                return dcSelFiltro;
            }
        }
    }
}
