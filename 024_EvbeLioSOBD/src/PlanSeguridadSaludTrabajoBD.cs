/*
 * Reads and writes health-and-safety plan rows, the employee and goal rows linked to a plan, plan
 * activities and activity events. Most methods check a permission through Motor.Seguridad first,
 * and most writes then record an audit entry through Motor.Auditoria. The constructor creates the
 * commands once on a single connection. Each method clears a command's parameters and rewrites its
 * CommandText before running it, so one command can serve several different queries. Loads fill
 * named tables in two datasets, and the DataSource properties read those tables back, so the
 * matching load must run before a property is read. Existence checks and counts build SQL text and
 * read one scalar, and deleting a plan or an activity runs inside a transaction that is rolled
 * back on failure.
 */
using EvbeLio.SO.BD;
using System;
using System.Data.OleDb;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Every method goes through the Motor supplied by BaseBD for connections, commands,
    /// parameters, permission checks, auditing and transactions.
    /// </summary>
    public class PlanSeguridadSaludTrabajoBD : BaseBD
    {
        /// <summary>
        /// Holds the plan header, events and activities tables: Seleccionar, CargarEventos,
        /// CargarEventoSolo and CargarActividad fill it, and DataSource, DataSourceEventos and
        /// DataSourceActividades read from it.
        /// </summary>
        private PlanSeguridadSaludTrabajoDs dsPlanSeguridadSaludTrabajo;
        /// <summary>
        /// Holds the employee-link and goal-link tables filled by CargarEmpleados and CargarMetas,
        /// plus the table that DataSourceFiltro reads.
        /// </summary>
        private PlanSeguridadSaludTrabajoFltDs dsPlanSeguridadSaludTrabajoFlt;

        /// <summary>
        /// One connection shared by every command made in the constructor and by the filter
        /// commands built on each call.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        /// <summary>
        /// Besides employee links, this command also runs InsertarActividad and
        /// ActualizarActividad, each of which rewrites its text and parameters first.
        /// </summary>
        private IDbCommand dcInsEmpleado;
        private IDbCommand dcInsMeta;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbCommand dcSelEmpleados;
        /// <summary>
        /// Shared by CargarMetas, CargarEventos, CargarEventoSolo and CargarActividad through
        /// daMetas; each of them sets its own text and parameters before loading, so none relies on
        /// what an earlier call left behind.
        /// </summary>
        private IDbCommand dcSelMetas;
        private IDbCommand dcDel;
        private IDbCommand dcDelEmpleado;
        private IDbCommand dcDelMeta;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daEmpleados;
        private IDbDataAdapter daMetas;

        /// <summary>
        /// Builds both datasets and all ten commands on the same connection. Only the three select
        /// commands get data adapters, because inserts, updates and deletes are run directly
        /// through Motor.EjecutarNoQuery.
        /// </summary>
        public PlanSeguridadSaludTrabajoBD(Motor motor)
            : base(motor)
        {
           
            dsPlanSeguridadSaludTrabajo = new PlanSeguridadSaludTrabajoDs();
            dsPlanSeguridadSaludTrabajoFlt = new PlanSeguridadSaludTrabajoFltDs();
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcInsEmpleado = Motor.CrearCommand(cnBD);
            dcInsMeta = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelEmpleados = Motor.CrearCommand(cnBD);
            dcSelMetas = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcDelEmpleado = Motor.CrearCommand(cnBD);
            dcDelMeta = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);
            daEmpleados = Motor.CrearDataAdapter(dcSelEmpleados);
            daMetas = Motor.CrearDataAdapter(dcSelMetas);
        }


        public void Seleccionar(decimal codPlanSegSalTrabajo)
        {
            // The entity name and action letter passed here (S, I, U or D) match the ones later
            // passed to the audit trail for the same operation.
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "S");

            // dcSel is reused on every call, so its old parameters are cleared before CrearParam
            // attaches the new one and returns the placeholder that is spliced into the WHERE
            // clause.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codPlanSegSalTrabajo, descripcion, fechaini, fechafin, estado, plantaasignada, edificio,propio,arrendado,comodato FROM PlanSegSalTrabajo_TSO" + " WHERE codPlanSegSalTrabajo = " + Motor.CrearParam(dcSel, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

            // Fills the PlanSegSalTrabajo_TSO table that the DataSource property returns.
            Motor.CargarDatos(dsPlanSeguridadSaludTrabajo, daDatos, "PlanSegSalTrabajo_TSO");

            string parametros1 = string.Format(" CodPlanSegSalTrabajo={0}", codPlanSegSalTrabajo.ToString());

            // The audit entry is written after the load and records the key that was selected.
            Motor.Auditoria.Pista("SO", "PlanSegSalTrabajo", "S", parametros1);
        }

        /// <summary>
        /// Returns a new command rather than one of the shared ones; its text is only an AND
        /// condition with the parameter already attached, and is empty when no code is given.
        /// </summary>
        public IDbCommand CargarFiltro(object codPlanSegSalTrabajo)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "S");

            IDbCommand dcFlt = Motor.CrearCommand(cnBD);
            {
                // DBNull.Value means no filter. A null argument is a different value from
                // DBNull.Value, so it still adds the condition.
                if (codPlanSegSalTrabajo != DBNull.Value)
                    dcFlt.CommandText += " AND CODPLANSEGSALTRABAJO = " + Motor.CrearParam(dcFlt, "CODPLANSEGSALTRABAJO", codPlanSegSalTrabajo);

                return dcFlt;
            }
        }

        public void CargarEmpleados(decimal codPlanSegSalTrabajo)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "S");

            dcSelEmpleados.Parameters.Clear();
            // An inner join with Empleado_VIPP, so a link row whose employee code has no match
            // there is left out of the result.
            dcSelEmpleados.CommandText = "SELECT ps.codPlanSegSalTrabajo, e.codempleado, e.empleado " + "FROM PlanSegSalTrabajoXEmp_TSO ps, Empleado_VIPP e WHERE e.codempleado = ps.codempleado " + " AND ps.codPlanSegSalTrabajo = " + Motor.CrearParam(dcSelEmpleados, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

            // Loads into the filter dataset, where DataSourceEmpleados reads it. No audit entry is
            // written for this read.
            Motor.CargarDatos(dsPlanSeguridadSaludTrabajoFlt, daEmpleados, "PlanSegSalTrabajoXEmp_TSO");
        }

        public void CargarMetas(decimal codPlanSegSalTrabajo)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "S");

            dcSelMetas.Parameters.Clear();
            // Reads the goal text straight from the link table, which needs no join.
            dcSelMetas.CommandText = "SELECT ps.codPlanSegSalTrabajo, ps.codmeta, ps.meta " + "FROM PlanSegSalTrabajoXMet_TSO ps WHERE ps.codPlanSegSalTrabajo = " + Motor.CrearParam(dcSelMetas, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

            // Loads into the filter dataset, where DataSourceMetas reads it.
            Motor.CargarDatos(dsPlanSeguridadSaludTrabajoFlt, daMetas, "PlanSegSalTrabajoXMet_TSO");
        }

        public void CargarEventos(decimal codActividad, decimal CodSeccional)
        {
            // This checks permission on the events entity, not the plan entity, even though it
            // uses the shared goals command.
            Motor.Seguridad.Permiso("ActividadCronogramaEvento", "S");

            dcSelMetas.Parameters.Clear();
            // The LEFT JOIN keeps events that have no matching Empresa_TPP row, and COALESCE shows
            // 'Nacional' as their nombreseccional.
            dcSelMetas.CommandText = "SELECT codevento, seccional, COALESCE(t1.EMPRESA, 'Nacional') nombreseccional, fechainicio, fechafin, intensidadhoraria, personasprogramadas, personasasistentes, codsoporte FROM ActividadCronogramaEvento_TSO t LEFT JOIN Empresa_TPP t1 ON (t.SECCIONAL = t1.CODEMPRESA) WHERE t.CodActividad = " + Motor.CrearParam(dcSelMetas, "CodActividad", codActividad);

            // A negative CodSeccional means no seccional filter is applied. Otherwise, for example
            // with 5, the rows kept are those with Seccional -1 or Seccional 5. The value is
            // written into the text directly rather than as a parameter.
            if (CodSeccional >= 0)
            {
                dcSelMetas.CommandText += " AND ((Seccional = -1) OR (Seccional = " + CodSeccional.ToString() + "))";
            }

            Motor.CargarDatos(dsPlanSeguridadSaludTrabajo, daMetas, "ACTIVIDADCRONOGRAMAEVENTO_TSO");
        }


        public void CargarEventoSolo(object oCODEVENTO)
        {
            Motor.Seguridad.Permiso("ActividadCronogramaEvento", "S");

            dcSelMetas.Parameters.Clear();
            // Selects one event by its code into the same table name that CargarEventos uses, so
            // DataSourceEventos reads the result of whichever of the two ran last.
            dcSelMetas.CommandText = "SELECT CODEVENTO, FECHAINICIO, FECHAFIN, INTENSIDADHORARIA, PERSONASPROGRAMADAS, PERSONASASISTENTES, CODSOPORTE  from  ActividadCronogramaEvento_TSO  t1 \r\n                where CODEVENTO = " + Motor.CrearParam(dcSelMetas, "CODEVENTO", oCODEVENTO);

            Motor.CargarDatos(dsPlanSeguridadSaludTrabajo, daMetas, "ACTIVIDADCRONOGRAMAEVENTO_TSO");
        }


        public void Insertar(decimal codPlanSegSalTrabajo, string descripcion, DateTime fechaIni, DateTime fechaFin, string estado, decimal plantaasignada, decimal edificio, decimal propio,
            decimal arrendado, decimal comodato)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "I");

            dcIns.Parameters.Clear();
            // All ten columns are bound as parameters in the order of the column list, and the
            // audit text below repeats them in that same order.
            dcIns.CommandText = "INSERT INTO PlanSegSalTrabajo_TSO (codPlanSegSalTrabajo, descripcion, fechaini, fechafin, estado,plantaasignada,edificio,propio, arrendado, comodato)" + " VALUES (" + Motor.CrearParam(dcIns, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo) + ", " + Motor.CrearParam(dcIns, "Descripcion", descripcion) + ", " + Motor.CrearParam(dcIns, "FechaIni", fechaIni) + ", " + Motor.CrearParam(dcIns, "FechaFin", fechaFin) + ", " + Motor.CrearParam(dcIns, "Estado", estado) + 
            ", " + Motor.CrearParam(dcIns, "plantaasignada", plantaasignada) + ", " + Motor.CrearParam(dcIns, "Edificio", edificio) + ", " + Motor.CrearParam(dcIns, "Propio", propio)+
            ", " + Motor.CrearParam(dcIns, "Arrendado", arrendado)+ ", " + Motor.CrearParam(dcIns, "Comodato", comodato) + ")";

            // The audit entry follows the insert, so an insert that throws leaves no audit record.
            Motor.EjecutarNoQuery(dcIns);

            string parametros1 = string.Format("CodPlanSegSalTrabajo={0} Descripcion={1} FechaIni={2} FechaFin={3} Estado={4} PlantaAsignada={5} Edificio={6}  Propio={7} Arrendado={8} Comodato={9}",
                codPlanSegSalTrabajo, descripcion, fechaIni, fechaFin, estado, plantaasignada, edificio, propio, arrendado, comodato);

            Motor.Auditoria.Pista("SO", "PlanSegSalTrabajo", "I", parametros1);
        }

        public void InsertarEmpleado(decimal codEmpleado, decimal codPlanSegSalTrabajo)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "I");

            dcInsEmpleado.Parameters.Clear();
            // Adds one row to the employee link table, with the employee code first and the plan
            // code second.
            dcInsEmpleado.CommandText = "INSERT INTO PlanSegSalTrabajoXEmp_TSO (codempleado, codPlanSegSalTrabajo)" + " VALUES (" + Motor.CrearParam(dcInsEmpleado, "CodEmpleado", codEmpleado) + ", " + Motor.CrearParam(dcInsEmpleado, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo) + ")";
            Motor.EjecutarNoQuery(dcInsEmpleado);

            string parametros1 = string.Format(" CodEmpleado={0} CodPlanSegSalTrabajo={1}",codEmpleado.ToString(), codPlanSegSalTrabajo.ToString());

            Motor.Auditoria.Pista("SO", "PlanSegSalTrabajo", "I", parametros1);
        }

        public void InsertarActividad(decimal codActividad, decimal codPrograma, decimal CodSubPrograma, string Actividad)
        {
            // Checks permission against the activities entity, although the command used below is
            // the one shared with employee inserts.
            Motor.Seguridad.Permiso("ACTIVIDADPLANSEGSAL", "I");

            dcInsEmpleado.Parameters.Clear();
            // Because the caller supplies the activity code, no key is generated here.
            dcInsEmpleado.CommandText = "INSERT INTO ACTIVIDADPLANSEGSAL_TSO (CODACTIVIDAD, CODPROGRAMA, CODSUBPROGRAMA, ACTIVIDAD)" + " VALUES (" + Motor.CrearParam(dcInsEmpleado, "CODACTIVIDAD", codActividad)
                + ", " + Motor.CrearParam(dcInsEmpleado, "CODPROGRAMA", codPrograma) +", " + Motor.CrearParam(dcInsEmpleado, "CODSUBPROGRAMA", CodSubPrograma) +
                ", " + Motor.CrearParam(dcInsEmpleado, "ACTIVIDAD", Actividad) + ")";

            Motor.EjecutarNoQuery(dcInsEmpleado);

            string parametros1 = string.Format(" codActividad={0} codPrograma={1} CodSubPrograma={2} Actividad={3}",
                codActividad.ToString(), codPrograma.ToString(), CodSubPrograma.ToString(), Actividad.ToString());

            Motor.Auditoria.Pista("SO", "ACTIVIDADPLANSEGSAL", "I", parametros1);
        }

        public void ActualizarActividad(decimal codActividad, string Actividad)
        {
            Motor.Seguridad.Permiso("ACTIVIDADPLANSEGSAL", "U");

            dcInsEmpleado.Parameters.Clear();
            // Only the ACTIVIDAD text changes; the program and subprogram codes set at insert stay
            // as they were.
            dcInsEmpleado.CommandText = "UPDATE ACTIVIDADPLANSEGSAL_TSO SET  ACTIVIDAD = " + Motor.CrearParam(dcInsEmpleado, "ACTIVIDAD", Actividad) + " WHERE CODACTIVIDAD = " + Motor.CrearParam(dcInsEmpleado, "CODACTIVIDAD", codActividad);

            Motor.EjecutarNoQuery(dcInsEmpleado);

            string parametros1 = string.Format(" codActividad={0} Actividad={1}", codActividad.ToString(), Actividad.ToString());

            Motor.Auditoria.Pista("SO", "ACTIVIDADPLANSEGSAL", "U", parametros1);
        }

        public void EliminarActividad(decimal codActividad)
        {
            try
            {
                // The transaction opens before the permission check, so a failure in the check
                // also passes through the rollback path below.
                Motor.BeginTransaction();

                Motor.Seguridad.Permiso("ACTIVIDADPLANSEGSAL", "D");

                dcDel.Parameters.Clear();
                dcDel.CommandText = "DELETE FROM ACTIVIDADPLANSEGSAL_TSO WHERE codactividad = " + Motor.CrearParam(dcDel, "CodActividad", codActividad);

                Motor.EjecutarNoQuery(dcDel);

                string parametros2 = string.Format(" codActividad={0}", codActividad.ToString());

                Motor.Auditoria.Pista("SO", "ACTIVIDADPLANSEGSAL", "D", parametros2);

                Motor.CommitTransaction();
            }
            catch
            {
                // Rolls back only while Motor still reports an open transaction, then rethrows the
                // original exception unchanged.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        public void CargarActividad(decimal codActividad)
        {
            Motor.Seguridad.Permiso("ACTIVIDADPLANSEGSAL", "S");

            dcSelMetas.Parameters.Clear();
            // Loads one activity by its code into the table that DataSourceActividades reads.
            dcSelMetas.CommandText = "SELECT codactividad, codprograma, codsubprograma, actividad " + " FROM ACTIVIDADPLANSEGSAL_TSO WHERE CodActividad = " + Motor.CrearParam(dcSelMetas, "CodActividad", codActividad);

            Motor.CargarDatos(dsPlanSeguridadSaludTrabajo, daMetas, "ACTIVIDADPLANSEGSAL_TSO");
        }

        public IDbCommand CargarFiltroActividad( object CodPrograma, object CodSubPrograma)
        {
            // No permission check is made here. Both arguments must be non-null because ToString
            // is called on them, and an empty string skips that condition.
            IDbCommand dcFlt = Motor.CrearCommand(cnBD);
            {
                if (CodPrograma.ToString() != "")
                    dcFlt.CommandText += " AND " + Motor.Sql.DividirParaLike(CodPrograma.ToString(), "CodPrograma", dcFlt);

                if (CodSubPrograma.ToString() != "")
                    dcFlt.CommandText += " AND " + Motor.Sql.DividirParaLike(CodSubPrograma.ToString(), "CodSubPrograma", dcFlt);

                return dcFlt;
            }
        }

        public void InsertarMeta(decimal codMeta, decimal codPlanSegSalTrabajo, string meta)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "I");

            dcInsMeta.Parameters.Clear();
            // Adds one goal row with the caller-supplied goal code and text; ExisteMeta can be
            // called first to catch a duplicate text within the plan.
            dcInsMeta.CommandText = "INSERT INTO PlanSegSalTrabajoXMet_TSO (codmeta, codPlanSegSalTrabajo, meta)" + " VALUES (" + Motor.CrearParam(dcInsMeta, "CodMeta", codMeta) + ", " + Motor.CrearParam(dcInsMeta, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo) + ", " + Motor.CrearParam(dcInsMeta, "Meta", meta) + ")";
            Motor.EjecutarNoQuery(dcInsMeta);

            string parametros1 = string.Format(" CodMeta={0} CodPlanSegSalTrabajo={1} Meta={2}",codMeta.ToString(), codPlanSegSalTrabajo.ToString(), meta);

            Motor.Auditoria.Pista("SO", "PlanSegSalTrabajo", "I", parametros1);
        }

        public void Actualizar(decimal codPlanSegSalTrabajo, string descripcion, string estado,
            decimal plantaasignada, decimal edificio)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "U");

            dcUpd.Parameters.Clear();
            // Only descripcion, estado, plantaasignada and edificio are changed. The dates and the
            // propio, arrendado and comodato columns keep the values they had at insert.
            dcUpd.CommandText = "UPDATE PlanSegSalTrabajo_TSO SET descripcion = " +
                Motor.CrearParam(dcUpd, "Descripcion", descripcion) + ",  estado = " +
                Motor.CrearParam(dcUpd, "Estado", estado) + ",  plantaasignada = " +
                Motor.CrearParam(dcUpd, "PlantaAsignada", plantaasignada) + ",  edificio = " +
                Motor.CrearParam(dcUpd, "Edificio", edificio) +    " WHERE codPlanSegSalTrabajo = " +
                Motor.CrearParam(dcUpd, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

            Motor.EjecutarNoQuery(dcUpd);

            string parametros1 = string.Format("CodPlanSegSalTrabajo={0} Descripcion={1} Estado={2} PlantaAsignada={3} Edificio={4}",
                codPlanSegSalTrabajo, descripcion, estado, plantaasignada, edificio);

            Motor.Auditoria.Pista("SO", "PlanSegSalTrabajo", "U", parametros1);
        }

        public void Eliminar(decimal codPlanSegSalTrabajo)
        {
            try
            {
                // Removes the employee links and goals first and the plan row last, all in one
                // transaction, so a failure at any later step also undoes the link deletes.
                Motor.BeginTransaction();

                dcDelEmpleado.Parameters.Clear();
                dcDelEmpleado.CommandText = "DELETE FROM PlanSegSalTrabajoXEmp_TSO WHERE codPlanSegSalTrabajo = " + Motor.CrearParam(dcDelEmpleado, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

                Motor.EjecutarNoQuery(dcDelEmpleado);

                dcDelMeta.Parameters.Clear();
                dcDelMeta.CommandText = "DELETE FROM PlanSegSalTrabajoXMet_TSO WHERE codPlanSegSalTrabajo = " + Motor.CrearParam(dcDelMeta, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

                Motor.EjecutarNoQuery(dcDelMeta);

                // The delete permission is checked only here, after the link rows are already
                // deleted; if the check fails, those deletes are rolled back with the rest.
                Motor.Seguridad.Permiso("PlanSegSalTrabajo", "D");

                dcDel.Parameters.Clear();
                dcDel.CommandText = "DELETE FROM PlanSegSalTrabajo_TSO WHERE codPlanSegSalTrabajo = " + Motor.CrearParam(dcDel, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

                Motor.EjecutarNoQuery(dcDel);

                string parametros2 = string.Format(" CodPlanSegSalTrabajo={0}", codPlanSegSalTrabajo.ToString());

                Motor.Auditoria.Pista("SO", "PlanSegSalTrabajo", "D", parametros2);

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        public void BorrarEmpleado(decimal codEmpleado, decimal codPlanSegSalTrabajo)
        {
            // Removing an employee link counts as changing the plan, so the update permission is
            // required, while the audit entry records a delete on the link entity.
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "U");

            dcDelEmpleado.Parameters.Clear();
            dcDelEmpleado.CommandText = "DELETE FROM PlanSegSalTrabajoXEmp_TSO WHERE codempleado = " + Motor.CrearParam(dcDelEmpleado, "CodEmpleado", codEmpleado) +
             " AND codPlanSegSalTrabajo = " + Motor.CrearParam(dcDelEmpleado, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

            Motor.EjecutarNoQuery(dcDelEmpleado);

            string parametros1 = string.Format(" CodEmpleado={0} CodPlanSegSalTrabajo={1}",
                codEmpleado.ToString(), codPlanSegSalTrabajo.ToString());

            Motor.Auditoria.Pista("SO", "PlanSegSalTrabajoXEmp", "D", parametros1);
        }

        public void BorrarMeta(decimal codMeta, decimal codPlanSegSalTrabajo)
        {
            Motor.Seguridad.Permiso("PlanSegSalTrabajo", "U");

            dcDelMeta.Parameters.Clear();
            dcDelMeta.CommandText = "DELETE FROM PlanSegSalTrabajoXMet_TSO WHERE codmeta = " + Motor.CrearParam(dcDelMeta, "CodMeta", codMeta) +
                " AND codPlanSegSalTrabajo = " + Motor.CrearParam(dcDelMeta, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo);

            Motor.EjecutarNoQuery(dcDelMeta);

            string parametros1 = string.Format(" CodMeta={0} CodPlanSegSalTrabajo={1}",codMeta.ToString(), codPlanSegSalTrabajo.ToString());

            Motor.Auditoria.Pista("SO", "PlanSegSalTrabajoXMet", "D", parametros1);
        }

        public bool ExisteEmpleado(decimal codEmpleado, decimal codPlanSegSalTrabajo)
        {
            // The codes are written into the SQL text directly. The query returns the literal
            // 'Empleado' for each matching link row, so any non-empty scalar means the link
            // exists.
            string sql = "SELECT 'Empleado' FROM PlanSegSalTrabajoXEmp_TSO" + 
                " WHERE codempleado = " + codEmpleado.ToString() +
                " AND codPlanSegSalTrabajo = " + codPlanSegSalTrabajo.ToString();

            string valor = (string) Motor.LeerEscalar(sql, string.Empty);

            // A null or empty scalar is read as no matching row.
            if (string.IsNullOrEmpty(valor))
                return false;

            return true;
        }

        public bool ExisteMeta(decimal codPlanSegSalTrabajo, string meta)
        {
            // Compares the text without regard to case by upper-casing both the column, through
            // Motor.Sql.Upper, and the argument. For example, "reduce falls" matches a stored
            // "Reduce Falls". Motor.Sql.Cadena quotes the value as a literal.
            string sql = "SELECT 'Meta' FROM PlanSegSalTrabajoXMet_TSO" +
                " WHERE codPlanSegSalTrabajo = " + codPlanSegSalTrabajo.ToString() +
                " AND " + Motor.Sql.Upper("meta") + " = " + Motor.Sql.Cadena(meta.ToUpper());

            string valor = (string)Motor.LeerEscalar(sql, string.Empty);

            if (string.IsNullOrEmpty(valor))
                return false;

            return true;
        }

        public bool ExistePlan(decimal codPlanSegSalTrabajo, DateTime fechaIni, DateTime fechaFin)
        {
            // Finds another plan whose date range overlaps [fechaIni, fechaFin]. Both bounds are
            // inclusive, so a plan ending on the same day the new one starts counts as an overlap.
            // Passing a plan's own code excludes that plan when it is being edited.
            string sql = "SELECT 'Plan' FROM PlanSegSalTrabajo_TSO" +
                " WHERE codPlanSegSalTrabajo <> " + codPlanSegSalTrabajo.ToString() +
                " AND fechaini <= " + Motor.Sql.Fecha(fechaFin) +
                " AND fechafin >= " + Motor.Sql.Fecha(fechaIni);

            string valor = (string)Motor.LeerEscalar(sql, string.Empty);

            if (string.IsNullOrEmpty(valor))
                return false;

            return true;
        }

        public string ObtenerPlanSegSalTrabajo(decimal codPlanSegSalTrabajo)
        {
            string sql = "SELECT descripcion FROM PlanSegSalTrabajo_TSO" +
                " WHERE codPlanSegSalTrabajo = " + codPlanSegSalTrabajo.ToString();

            // Returns the scalar's ToString, so the result is the description text of the matching
            // plan.
            string valor = ((object)Motor.LeerEscalar(sql, string.Empty)).ToString();

            return valor;
        }

        public int ObtenerInfoCantidadServidores()
        {
            string select;
            int cantidad = 0;

            // COUNT runs over the joined rows, so a vinculación with two matching detail rows adds
            // 2 to the total.
            select = "select COUNT(t.NUMVINCULACION) from VINCULACION_TPP t INNER JOIN VINCULACIONDET_TPP t1 ON (t.CODEMPLEADO = t1.CODEMPLEADO AND t.NUMVINCULACION = t1.NUMVINCULACION AND t1.TIPOREG = 2 AND t.codvinculacionestado = 1)";

            // Convert.ToInt32 turns the provider's numeric scalar into an int.
            cantidad = Convert.ToInt32(Motor.LeerEscalar(select, string.Empty));

            return cantidad;
        }

        public int ObtenerInfoCantidadEdificios()
        {
            string select;
            int cantidad = 0;

            // COUNT on a column skips rows where CODCENTROTRABAJO is null.
            select = "SELECT count(CODCENTROTRABAJO) FROM CENTROTRABAJO_TSS";

            cantidad = Convert.ToInt32(Motor.LeerEscalar(select, string.Empty));

            return cantidad;
        }

        public int ObtenerInfoClaseEdificio(string clase)
        {
            string select;
            int cantidad = 0;

            // A null clase is treated as empty text, and each single quote is doubled so the value
            // stays one SQL literal. For example, A'B becomes 'A''B'.
            select = "SELECT count(CODCENTROTRABAJO) FROM CENTROTRABAJO_TSS WHERE CLASE = '" + (clase ?? string.Empty).Replace("'", "''") + "'";

            cantidad = Convert.ToInt32(Motor.LeerEscalar(select, string.Empty));

            return cantidad;
        }

        public DataTable DataSource
        {
            get
            {
                // The table is looked up by name in the dataset, and the DataTableCollection
                // indexer returns null when no table has that name.
                return dsPlanSeguridadSaludTrabajo.Tables["PlanSegSalTrabajo_TSO"];
            }
        }


        public DataTable DataSourceFiltro
        {
            get
            {
                // Reads the Filtro table from the filter dataset rather than from the main one.
                return dsPlanSeguridadSaludTrabajoFlt.Tables["Filtro"];
            }
        }

        public DataTable DataSourceEmpleados
        {
            get
            {
                return dsPlanSeguridadSaludTrabajoFlt.Tables["PlanSegSalTrabajoXEmp_TSO"];
            }
        }

        public DataTable DataSourceMetas
        {
            get
            {
                return dsPlanSeguridadSaludTrabajoFlt.Tables["PlanSegSalTrabajoXMet_TSO"];
            }
        }

        public DataTable DataSourceEventos
        {
            get
            {
                // The name matches the one passed to CargarDatos by CargarEventos and
                // CargarEventoSolo.
                return dsPlanSeguridadSaludTrabajo.Tables["ACTIVIDADCRONOGRAMAEVENTO_TSO"];
            }
        }

        public DataTable DataSourceActividades
        {
            get
            {
                // The name matches the one passed to CargarDatos by CargarActividad.
                return dsPlanSeguridadSaludTrabajo.Tables["ACTIVIDADPLANSEGSAL_TSO"];
            }
        }

        /// <summary>
        /// Disposes the datasets, the connection and the ten commands only when called with
        /// disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsPlanSeguridadSaludTrabajo.Dispose();
                dsPlanSeguridadSaludTrabajoFlt.Dispose();

                cnBD.Dispose();

                dcIns.Dispose();
                dcInsEmpleado.Dispose();
                dcInsMeta.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcSelEmpleados.Dispose();
                dcSelMetas.Dispose();               
                dcDel.Dispose();
                dcDelEmpleado.Dispose();
                dcDelMeta.Dispose();
            }

            // The fields are set to null on both paths, so no method of this instance can be used
            // after Dispose without a NullReferenceException.
            dsPlanSeguridadSaludTrabajo = null;
            dsPlanSeguridadSaludTrabajoFlt = null;

            cnBD = null;

            dcIns = null;
            dcInsEmpleado = null;
            dcInsMeta = null;
            dcUpd = null;
            dcSel = null;
            dcSelEmpleados = null;
            dcSelMetas = null;
            dcDel = null;
            dcDelEmpleado = null;
            dcDelMeta = null;

            // Runs last so that BaseBD can release its own resources after this class has released
            // its own.
            base.Dispose(disposing);
        }
    }
}
