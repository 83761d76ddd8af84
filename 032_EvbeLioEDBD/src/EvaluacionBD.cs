/*
 * Stores and reads performance-evaluation headers in Evaluacion_TED and their stage calendar in
 * EvaluacionCalendario_TED, and runs the lookups that pick which employees and responsible persons
 * take part in an evaluation. Two data paths sit side by side: ADO commands prepared once in the
 * constructor over one shared connection, and short-lived BDContextoEvaluacionDesempeno contexts
 * that work on Evaluacion_MED entities. Each write first reads a before snapshot where one is
 * needed, then executes, then records the new values through Motor.Auditoria.Pista. Some results
 * come back as values or DataTables, while others land in instance datasets, so a
 * Seleccionar-style call has to come before its matching DataSource property.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;
using System.Linq;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Every query, parameter, scalar read, audit trail and permission check in this class goes
    /// through Motor, which is passed to the base constructor. Instance fields hold commands and
    /// datasets that are reused across calls, so the class keeps state between method calls.
    /// </summary>
    public class EvaluacionBD : BaseBD
    {
        /// <summary>
        /// Typed dataset that Seleccionar fills and DataSource reads. Dispose releases it.
        /// </summary>
        private EvaluacionDs dsEvaluacion;
        /// <summary>
        /// Typed dataset that SeleccionarPorEvaluacion fills and DataSourceCalendario reads.
        /// </summary>
        private EvaluacionCalendarioDs dsCalendario;
        /// <summary>
        /// Prepared insert shared by the two column-list Insertar overloads. Its parameter values
        /// persist between calls, so each overload assigns all sixteen of them before executing.
        /// </summary>
        private IDbCommand dcIns;
        /// <summary>
        /// Prepared update shared by the two Actualizar overloads that take loose arguments. Like
        /// dcIns, every parameter is set again on each call.
        /// </summary>
        private IDbCommand dcUpd;
        /// <summary>
        /// Prepared delete that Borrar uses. It has a single CodEvaluacion parameter.
        /// </summary>
        private IDbCommand dcDel;
        /// <summary>
        /// Prepared single-row select behind daDatos. Seleccionar only needs to assign its
        /// CodEvaluacion parameter before filling.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Connection that the prepared commands and several ad hoc commands are bound to (snapshot
        /// reads, CierraEvaluacion, ObtenerCiudad, CalificacionMinimaCompetencias). Methods that
        /// call Motor.CrearConnection themselves do not use it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter over dcSel that fills dsEvaluacion.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Adapter over dcSelCal that fills dsCalendario.
        /// </summary>
        private IDbDataAdapter daDatosCal;
        /// <summary>
        /// Rebuilt on each CargarFiltro call, with a fresh parameter set each time.
        /// </summary>
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Reassigned by CargarFiltro and by ValidaEvaluacionSemestralAdministrativos, so it always
        /// wraps the command of the last of those calls.
        /// </summary>
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Public and reassigned by CargarFiltro, ValidaEvaluacionSemestralAdministrativos and
        /// ValidaFechaBetweenEvaluacion. DataSourceFiltro reads table "Filtro" from whichever
        /// dataset was assigned last. DataTableCollection returns null for a table name it does not
        /// hold, so after either Valida method the property gives null.
        /// </summary>
        public DataSet dsFiltro;
        /// <summary>
        /// Deletes every calendar row of one evaluation. EliminarPorEvaluacion uses it.
        /// </summary>
        private IDbCommand dcDelCal;
        /// <summary>
        /// Inserts one calendar stage row. The five-argument Insertar uses it.
        /// </summary>
        private IDbCommand dcInsCal;
        /// <summary>
        /// Reads calendar rows joined to Etapa_TED and sits behind daDatosCal.
        /// </summary>
        private IDbCommand dcSelCal;

        /// <summary>
        /// Builds the connection, the commands and their SQL once. Each Motor.CrearParam call both
        /// declares a parameter on the command and returns the placeholder spliced into the text,
        /// so the SQL and its parameter list cannot drift apart. No statement is executed here.
        /// </summary>
        public EvaluacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            #region... Instancia Dataset fuertemente etc.
            dsEvaluacion = new EvaluacionDs();
            dsCalendario = new EvaluacionCalendarioDs();
            #endregion

            // Every command created below receives this same connection object.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // The adapter wraps dcSel, so a fill runs whatever parameter value was last assigned
            // to it.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Calendario
            dcInsCal = Motor.CrearCommand(cnBD);
            dcDelCal = Motor.CrearCommand(cnBD);
            dcSelCal = Motor.CrearCommand(cnBD);
            // The calendar adapter mirrors daDatos: SeleccionarPorEvaluacion sets the parameter
            // and fills through it.
            daDatosCal = Motor.CrearDataAdapter(dcSelCal);


            // COMMAND para Insertar,Actualizar,Eliminar y Obtener
            dcIns.CommandText = "Insert into Evaluacion_TED(CodEvaluacion,Evaluacion,CodEvaluacionTipo,CodEvaluacionInterpretacion,FechaIni,FechaFin,FechaCierre,Obs, Estado, CodEvaluacionClase, EsVersionAnterior, fechaConcertacion, fechaSeguimiento1, fechaSeguimiento2, fechaCalificacion, fechaCalificacion2) values(" + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "Evaluacion") + "," + Motor.CrearParam(dcIns, "CodEvaluacionTipo") + "," + Motor.CrearParam(dcIns, "CodEvaluacionInterpretacion") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaCierre", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "Obs") + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "CodEvaluacionClase") + "," + Motor.CrearParam(dcIns, "EsVersionAnterior") + "," + Motor.CrearParam(dcIns, "fechaConcertacion") + "," + Motor.CrearParam(dcIns, "fechaSeguimiento1") + "," + Motor.CrearParam(dcIns, "fechaSeguimiento2") + "," + Motor.CrearParam(dcIns, "fechaCalificacion") + "," + Motor.CrearParam(dcIns, "fechaCalificacion2") + ")";
            // Sets every non-key column listed in the insert. The WHERE matches on CodEvaluacion
            // only, whereas the entity-based Actualizar also matches on type and class.
            dcUpd.CommandText = "Update Evaluacion_TED set Evaluacion=" + Motor.CrearParam(dcUpd, "Evaluacion") + ",CodEvaluacionTipo=" + Motor.CrearParam(dcUpd, "CodEvaluacionTipo") + ",CodEvaluacionInterpretacion=" + Motor.CrearParam(dcUpd, "CodEvaluacionInterpretacion") + ",Estado=" + Motor.CrearParam(dcUpd, "Estado") + ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date, 0) + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date, 0) + ",FechaCierre=" + Motor.CrearParam(dcUpd, "FechaCierre", DbType.Date, 0) + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + ",CodEvaluacionClase =" + Motor.CrearParam(dcUpd, "CodEvaluacionClase") + ",EsVersionAnterior  =" + Motor.CrearParam(dcUpd, "EsVersionAnterior") + ",fechaConcertacion =" + Motor.CrearParam(dcUpd, "fechaConcertacion") + ",fechaSeguimiento1 =" + Motor.CrearParam(dcUpd, "fechaSeguimiento1") + ",fechaSeguimiento2 =" + Motor.CrearParam(dcUpd, "fechaSeguimiento2") + ",fechaCalificacion =" + Motor.CrearParam(dcUpd, "fechaCalificacion") + ",fechaCalificacion2 =" + Motor.CrearParam(dcUpd, "fechaCalificacion2") + " where CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion");
            // Removes only the header row. Calendar rows and employee rows are deleted by separate
            // methods.
            dcDel.CommandText = "Delete from Evaluacion_TED  where CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion");
            // Same sixteen columns as the insert, so the loaded Evaluacion_TED table has one
            // column per stored field.
            dcSel.CommandText = "Select CodEvaluacion,Evaluacion,CodEvaluacionTipo,CodEvaluacionInterpretacion,FechaIni,FechaFin,FechaCierre,Obs,Estado,CodEvaluacionClase,EsVersionAnterior, fechaConcertacion, fechaSeguimiento1, fechaSeguimiento2, fechaCalificacion, fechaCalificacion2 from Evaluacion_TED  where CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion");

            // FechaInicio, FechaFin and FechaLimite are all declared as DbType.Date.
            dcInsCal.CommandText = "Insert into EvaluacionCalendario_TED(CodEvaluacion,CodEtapa,FechaInicio,FechaFin,FechaLimite) values(" + Motor.CrearParam(dcInsCal, "CodEvaluacion") + "," + Motor.CrearParam(dcInsCal, "CodEtapa") + "," + Motor.CrearParam(dcInsCal, "FechaInicio", DbType.Date, 0) + "," + Motor.CrearParam(dcInsCal, "FechaFin", DbType.Date, 0) + "," + Motor.CrearParam(dcInsCal, "FechaLimite", DbType.Date, 0) + ")";
            // Deletes every stage of the evaluation in one statement, so rebuilding a calendar
            // means calling this and then inserting each stage again.
            dcDelCal.CommandText = "Delete from EvaluacionCalendario_TED  where CodEvaluacion=" + Motor.CrearParam(dcDelCal, "CodEvaluacion");
            // The inner join adds NombreEtapa and leaves out calendar rows whose CodEtapa has no
            // matching row in Etapa_TED.
            dcSelCal.CommandText = "Select CodEvaluacion,Etapa_TED.CodEtapa, Etapa_TED.NombreEtapa,FechaInicio,FechaFin,FechaLimite from EvaluacionCalendario_TED  inner join Etapa_TED on EvaluacionCalendario_TED.CodEtapa = Etapa_TED.CodEtapa where CodEvaluacion=" + Motor.CrearParam(dcSelCal, "CodEvaluacion");
        }

        /// <summary>
        /// Follows the standard dispose pattern: managed objects are disposed only when disposing
        /// is true, while the references are cleared in both cases before the base class runs its
        /// own cleanup.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // The connection is disposed before the commands bound to it. Only the four header
                // commands and dsEvaluacion are released in this block.
                cnBD.Dispose();
                dsEvaluacion.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            // Libere los recursos propios (no administrados) aqui.
            cnBD = null;
            // Setting the fields to null means any later call that uses these members throws
            // NullReferenceException instead of working on a disposed object.
            dsEvaluacion = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            // Libere los recursos del padre.->
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts a header and always writes NULL into the five follow-up date columns. The audit
        /// text is built first with ToString on each argument, so a null Evaluacion, Obs or Estado
        /// throws NullReferenceException before anything reaches the database.
        /// </summary>
        public void Insertar(decimal CodEvaluacion, String Evaluacion, decimal CodEvaluacionTipo, decimal CodEvaluacionInterpretacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaCierre, object Obs, String Estado, decimal CodEvaluacionClase, String EsVersionAnterior)
        {
            string sValoresAuditoria = " CodEvaluacion=" + CodEvaluacion.ToString() + " Evaluacion=" + Evaluacion.ToString() + " CodEvaluacionTipo=" + CodEvaluacionTipo.ToString() + " CodEvaluacionInterpretacion=" + CodEvaluacionInterpretacion.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " FechaCierre=" + FechaCierre.ToString() + " Obs=" + Obs.ToString() + " Estado=" + Estado.ToString() + " CodEvaluacionClase=" + CodEvaluacionClase.ToString() + " EsVersionAnterior=" + EsVersionAnterior;
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "Evaluacion", Evaluacion);
            Motor.ValorParam(dcIns, "CodEvaluacionTipo", CodEvaluacionTipo);
            Motor.ValorParam(dcIns, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "FechaCierre", FechaCierre);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodEvaluacionClase", CodEvaluacionClase);
            Motor.ValorParam(dcIns, "EsVersionAnterior", EsVersionAnterior);
            // These five follow-up dates are left empty on purpose in this overload. The longer
            // overload accepts values for them.
            Motor.ValorParam(dcIns, "fechaConcertacion", DBNull.Value);
            Motor.ValorParam(dcIns, "fechaSeguimiento1", DBNull.Value);
            Motor.ValorParam(dcIns, "fechaSeguimiento2", DBNull.Value);
            Motor.ValorParam(dcIns, "fechaCalificacion", DBNull.Value);
            Motor.ValorParam(dcIns, "fechaCalificacion2", DBNull.Value);


            // The trail entry below is written only after the insert returns. If EjecutarNoQuery
            // throws, no audit entry is recorded.
            Motor.EjecutarNoQuery(dcIns);

            // Arguments are the record code, module "ED", entity "Evaluacion", action "I" and the
            // flat " key=value" text built at the start of the method.
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "Evaluacion", "I", sValoresAuditoria);
        }

        /// <summary>
        /// Same as the shorter overload, except that the five follow-up dates come from the caller.
        /// They are typed object, so DBNull.Value can be passed to store NULL. The audit text
        /// records only the first eleven fields, not these five.
        /// </summary>
        public void Insertar(decimal CodEvaluacion, String Evaluacion, decimal CodEvaluacionTipo, decimal CodEvaluacionInterpretacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaCierre, object Obs, String Estado, decimal CodEvaluacionClase, String EsVersionAnterior,
            object fechaConcertacion, object fechaSeguimiento1,
            object fechaSeguimiento2, object fechaCalificacion, object fechaCalificacion2)
        {
            string sValoresAuditoria = " CodEvaluacion=" + CodEvaluacion.ToString() + " Evaluacion=" + Evaluacion.ToString() + " CodEvaluacionTipo=" + CodEvaluacionTipo.ToString() + " CodEvaluacionInterpretacion=" + CodEvaluacionInterpretacion.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " FechaCierre=" + FechaCierre.ToString() + " Obs=" + Obs.ToString() + " Estado=" + Estado.ToString() + " CodEvaluacionClase=" + CodEvaluacionClase.ToString() + " EsVersionAnterior=" + EsVersionAnterior;
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "Evaluacion", Evaluacion);
            Motor.ValorParam(dcIns, "CodEvaluacionTipo", CodEvaluacionTipo);
            Motor.ValorParam(dcIns, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "FechaCierre", FechaCierre);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodEvaluacionClase", CodEvaluacionClase);
            Motor.ValorParam(dcIns, "EsVersionAnterior", EsVersionAnterior);
            Motor.ValorParam(dcIns, "fechaConcertacion", fechaConcertacion);
            Motor.ValorParam(dcIns, "fechaSeguimiento1", fechaSeguimiento1);
            Motor.ValorParam(dcIns, "fechaSeguimiento2", fechaSeguimiento2);
            Motor.ValorParam(dcIns, "fechaCalificacion", fechaCalificacion);
            Motor.ValorParam(dcIns, "fechaCalificacion2", fechaCalificacion2);


            Motor.EjecutarNoQuery(dcIns);

            Motor.Auditoria.Pista(CodEvaluacion, "ED", "Evaluacion", "I", sValoresAuditoria);
        }

        /// <summary>
        /// Entity-based insert. The permission check runs before a context is created, so a refused
        /// permission stops the method before any write. The context is disposed right after
        /// SaveChanges.
        /// </summary>
        public void Insertar(Evaluacion_MED evaluacion_MED)
        {
            Motor.Seguridad.Permiso("Evaluacion_TED", "I");
            using (BDContextoEvaluacionDesempeno bd = new BDContextoEvaluacionDesempeno(Motor))
            {
                bd.Evaluacion_MED.Add(evaluacion_MED);
                bd.SaveChanges();
            }
            // The entity is serialized after SaveChanges, so the trail shows the object as it was
            // saved. AuditJson falls back to ToString if serialization throws.
            var sValoresAuditoria = AuditJson(evaluacion_MED);
            Motor.Auditoria.Pista(evaluacion_MED.CODEVALUACION, "ED", "Evaluacion", "I", sValoresAuditoria);
        }

        /// <summary>
        /// Entity-based update that matches the stored row on code, type and class together. It
        /// throws ApplicationException when no row matches all three, and it records both the
        /// before and after JSON in the trail.
        /// </summary>
        public void Actualizar(Evaluacion_MED evaluacion_MED)
        {
            Motor.Seguridad.Permiso("Evaluacion_TED", "U");
            var anterior = "";
            using (BDContextoEvaluacionDesempeno bd = new BDContextoEvaluacionDesempeno(Motor))
            {
                // AsNoTracking gives a detached copy that later assignments cannot alter, so it
                // can serve as the before image for the audit.
                var registroAnterior = bd.Evaluacion_MED.AsNoTracking().FirstOrDefault(x => x.CODEVALUACION == evaluacion_MED.CODEVALUACION && x.CODEVALUACIONTIPO == evaluacion_MED.CODEVALUACIONTIPO && x.CODEVALUACIONCLASE == evaluacion_MED.CODEVALUACIONCLASE);

                if (registroAnterior == null)
                    throw new ApplicationException("No se encuentra la Evaluación");

                anterior = AuditJson(registroAnterior);

                // A second, tracked query is needed because SaveChanges only writes changes on
                // entities the context tracks.
                var registro = bd.Evaluacion_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacion_MED.CODEVALUACION && x.CODEVALUACIONTIPO == evaluacion_MED.CODEVALUACIONTIPO && x.CODEVALUACIONCLASE == evaluacion_MED.CODEVALUACIONCLASE);

                if (registro == null)
                    throw new ApplicationException("No se encuentra la Evaluación");

                // Only the fields assigned below are copied from the argument. The three key
                // columns and any field not listed keep their stored values.
                registro.FECHAINI = evaluacion_MED.FECHAINI;
                registro.FECHAFIN = evaluacion_MED.FECHAFIN;
                registro.FECHACIERRE = evaluacion_MED.FECHACIERRE;
                registro.FECHACONCERTACION = evaluacion_MED.FECHACONCERTACION;
                registro.FECHASEGUIMIENTO1 = evaluacion_MED.FECHASEGUIMIENTO1;
                registro.FECHASEGUIMIENTO2 = evaluacion_MED.FECHASEGUIMIENTO2;
                registro.FECHASEGUIMIENTO3 = evaluacion_MED.FECHASEGUIMIENTO3;
                registro.FECHACALIFICACION = evaluacion_MED.FECHACALIFICACION;
                registro.FECHACALIFICACION2 = evaluacion_MED.FECHACALIFICACION2;
                registro.OBS = evaluacion_MED.OBS;
                registro.ESTADO = evaluacion_MED.ESTADO;
                registro.ESVERSIONANTERIOR = evaluacion_MED.ESVERSIONANTERIOR;
                registro.EVALUACION = evaluacion_MED.EVALUACION;

                bd.SaveChanges();
            }
            var sValoresAuditoria = AuditJson(evaluacion_MED);
            // The last argument carries the before snapshot, so the trail holds both versions of
            // the row.
            Motor.Auditoria.Pista(evaluacion_MED.CODEVALUACION, "ED", "Evaluacion", "U", sValoresAuditoria, anterior);
        }

        /// <summary>
        /// Loose-argument update that also sets the five follow-up dates to NULL. It reads the
        /// current row first so the trail can show the previous values, then runs the shared dcUpd.
        /// </summary>
        public void Actualizar(decimal CodEvaluacion, String Evaluacion, decimal CodEvaluacionTipo, decimal CodEvaluacionInterpretacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaCierre, object Obs, String Estado, decimal CodEvaluacionClase, String EsVersionAnterior)
        {
            var Log = "";
            using (var Cmd = Motor.CrearCommand(cnBD))
            {
                // The snapshot query runs on a throwaway command, so the parameters already bound
                // on dcUpd are not disturbed.
                Cmd.CommandText = @"SELECT CodEvaluacion, Evaluacion, CodEvaluacionTipo, CodEvaluacionInterpretacion, FechaIni, FechaFin, FechaCierre, Obs, Estado, CodEvaluacionClase, EsVersionAnterior, fechaConcertacion, fechaSeguimiento1, fechaSeguimiento2, fechaCalificacion, fechaCalificacion2 FROM Evaluacion_TED WHERE CodEvaluacion = " + Motor.CrearParam(Cmd, "CodEvaluacion", CodEvaluacion);

                DataTable dt = new DataTable();
                Motor.CargarDatos(dt, Cmd);
                // When no row exists, the log records NOT_FOUND, but the update still executes.
                // Its WHERE matches nothing, and an audit entry is still written.
                if (dt.Rows.Count > 0)
                {
                    DataRow antes = dt.Rows[0];

                    // AuditKvp joins pairs with "; " and prints DBNull as NULL. For example, Obs
                    // stored as NULL and Estado "A" give "...; Obs=NULL; Estado=A; ...".
                    Log = AuditKvp(("CodEvaluacion", antes["CodEvaluacion"]), ("Evaluacion", antes["Evaluacion"]), ("CodEvaluacionTipo", antes["CodEvaluacionTipo"]), ("CodEvaluacionInterpretacion", antes["CodEvaluacionInterpretacion"]), ("FechaIni", antes["FechaIni"]), ("FechaFin", antes["FechaFin"]), ("FechaCierre", antes["FechaCierre"]), ("Obs", antes["Obs"]), ("Estado", antes["Estado"]), ("CodEvaluacionClase", antes["CodEvaluacionClase"]), ("EsVersionAnterior", antes["EsVersionAnterior"]), ("fechaConcertacion", antes["fechaConcertacion"]), ("fechaSeguimiento1", antes["fechaSeguimiento1"]), ("fechaSeguimiento2", antes["fechaSeguimiento2"]), ("fechaCalificacion", antes["fechaCalificacion"]), ("fechaCalificacion2", antes["fechaCalificacion2"]));
                }
                else
                {
                    Log = AuditKvp(("CodEvaluacion", CodEvaluacion), ("NOT_FOUND", true));
                }
            }

            Motor.ValorParam(dcUpd, "Evaluacion", Evaluacion);
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEvaluacionTipo", CodEvaluacionTipo);
            Motor.ValorParam(dcUpd, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "FechaCierre", FechaCierre);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodEvaluacionClase", CodEvaluacionClase);
            Motor.ValorParam(dcUpd, "EsVersionAnterior", EsVersionAnterior);
            // This overload clears all five follow-up dates, whatever was stored before.
            Motor.ValorParam(dcUpd, "fechaConcertacion", DBNull.Value);
            Motor.ValorParam(dcUpd, "fechaSeguimiento1", DBNull.Value);
            Motor.ValorParam(dcUpd, "fechaSeguimiento2", DBNull.Value);
            Motor.ValorParam(dcUpd, "fechaCalificacion", DBNull.Value);
            Motor.ValorParam(dcUpd, "fechaCalificacion2", DBNull.Value);

            Motor.EjecutarNoQuery(dcUpd);
            // The new-value text lists the follow-up dates as NULL, matching what was written.
            var sValoresAuditoria = AuditKvp(("CodEvaluacion", CodEvaluacion), ("Evaluacion", Evaluacion), ("CodEvaluacionTipo", CodEvaluacionTipo), ("CodEvaluacionInterpretacion", CodEvaluacionInterpretacion), ("FechaIni", FechaIni), ("FechaFin", FechaFin), ("FechaCierre", FechaCierre), ("Obs", Obs), ("Estado", Estado), ("CodEvaluacionClase", CodEvaluacionClase), ("EsVersionAnterior", EsVersionAnterior), ("fechaConcertacion", DBNull.Value), ("fechaSeguimiento1", DBNull.Value), ("fechaSeguimiento2", DBNull.Value), ("fechaCalificacion", DBNull.Value), ("fechaCalificacion2", DBNull.Value));

            Motor.Auditoria.Pista(CodEvaluacion, "ED", "Evaluacion", "U", sValoresAuditoria, Log);
        }

        /// <summary>
        /// Same flow as the previous overload, but the five follow-up dates come from the caller
        /// and are written as given.
        /// </summary>
        public void Actualizar(decimal CodEvaluacion, String Evaluacion, decimal CodEvaluacionTipo, decimal CodEvaluacionInterpretacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaCierre, object Obs, String Estado, decimal CodEvaluacionClase, String EsVersionAnterior,
            object fechaConcertacion, object fechaSeguimiento1,
            object fechaSeguimiento2, object fechaCalificacion, object fechaCalificacion2)
        {
            var Log = "";
            using (var Cmd = Motor.CrearCommand(cnBD))
            {
                Cmd.CommandText = @"SELECT CodEvaluacion, Evaluacion, CodEvaluacionTipo, CodEvaluacionInterpretacion, FechaIni, FechaFin, FechaCierre, Obs, Estado, CodEvaluacionClase, EsVersionAnterior, fechaConcertacion, fechaSeguimiento1, fechaSeguimiento2, fechaCalificacion, fechaCalificacion2 FROM Evaluacion_TED WHERE CodEvaluacion = " + Motor.CrearParam(Cmd, "CodEvaluacion", CodEvaluacion);

                DataTable dt = new DataTable();
                Motor.CargarDatos(dt, Cmd);
                if (dt.Rows.Count > 0)
                {
                    DataRow antes = dt.Rows[0];

                    Log = AuditKvp(("CodEvaluacion", antes["CodEvaluacion"]), ("Evaluacion", antes["Evaluacion"]), ("CodEvaluacionTipo", antes["CodEvaluacionTipo"]), ("CodEvaluacionInterpretacion", antes["CodEvaluacionInterpretacion"]), ("FechaIni", antes["FechaIni"]), ("FechaFin", antes["FechaFin"]), ("FechaCierre", antes["FechaCierre"]), ("Obs", antes["Obs"]), ("Estado", antes["Estado"]), ("CodEvaluacionClase", antes["CodEvaluacionClase"]), ("EsVersionAnterior", antes["EsVersionAnterior"]), ("fechaConcertacion", antes["fechaConcertacion"]), ("fechaSeguimiento1", antes["fechaSeguimiento1"]), ("fechaSeguimiento2", antes["fechaSeguimiento2"]), ("fechaCalificacion", antes["fechaCalificacion"]), ("fechaCalificacion2", antes["fechaCalificacion2"]));
                }
                else
                {
                    Log = AuditKvp(("CodEvaluacion", CodEvaluacion), ("NOT_FOUND", true));
                }
            }


            // Every parameter of dcUpd is assigned on each call, so no value left over from an
            // earlier update can leak into this one.
            Motor.ValorParam(dcUpd, "Evaluacion", Evaluacion);
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEvaluacionTipo", CodEvaluacionTipo);
            Motor.ValorParam(dcUpd, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "FechaCierre", FechaCierre);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodEvaluacionClase", CodEvaluacionClase);
            Motor.ValorParam(dcUpd, "EsVersionAnterior", EsVersionAnterior);
            Motor.ValorParam(dcUpd, "fechaConcertacion", fechaConcertacion);
            Motor.ValorParam(dcUpd, "fechaSeguimiento1", fechaSeguimiento1);
            Motor.ValorParam(dcUpd, "fechaSeguimiento2", fechaSeguimiento2);
            Motor.ValorParam(dcUpd, "fechaCalificacion", fechaCalificacion);
            Motor.ValorParam(dcUpd, "fechaCalificacion2", fechaCalificacion2);

            Motor.EjecutarNoQuery(dcUpd);
            // Null or DBNull arguments show as NULL in this text, because AuditKvp handles both
            // cases.
            var sValoresAuditoria = AuditKvp(("CodEvaluacion", CodEvaluacion), ("Evaluacion", Evaluacion), ("CodEvaluacionTipo", CodEvaluacionTipo), ("CodEvaluacionInterpretacion", CodEvaluacionInterpretacion), ("FechaIni", FechaIni), ("FechaFin", FechaFin), ("FechaCierre", FechaCierre), ("Obs", Obs), ("Estado", Estado), ("CodEvaluacionClase", CodEvaluacionClase), ("EsVersionAnterior", EsVersionAnterior), ("fechaConcertacion", fechaConcertacion), ("fechaSeguimiento1", fechaSeguimiento1), ("fechaSeguimiento2", fechaSeguimiento2), ("fechaCalificacion", fechaCalificacion), ("fechaCalificacion2", fechaCalificacion2));

            Motor.Auditoria.Pista(CodEvaluacion, "ED", "Evaluacion", "U", sValoresAuditoria, Log);
        }

        /// <summary>
        /// Loads one header into dsEvaluacion's Evaluacion_TED table for DataSource to expose. Even
        /// this read is logged, with action "S".
        /// </summary>
        public void Seleccionar(decimal CodEvaluacion)
        {
            string sValoresAuditoria = " CodEvaluacion=" + CodEvaluacion.ToString();
            Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);

            // Fills through daDatos, which runs dcSel with the code set on the line above.
            Motor.CargarDatos(dsEvaluacion, daDatos, "Evaluacion_TED");

            Motor.Auditoria.Pista(CodEvaluacion, "ED", "Evaluacion", "S", sValoresAuditoria);
        }

        /// <summary>
        /// Deletes a header after capturing its full row for the trail. When the row is missing,
        /// the log says NOT_FOUND and the delete still runs against nothing.
        /// </summary>
        public void Borrar(decimal CodEvaluacion)
        {
            var Log = "";
            using (var Cmd = Motor.CrearCommand(cnBD))
            {
                Cmd.CommandText = @"SELECT CodEvaluacion, Evaluacion, CodEvaluacionTipo, CodEvaluacionInterpretacion, FechaIni, FechaFin, FechaCierre, Obs, Estado, CodEvaluacionClase, EsVersionAnterior, fechaConcertacion, fechaSeguimiento1, fechaSeguimiento2, fechaCalificacion, fechaCalificacion2 FROM Evaluacion_TED WHERE CodEvaluacion = " + Motor.CrearParam(Cmd, "CodEvaluacion", CodEvaluacion);

                DataTable dt = new DataTable();
                Motor.CargarDatos(dt, Cmd);
                if (dt.Rows.Count > 0)
                {
                    DataRow antes = dt.Rows[0];

                    Log = AuditKvp(("CodEvaluacion", antes["CodEvaluacion"]), ("Evaluacion", antes["Evaluacion"]), ("CodEvaluacionTipo", antes["CodEvaluacionTipo"]), ("CodEvaluacionInterpretacion", antes["CodEvaluacionInterpretacion"]), ("FechaIni", antes["FechaIni"]), ("FechaFin", antes["FechaFin"]), ("FechaCierre", antes["FechaCierre"]), ("Obs", antes["Obs"]), ("Estado", antes["Estado"]), ("CodEvaluacionClase", antes["CodEvaluacionClase"]), ("EsVersionAnterior", antes["EsVersionAnterior"]), ("fechaConcertacion", antes["fechaConcertacion"]), ("fechaSeguimiento1", antes["fechaSeguimiento1"]), ("fechaSeguimiento2", antes["fechaSeguimiento2"]), ("fechaCalificacion", antes["fechaCalificacion"]), ("fechaCalificacion2", antes["fechaCalificacion2"]));
                }
                else
                {
                    Log = AuditKvp(("CodEvaluacion", CodEvaluacion), ("NOT_FOUND", true));
                }
            }

            // The shared dcDel is reused, so its single parameter is set again on every call.
            Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
            Motor.EjecutarNoQuery(dcDel);
            // The new-value side holds only the code. The removed values are kept in Log.
            var sValoresAuditoria = AuditKvp(("CodEvaluacion", CodEvaluacion));

            Motor.Auditoria.Pista(CodEvaluacion, "ED", "Evaluacion", "D", sValoresAuditoria, Log);
        }

        /// <summary>
        /// Builds a filtered join of Evaluacion_TED with its type and interpretation tables and
        /// fills a new EvaluacionFltDs under the table name "Filtro". A command, dataset and
        /// adapter are created fresh on each call. The numeric filters are spliced into the text as
        /// literals, while the dates go in as parameters.
        /// </summary>
        public void CargarFiltro(decimal CodEvaluacion, decimal CodEvaluacionClase, decimal CodEvaluacionTipo, string sDesde, string sHasta)
        {
            string Comando;
            string Where = "";

            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvaluacionFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            Comando = "Select  Evaluacion_TED.CodEvaluacion, Evaluacion_TED.Evaluacion, EvaluacionTipo_TED.EvaluacionTipo, EvaluacionInterpretacion_TED.EvaluacionInterpretacion, Evaluacion_TED.FechaIni, Evaluacion_TED.FechaFin, FechaCierre, Evaluacion_TED.Estado, Evaluacion_TED.EsVersionAnterior From Evaluacion_TED, EvaluacionTipo_TED, EvaluacionInterpretacion_TED Where Evaluacion_TED.CodEvaluacionTipo = EvaluacionTipo_TED.CodEvaluacionTipo and Evaluacion_TED.CodEvaluacionInterpretacion = EvaluacionInterpretacion_TED.CodEvaluacionInterpretacion";
            // A code whose text is "0" means "no filter". For example, CodEvaluacion 0 with
            // CodEvaluacionTipo 3 adds only the clause on CodEvaluacionTipo.
            if (CodEvaluacion.ToString() != "0")
                Where = Where + " and  Evaluacion_TED.CodEvaluacion=" + CodEvaluacion.ToString();

            if (CodEvaluacionClase.ToString() != "0")
                Where = Where + " and  Evaluacion_TED.CodEvaluacionClase=" + CodEvaluacionClase.ToString();

            if (CodEvaluacionTipo.ToString() != "0")
                Where = Where + " and  Evaluacion_TED.CodEvaluacionTipo=" + CodEvaluacionTipo.ToString();

            // A date bound is applied only when Validar.EsFecha accepts the text, so an empty or
            // unparsable sDesde simply leaves the lower bound off.
            if (Validar.EsFecha(sDesde))
            {
                // The parameter is created here, inside the branch, so the command only declares
                // the parameters its text actually uses.
                Where = Where + " and Evaluacion_TED.FechaIni>=" + Motor.CrearParam(dcSelFiltro, "FechaIni", DbType.Date, 0);
                Motor.ValorParam(dcSelFiltro, "FechaIni", Fecha.ParseFecha(sDesde));
            }
            if (Validar.EsFecha(sHasta))
            {
                Where = Where + " and Evaluacion_TED.FechaFin<=" + Motor.CrearParam(dcSelFiltro, "FechaFin", DbType.Date, 0);
                Motor.ValorParam(dcSelFiltro, "FechaFin", Fecha.ParseFecha(sHasta));
            }

            // Comando already contains the join conditions, so every optional clause can start
            // with "and".
            dcSelFiltro.CommandText = Comando + Where;
            // The trailing true is passed through to Motor.CargarDatos unchanged.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            // The command and dataset are disposed once the fill returns.
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Returns a new command on cnBD whose text holds only the optional conditions, each
        /// starting with " AND ", and carries one parameter per condition. The text starts out
        /// empty, so with no usable filter the command comes back with an empty CommandText.
        /// </summary>
        public IDbCommand CargarGrid(decimal CodEvaluacion, decimal CodEvaluacionClase, decimal CodEvaluacionTipo, string Desde, string Hasta)
        {
            IDbCommand command = Motor.CrearCommand(cnBD);
            {
                // Only positive codes add a condition. For example, 0 and -1 both leave
                // CODEVALUACION out.
                if (CodEvaluacion != 0 && CodEvaluacion > 0)
                    command.CommandText = command.CommandText + " AND CODEVALUACION = " + Motor.CrearParam(command, "CODEVALUACION", CodEvaluacion);
                if (CodEvaluacionClase != 0 && CodEvaluacionClase > 0)
                    command.CommandText = command.CommandText + " AND CODEVALUACIONCLASE = " + Motor.CrearParam(command, "CODEVALUACIONCLASE", CodEvaluacionClase);
                if (CodEvaluacionTipo != 0 && CodEvaluacionTipo > 0)
                    command.CommandText = command.CommandText + " AND CODEVALUACIONTIPO = " + Motor.CrearParam(command, "CODEVALUACIONTIPO", CodEvaluacionTipo);
                // A date bound is added when the text is not blank and Validar.EsFecha accepts it.
                // Fecha.ParseFecha supplies the parameter value.
                if (!string.IsNullOrWhiteSpace(Desde) && Validar.EsFecha(Desde))
                    command.CommandText = command.CommandText + " AND  FECHAINI >= " + Motor.CrearParam(command, "FECHAINI", Fecha.ParseFecha(Desde));
                if (!string.IsNullOrWhiteSpace(Hasta) && Validar.EsFecha(Hasta))
                    command.CommandText = command.CommandText + " AND  FECHAFIN <= " + Motor.CrearParam(command, "FECHAFIN", Fecha.ParseFecha(Hasta));
                return command;
            }
        }

        #region Propiedades

        /// <summary>
        /// Reads the Filtro table of the current dsFiltro. See the field for which method assigns
        /// it.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// Empty until Seleccionar has been called at least once.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsEvaluacion.Tables["Evaluacion_TED"]; }
        }

        /// <summary>
        /// Empty until SeleccionarPorEvaluacion has been called at least once.
        /// </summary>
        public DataTable DataSourceCalendario
        {
            get { return dsCalendario.Tables["EvaluacionCalendario_TED"]; }
        }
        #endregion

        /// <summary>
        /// Counts rows for the code whose FechaIni to FechaFin range contains sFecha, with both
        /// ends inclusive because of BETWEEN. Motor.Sql.Fecha renders the date text for SQL, and
        /// the scalar fallback "0" makes an empty result parse to 0.
        /// </summary>
        public decimal VerificaFechaEvaluacion(decimal dCodEvaluacion, string sFecha)
        {
            string SQL = "Select count(CodEvaluacion) from Evaluacion_TED where CodEvaluacion=" + dCodEvaluacion.ToString() + " and " + Motor.Sql.Fecha(sFecha) + " between FechaIni and FechaFin ";
            string total = Motor.LeerEscalar(SQL, "0").ToString();
            return System.Decimal.Parse(total);
        }

        /// <summary>
        /// Returns the evaluation's CodEvaluacionTipo, or 0 through the scalar fallback.
        /// </summary>
        public decimal ObtieneTipoEvaluacion(decimal CodEvaluacion)
        {
            string SQL = "Select CodEvaluacionTipo from Evaluacion_TED where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
            string total = Motor.LeerEscalar(SQL, 0).ToString();
            return System.Decimal.Parse(total);
        }

        /// <summary>
        /// Returns 1 when a criteria row matches class and type and its nivelcontratacionlista text
        /// contains the given number; otherwise it returns the fallback 0.
        /// </summary>
        public decimal ObtieneTipoCriterio(decimal CodTipoEvaluacion, decimal nivelcontratacionlista, decimal codevaluacionclase)
        {
            string SQL = "Select 1 from evaluaciontipocriterio_ted where codevaluacionclase = " + codevaluacionclase.ToString() + " AND codevaluaciontipo =" + CodTipoEvaluacion.ToString() + "  AND nivelcontratacionlista Like '%" + nivelcontratacionlista.ToString() + "%'";
            string total = Motor.LeerEscalar(SQL, 0).ToString();
            return System.Decimal.Parse(total);

        }
        /// <summary>
        /// Returns the stored esVersionAnterior text, or "N" when the scalar read yields the
        /// fallback.
        /// </summary>
        public string ObtenerVersionEvaluacion(decimal CodEvaluacion)
        {
            string SQL = "Select esVersionAnterior from Evaluacion_TED where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
            string total = Motor.LeerEscalar(SQL, "N").ToString();
            return total;

        }

        /// <summary>
        /// Returns CodEvaluacionClase through the same scalar path, with 0 as the fallback.
        /// </summary>
        public decimal ObtieneClaseEvaluacion(decimal CodEvaluacion)
        {
            string SQL = "Select CodEvaluacionClase from Evaluacion_TED where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
            string total = Motor.LeerEscalar(SQL, 0).ToString();
            return System.Decimal.Parse(total);
        }

        /// <summary>
        /// Reads one date column chosen by name. A name that EsNombreCampoValido rejects returns
        /// the same sentinel used as the scalar fallback, so callers cannot tell a bad name from a
        /// missing value.
        /// </summary>
        public DateTime ObtieneFechaEvaluacion(decimal CodEvaluacion, string campoFecha)
        {
            if (!EsNombreCampoValido(campoFecha))
                return new DateTime(1900, 1, 1);

            // The column name is spliced in directly, which is why it is checked against the
            // identifier pattern first.
            string SQL = "Select " + campoFecha + " from Evaluacion_TED where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
            DateTime total = (DateTime)Motor.LeerEscalar(SQL, new DateTime(1900, 1, 1));
            return total;
        }

        /// <summary>
        /// Sets Estado to 'H' for one evaluation, recording its previous Estado. The trail uses
        /// action "U" with only the code and the two Estado values.
        /// </summary>
        public void CierraEvaluacion(decimal CodEvaluacion)
        {
            var Log = "";
            using (var Cmd = Motor.CrearCommand(cnBD))
            {
                Cmd.CommandText = @"SELECT CodEvaluacion, Estado FROM Evaluacion_TED WHERE CodEvaluacion = " + Motor.CrearParam(Cmd, "CodEvaluacion", CodEvaluacion);
                DataTable dt = new DataTable();
                Motor.CargarDatos(dt, Cmd);
                if (dt.Rows.Count > 0)
                {
                    DataRow antes = dt.Rows[0];

                    Log = AuditKvp(("CodEvaluacion", antes["CodEvaluacion"]), ("Estado", antes["Estado"]));
                }
                else
                {
                    Log = AuditKvp(("CodEvaluacion", CodEvaluacion), ("NOT_FOUND", true));
                }
            }

            // A throwaway command is used, so none of the shared prepared commands change.
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                cmd.CommandText = "Update Evaluacion_TED set Estado='H' where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion");
                Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion);
                Motor.EjecutarNoQuery(cmd);
            }
            // The new value is written as a literal so that it matches the constant in the UPDATE
            // above.
            var sValoresAuditoria = AuditKvp(("CodEvaluacion", CodEvaluacion), ("Estado", "H"));

            Motor.Auditoria.Pista(CodEvaluacion, "ED", "Evaluacion", "U", sValoresAuditoria, Log);
        }

        /// <summary>
        /// Returns the stored Estado, or "A" as the scalar fallback when nothing is read.
        /// </summary>
        public string ObtieneEstadoEvaluacion(decimal CodEvaluacion)
        {
            string SQL = "Select Estado from Evaluacion_TED where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
            string total = Motor.LeerEscalar(SQL, "A").ToString();
            return total;

        }

        /// <summary>
        /// For one evaluation, sets codcalificaciontipo to 2 on each EvaluacionEmpleado2_TED row
        /// that has at least one EvaluacionEmpleadoElemento_TED row with calificacion 0 for the
        /// same evaluation, employee and sequence. No audit entry is written.
        /// </summary>
        public void CalificacionMinimaCompetencias(decimal CodEvaluacion)
        {
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            // The EXISTS subquery ties each element row to its parent through codevaluacion,
            // codempleado and secuencia together.
            cmd.CommandText = "Update EvaluacionEmpleado2_TED ee set ee.codcalificaciontipo=2 where ee.codevaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") + " and exists( select 'x' from evaluacionempleadoelemento_ted eee where eee.codevaluacion=ee.codevaluacion and eee.codempleado=ee.codempleado and eee.secuencia=ee.secuencia and eee.calificacion=0)";
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());

            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();
        }
        /// <summary>
        /// Looks for a header with estado 'A', type 1 and class 1 whose start and end dates equal
        /// the arguments, and returns the first code found as an int, or 0. It also replaces
        /// dsFiltro and daFiltro as a side effect.
        /// </summary>
        public int ValidaEvaluacionSemestralAdministrativos(DateTime FechaIni, DateTime FechaFin)
        {
            int totalEvaluacion=0;
            string strSql = "";
            dsFiltro = new DataSet();
            try
            {
                // Both dates go through DateTime.ToString, which uses the current culture, and
                // then through Motor.Sql.Fecha before being spliced into the text.
                strSql = "select codevaluacion from evaluacion_ted  where estado ='A' "
                + " and codevaluaciontipo =  1 "
                + " and codevaluacionclase = 1 "
                + " and fechaini= " + Motor.Sql.Fecha(FechaIni.ToString())
                + " and fechafin= " + Motor.Sql.Fecha(FechaFin.ToString());

                IDbCommand cmdSel = Motor.CrearCommand(cnBD);
                cmdSel.CommandText = strSql;
                daFiltro = Motor.CrearDataAdapter(cmdSel);
                Motor.CargarDatos(dsFiltro, daFiltro, "Codigo");

                // With no rows, or with the first code printing as "" or "0", the result is 0.
                // Otherwise that code is parsed with Int32.Parse.
                if (dsFiltro.Tables[0].Rows.Count != 0)
                {
                    if (dsFiltro.Tables[0].Rows[0][0].ToString() == ""
                    | dsFiltro.Tables[0].Rows[0][0].ToString() == null
                    | dsFiltro.Tables[0].Rows[0][0].ToString() == "0")
                    {
                        totalEvaluacion = 0;
                    }
                    else
                    {
                        // A code that does not fit in an int makes Int32.Parse throw. The catch
                        // below then turns that into 0.
                        totalEvaluacion = Int32.Parse(dsFiltro.Tables[0].Rows[0][0].ToString());
                    }


                }
                else
                {
                    totalEvaluacion = 0;
                }

            }
            catch (Exception e)
            {
                // Any exception is written only to the debug output, and the method returns 0, the
                // same value as "no match".
                System.Diagnostics.Debug.WriteLine(e.ToString());
                totalEvaluacion = 0;
            }

            return totalEvaluacion;
        }

        /// <summary>
        /// True when the evaluation's FechaIni is on or before DtFecha and its FechaFin is on or
        /// after it, with both ends inclusive. It also replaces dsFiltro with an empty DataSet.
        /// </summary>
        public bool ValidaFechaBetweenEvaluacion(decimal dCodEvaluacion, string DtFecha)
        {
            bool retorno = false;
            string strSql = "";
            dsFiltro = new DataSet();
            decimal nCont = 0;
            try
            {
                strSql = " select  count(*) from evaluacion_ted " +
                        " where codevaluacion = " + dCodEvaluacion.ToString() +
                        " and fechaini <= " + Motor.Sql.Fecha(DtFecha) +
                        " and fechafin >=" + Motor.Sql.Fecha(DtFecha);
                // No fallback is passed to LeerEscalar here. Any failure while reading or parsing
                // ends in the catch and gives false.
                nCont = Decimal.Parse(Motor.LeerEscalar(strSql).ToString());

                if (nCont != 0) { retorno = true; }
                else { retorno = false; }

            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.ToString());
                retorno = false;
            }
            return retorno;
        }
        #region IDisposable Members
        /// <summary>
        /// The finalizer body is empty, so finalization never calls Dispose(false), and unmanaged
        /// cleanup depends on an explicit Dispose.
        /// </summary>
        ~EvaluacionBD()
        {
        }

        #endregion

        #region Genericos

        /// <summary>
        /// Reads the criteria row for a class and type into the ref outputs. Five of the outputs
        /// are reset first. When no row exists, the method returns with those reset values, and
        /// each NULL column leaves its output at the reset value.
        /// </summary>
        public void ObtenerCriterios(decimal evaluacionClase, decimal evaluacionTipo, ref string sNivelContratacionLista, ref string sCargoTipoLista, ref decimal dTiempoServicio, ref string sGradoLista, ref int iCodEvaluacionMotivo, ref string sCodEsquemaLista)
        {
            sNivelContratacionLista = "";
            sCargoTipoLista = "";
            dTiempoServicio = 0;
            sGradoLista = "";
            iCodEvaluacionMotivo = 0;

            DataTable dtEvaluacionTipoCriterio = new DataTable();
            // Opens its own connection instead of cnBD and disposes it when the method ends.
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "select etc.nivelcontratacionlista, etc.cargotipolista, etc.tiemposervicio, etc.gradolista, etc.codevaluacionmotivo, etc.CodEsquemaLista from evaluaciontipocriterio_ted etc where etc.codevaluacionclase = " + Motor.CrearParam(cmd, "evaluacionClase", evaluacionClase) + " and etc.codevaluaciontipo = " + Motor.CrearParam(cmd, "evaluacionTipo", evaluacionTipo);
                    Motor.CargarDatos(dtEvaluacionTipoCriterio, cmd);

                    // Only the first row is read. If several criteria rows share the same class
                    // and type, the rest are ignored.
                    if (dtEvaluacionTipoCriterio.Rows.Count < 1)
                        return;

                    if (dtEvaluacionTipoCriterio.Rows[0]["nivelcontratacionlista"] != DBNull.Value)
                        sNivelContratacionLista = dtEvaluacionTipoCriterio.Rows[0]["nivelcontratacionlista"].ToString();

                    if (dtEvaluacionTipoCriterio.Rows[0]["cargotipolista"] != DBNull.Value)
                        sCargoTipoLista = dtEvaluacionTipoCriterio.Rows[0]["cargotipolista"].ToString();

                    // Parsed as int and then widened to decimal, so a stored value with a
                    // fractional part such as "30.5" throws FormatException.
                    if (dtEvaluacionTipoCriterio.Rows[0]["tiemposervicio"] != DBNull.Value)
                        dTiempoServicio = int.Parse(dtEvaluacionTipoCriterio.Rows[0]["tiemposervicio"].ToString());

                    if (dtEvaluacionTipoCriterio.Rows[0]["gradolista"] != DBNull.Value)
                        sGradoLista = dtEvaluacionTipoCriterio.Rows[0]["gradolista"].ToString();

                    // int.Parse works on the column's text form, so only a whole number fits here.
                    if (dtEvaluacionTipoCriterio.Rows[0]["codevaluacionmotivo"] != DBNull.Value)
                        iCodEvaluacionMotivo = int.Parse(dtEvaluacionTipoCriterio.Rows[0]["codevaluacionmotivo"].ToString());

                    if (dtEvaluacionTipoCriterio.Rows[0]["codesquemalista"] != DBNull.Value)
                        sCodEsquemaLista = dtEvaluacionTipoCriterio.Rows[0]["codesquemalista"].ToString();
                }
            }
        }

        /// <summary>
        /// Same as the previous overload, plus codcargonivellista, which is added to the SELECT and
        /// returned through codCargoNivelLista. It is reset to "" like the other outputs.
        /// </summary>
        public void ObtenerCriterios(decimal evaluacionClase, decimal evaluacionTipo, ref string sNivelContratacionLista, ref string sCargoTipoLista, ref decimal dTiempoServicio, ref string sGradoLista, ref int iCodEvaluacionMotivo, ref string sCodEsquemaLista, ref string codCargoNivelLista)
        {
            sNivelContratacionLista = "";
            sCargoTipoLista = "";
            dTiempoServicio = 0;
            sGradoLista = "";
            iCodEvaluacionMotivo = 0;
            codCargoNivelLista = "";

            DataTable dtEvaluacionTipoCriterio = new DataTable();
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "select etc.nivelcontratacionlista, etc.cargotipolista, etc.tiemposervicio, etc.gradolista, etc.codevaluacionmotivo, etc.CodEsquemaLista, etc.codcargonivellista from evaluaciontipocriterio_ted etc where etc.codevaluacionclase = " + Motor.CrearParam(cmd, "evaluacionClase", evaluacionClase) + " and etc.codevaluaciontipo = " + Motor.CrearParam(cmd, "evaluacionTipo", evaluacionTipo);
                    Motor.CargarDatos(dtEvaluacionTipoCriterio, cmd);

                    if (dtEvaluacionTipoCriterio.Rows.Count < 1)
                        return;

                    if (dtEvaluacionTipoCriterio.Rows[0]["nivelcontratacionlista"] != DBNull.Value)
                        sNivelContratacionLista = dtEvaluacionTipoCriterio.Rows[0]["nivelcontratacionlista"].ToString();

                    if (dtEvaluacionTipoCriterio.Rows[0]["cargotipolista"] != DBNull.Value)
                        sCargoTipoLista = dtEvaluacionTipoCriterio.Rows[0]["cargotipolista"].ToString();

                    if (dtEvaluacionTipoCriterio.Rows[0]["tiemposervicio"] != DBNull.Value)
                        dTiempoServicio = int.Parse(dtEvaluacionTipoCriterio.Rows[0]["tiemposervicio"].ToString());

                    if (dtEvaluacionTipoCriterio.Rows[0]["gradolista"] != DBNull.Value)
                        sGradoLista = dtEvaluacionTipoCriterio.Rows[0]["gradolista"].ToString();

                    if (dtEvaluacionTipoCriterio.Rows[0]["codevaluacionmotivo"] != DBNull.Value)
                        iCodEvaluacionMotivo = int.Parse(dtEvaluacionTipoCriterio.Rows[0]["codevaluacionmotivo"].ToString());

                    if (dtEvaluacionTipoCriterio.Rows[0]["codesquemalista"] != DBNull.Value)
                        sCodEsquemaLista = dtEvaluacionTipoCriterio.Rows[0]["codesquemalista"].ToString();

                    // Read with the same NULL guard as the other columns, so a NULL leaves the
                    // reset value "".
                    if (dtEvaluacionTipoCriterio.Rows[0]["codcargonivellista"] != DBNull.Value)
                        codCargoNivelLista = dtEvaluacionTipoCriterio.Rows[0]["codcargonivellista"].ToString();

                }
            }
        }

        /// <summary>
        /// Returns the employment detail rows that qualify for the evaluation and are not yet
        /// assigned to it. A row qualifies when its vinculacion state is 1, it starts on or before
        /// the evaluation's end and ends on or after it (or has no end), and no
        /// EvaluacionEmpleado2_TED row with secuencia 1 exists for that evaluation and employee.
        /// Results are ordered by employee.
        /// </summary>
        public DataTable ObtenerEmpleadosEvaluacionDocentePeriodoPrueba(decimal CodEvaluacion, string sNivelContratacionLista, string sCargoTipoLista, decimal dTiempoServicio, string sGradoLista)
        {
            DataTable dtEmpleadosEvaluacion = new DataTable();
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    // dependencia falls back to vd.coddependencia when
                    // dependenciagobiernaxtipo_freo with argument 4 returns NULL. diasevaluados
                    // and fechaini both start from the later of the hire date and the evaluation
                    // start. For example, a hire date after e.fechaini makes both use
                    // v.fechaingresoempresa.
                    cmd.CommandText = @"SELECT e.codevaluacion, vd.codempleado, vd.numvinculacion, vd.vinculaciondet, vd.codciudadubicacionlaboral, vd.codcargoempresa, 
                                    case when  dependenciagobiernaxtipo_freo (vd.coddependencia, 4) is not null then " + Motor.Sql.Owner() + @"dependenciagobiernaxtipo_freo (vd.coddependencia, 4) else vd.coddependencia end dependencia, 
                                     " + Motor.Sql.Owner() + @" DiferenciaDias_FRCL(v.fechaingresoempresa, e.fechafin, 1) dias, 
                                    case when v.fechaingresoempresa > e.fechaini then " + Motor.Sql.Owner() + @"DiferenciaDias_FRCL(v.fechaingresoempresa, e.fechafin, 1)+1 else " + Motor.Sql.Owner() + @"DiferenciaDias_FRCL(e.fechaini, e.fechafin, 1)+1 end diasevaluados, 
                                    e.fechacierre,
                                    case when e.fechaini < v.fechaingresoempresa then v.fechaingresoempresa else e.fechaini end fechaini, 
                                    e.fechafin 
                                    FROM vinculaciondet_tpp vd, cargoempresa_tpp ce, cargo_tpp c, vinculacion_tpp v, evaluacion_ted e
                                    WHERE 
                                    vd.numvinculacion = v.numvinculacion
                                    AND e.codevaluacion = " + Motor.CrearParam(cmd, "CodEvaluacion", CodEvaluacion) + @"
                                    AND ce.codcargo = c.codcargo
                                    AND vd.codcargoempresa = ce.codcargoempresa
                                    AND v.codvinculacionestado = 1 
                                    AND vd.fechaini <= e.fechafin 
                                    AND (vd.fechafin >= e.fechafin OR vd.fechafin IS NULL) 
                                    AND NOT EXISTS (select 'X' from evaluacionempleado2_ted ee
                                                    where ee.codevaluacion = e.codevaluacion
                                                    and ee.codempleado = vd.codempleado
                                                    and ee.secuencia = 1)";

                    // Each optional filter is appended only when it carries a value, so an empty
                    // list or a zero tiempo de servicio adds no clause.
                    if (sNivelContratacionLista != "")
                        cmd.CommandText += @"
                                    AND vd.codnivelcontratacion IN (" + CrearParamLista(cmd, "NivelContratacion", sNivelContratacionLista) + ") ";

                    if (sCargoTipoLista != "")
                        cmd.CommandText += @"
                                    AND c.codcargotipo IN (" + CrearParamLista(cmd, "CargoTipo", sCargoTipoLista) + ") ";

                    // Filters on the days from hire date to evaluation end, the same expression
                    // selected as dias, compared with the dTiempoServicio parameter.
                    if (dTiempoServicio > 0)
                        cmd.CommandText += @"
                                    AND " + Motor.Sql.Owner() + "DiferenciaDias_FRCL(v.fechaingresoempresa, e.fechafin, 1)  >= " + Motor.CrearParam(cmd, "tiempoServicio", dTiempoServicio);

                    if (sGradoLista != "")
                        cmd.CommandText += @"
                                    AND vd.grado IN (" + CrearParamLista(cmd, "Grado", sGradoLista) + ") ";

                    // ORDER BY is appended last, after all the optional AND clauses.
                    cmd.CommandText += " ORDER BY codempleado";

                    Motor.CargarDatos(dtEmpleadosEvaluacion, cmd);

                    return dtEmpleadosEvaluacion;
                }
            }
        }

        /// <summary>
        /// Returns candidates for an administrative evaluation, filtered by the configured
        /// criteria. bEsAdminPeriodoPrueba switches the dependency columns, the diasevaluados
        /// formula and the date window. It throws at once when sNivelContratacionLista is null or
        /// empty.
        /// </summary>
        public DataTable ObtenerEmpleadosEvaluacionAdministrativoAnual(decimal CodEvaluacion, string sNivelContratacionLista, string sCargoTipoLista, decimal dTiempoServicio, string sGradoLista, string sCodEsquemaLista, bool bEsAdminPeriodoPrueba)
        {
            DataTable dtEmpleadosEvaluacion = new DataTable();
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    // This check runs before any query, so an evaluation with no configured
                    // contract levels cannot be assigned.
                    if(string.IsNullOrEmpty(sNivelContratacionLista))
                    {
                        throw new Exception("Para realizar la asignación de esta evaluación debe completar la configuración de criterios.");
                    }

                    // Configuration entry 6082, with "" as its default, holds the text spliced
                    // into the CODSITUACIONLABORAL IN list further down.
                    string strExSituacionLaboral = Motor.LeerConfiguracion(6082, "");

                    // When vd.CodEncargo is present, it replaces CODCARGOEMPRESA in the result.
                    cmd.CommandText = @"
                            SELECT  CASE WHEN vd.CodEncargo IS NOT NULL THEN vd.CodEncargo ELSE vd.CODCARGOEMPRESA END CODCARGOEMPRESA, 
                                    vd.VINCULACIONDET, 
                                    E.CODEVALUACION, 
                                    E.ESTADO, 
                                    E.FECHAINI, 
                                    E.FECHAFIN, 
                                    E.FECHACIERRE, 
                                    EM.CODEMPLEADO, 
                                    VT.NUMVINCULACION, ";
                    // The first branch uses the plain dependency. The other uses
                    // CODDEPENDENCIAENCARGO when it is set and CODDEPENDENCIA otherwise. Both
                    // resolve dependencia through dependenciagobiernaxtipo_freo with argument 4
                    // and fall back to the raw value.
                    if (bEsAdminPeriodoPrueba)
                    {
                        cmd.CommandText += @"
                                    vd.CODDEPENDENCIA, 
                                    vd.CODCIUDADUBICACIONLABORAL, 
                                    case when " + Motor.Sql.Owner() + @"dependenciagobiernaxtipo_freo (vd.coddependencia, 4) is not null then " + Motor.Sql.Owner() + @"dependenciagobiernaxtipo_freo (vd.coddependencia, 4) else vd.coddependencia end dependencia, ";
                    }
                    else
                    {
                        cmd.CommandText += @"
                                    (CASE WHEN VD.CODDEPENDENCIAENCARGO IS NULL THEN VD.CODDEPENDENCIA ELSE VD.CODDEPENDENCIAENCARGO END) CODDEPENDENCIA, 
                                    vd.CODCIUDADUBICACIONLABORAL, 
                                    case when " + Motor.Sql.Owner() + @"dependenciagobiernaxtipo_freo (CASE WHEN VD.CODDEPENDENCIAENCARGO IS NULL THEN VD.CODDEPENDENCIA ELSE VD.CODDEPENDENCIAENCARGO END, 4) is not null then " + Motor.Sql.Owner() + @"dependenciagobiernaxtipo_freo (CASE WHEN VD.CODDEPENDENCIAENCARGO IS NULL THEN VD.CODDEPENDENCIA ELSE VD.CODDEPENDENCIAENCARGO END, 4) else CASE WHEN VD.CODDEPENDENCIAENCARGO IS NULL THEN VD.CODDEPENDENCIA ELSE VD.CODDEPENDENCIAENCARGO END end dependencia, ";
                    }

                    // When bEsAdminPeriodoPrueba is true and dTiempoServicio is positive,
                    // diasevaluados is the literal dTiempoServicio, for example 90. In every other
                    // case it is computed from the later of the hire date and the evaluation
                    // start. The window reads "vd.fechaini >= E.FECHAINI" with an end on or before
                    // e.fechafin in the period-of-trial case, and "vd.fechaini <= E.FECHAINI" with
                    // an end on or after e.fechaini otherwise.
                    cmd.CommandText += " " + Motor.Sql.Owner() + @"DiferenciaDias_FRCL(VT.fechaingresoempresa, e.fechafin, 1) dias, 
                                    " + ((bEsAdminPeriodoPrueba && dTiempoServicio > 0) ? dTiempoServicio.ToString() : "case when VT.fechaingresoempresa > e.fechaini then " + Motor.Sql.Owner() + "DiferenciaDias_FRCL(VT.fechaingresoempresa, e.fechafin, 1)+1 else  " + Motor.Sql.Owner() + "DiferenciaDias_FRCL(e.fechaini, e.fechafin, 1) + 1 end") + @" diasevaluados,
                                    VD.FECHAINI FechaIniVD
                            FROM vinculaciondet_tpp vd 
                            INNER JOIN cargoempresa_tpp ce ON ce.CODCARGOEMPRESA = VD.CODCARGOEMPRESA 
                            INNER JOIN CARGO_TPP C ON C.CODCARGO = ce.CODCARGO 
                            INNER JOIN evaluacion_ted E ON E.CODEVALUACION = " + Motor.CrearParam(cmd, "CodEvaluacion", CodEvaluacion) + @"
                            INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = vd.CODEMPLEADO 
                            INNER JOIN vinculacion_tpp VT ON VT.NUMVINCULACION = vd.NUMVINCULACION 
                            WHERE  vd.tiporeg in (1,2) 
                                   AND EM.ACTIVO = 'S' 
                                   AND vd.fechaini " + (bEsAdminPeriodoPrueba ? ">" : "<") + @"= E.FECHAINI 
                                   AND (vd.fechafin IS NULL OR vd.fechafin " + (bEsAdminPeriodoPrueba ? "<= e.fechafin" : ">= e.fechaini") + @") 
                                   AND NOT EXISTS ( select '0' 
                                                    from evaluacionempleado2_ted ee  
                                                    where ee.codevaluacion = E.CODEVALUACION  and 
                                                          ee.codempleado = vd.codempleado and 
                                                          ee.secuencia = 1) ";

                    // The list is turned into one parameter per item by CrearParamLista.
                    if (sNivelContratacionLista != "")
                    {
                        cmd.CommandText += @"
                                    AND vd.codnivelcontratacion IN (" + CrearParamLista(cmd, "NivelContratacion", sNivelContratacionLista) + ") ";
                    }

                    if (sCargoTipoLista != "")
                    {
                        cmd.CommandText += @"
                                    AND c.codcargotipo IN (" + CrearParamLista(cmd, "CargoTipo", sCargoTipoLista) + ") ";
                    }

                    // The service-days filter here counts from VD.FECHAINI, not from the hire
                    // date, and Motor.Sql.ConvNumber wraps its parameter.
                    if (dTiempoServicio > 0)
                    {
                        cmd.CommandText += @"
                                    AND " + Motor.Sql.Owner() + "DiferenciaDias_FRCL (VD.FECHAINI, e.fechafin, 1)  >=" + Motor.Sql.ConvNumber(Motor.CrearParam(cmd, "tiempoServicio", dTiempoServicio));
                    }

                    // CODESQUEMA has no table alias in this clause.
                    if (sCodEsquemaLista != "")
                        cmd.CommandText = cmd.CommandText + "     AND CODESQUEMA IN (" + CrearParamLista(cmd, "CodEsquema", sCodEsquemaLista) + ") ";

                    // The configured text is added as written, with no parameters, and only when
                    // it is not empty.
                    if (strExSituacionLaboral != "")
                        cmd.CommandText = cmd.CommandText + "     AND vd.CODSITUACIONLABORAL IN (" + strExSituacionLaboral + ") ";
                    

                    cmd.CommandText += @"
                                ORDER BY codempleado";

                    Motor.CargarDatos(dtEmpleadosEvaluacion, cmd);

                    return dtEmpleadosEvaluacion;
                }
            }
        }

        /// <summary>
        /// Finds the holders of a responsible-type position in a dependency at fechaCorte. It joins
        /// two branches with UNION ALL: one on the acting assignment columns (CodEncargo,
        /// coddependenciaencargo) and one on the regular assignment columns. A person can appear in
        /// both branches.
        /// </summary>
        public DataTable ObetenerResponsable(string codDependencia, DateTime fechaCorte)
        {
            DataTable dtResponsable = new DataTable();
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    // Configuration entry 1107 supplies the list of codcargo values that count as
                    // responsible, spliced into both IN clauses.
                    string sCargoResponsable = Motor.LeerConfiguracion(1107, "");

                    // Each parameter is created once with CrearParam and later referred to by
                    // Motor.NombreParam, so the two branches share the same fechaCorte and
                    // CodDependencia values. The dependency matches either directly or through
                    // dependenciagobiernaxtipo_freo with argument 1.
                    cmd.CommandText = "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet,         vd.CodEncargo codcargoempresa, ce.cargoempresa, vd.coddependenciaencargo coddependencia, d.dependencia   FROM vinculaciondet_tpp vd, cargoempresa_tpp ce, dependencia_teo d   WHERE vd.codencargo = ce.codcargoempresa    AND vd.coddependenciaencargo = d.coddependencia     AND vd.fechaini <= " + Motor.CrearParam(cmd, "fechaCorte", fechaCorte) +
                        "    AND (vd.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd.fechafin IS NULL)     AND ( vd.coddependenciaencargo =  " + Motor.CrearParam(cmd, "CodDependencia", codDependencia) + "    OR vd.coddependenciaencargo =  dependenciagobiernaxtipo_freo (" + Motor.NombreParam("CodDependencia") + ", 1)  )    AND EXISTS (            SELECT ce.codcargoempresa              FROM cargoempresa_tpp ce             WHERE ce.codcargoempresa = vd.codencargo               AND codcargo IN ( " + sCargoResponsable + " )) UNION ALL " +
                        "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet,       vd.codcargoempresa, ce.cargoempresa, vd.coddependencia, d.dependencia   FROM vinculaciondet_tpp vd, cargoempresa_tpp ce, dependencia_teo d " +
                        "WHERE vd.codcargoempresa = ce.codcargoempresa   AND vd.coddependencia = d.coddependencia   AND vd.fechaini <= " + Motor.NombreParam("fechaCorte") + "   AND (vd.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd.fechafin IS NULL)   AND ( vd.coddependencia =  " + Motor.NombreParam("CodDependencia") + "   OR vd.coddependencia =  " + Motor.Sql.Owner() + "dependenciagobiernaxtipo_freo (" + Motor.NombreParam("CodDependencia") + ", 1)    )   AND EXISTS (          SELECT ce.codcargoempresa            FROM cargoempresa_tpp ce           WHERE ce.codcargoempresa = vd.codcargoempresa             AND codcargo IN (" + sCargoResponsable + "))";

                    Motor.CargarDatos(dtResponsable, cmd);

                    return dtResponsable;
                }
            }
        }

        /// <summary>
        /// Like ObetenerResponsable but with four branches, restricted by the situacion laboral
        /// list from entry 6082. The first two branches use the responsible list from entry 1107
        /// and dependenciagobiernaxtipo_freo with argument 1. The last two use argument 2 and the
        /// positions whose CODCARGOEMPRESA is flagged ESJEFEINMEDIATO = 'S'.
        /// </summary>
        public DataTable ObetenerResponsableAdministrativo(string sDependencia, object oFechaIni, object oFechaFin)
        {
            DataTable dtResponsable = new DataTable();
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    // Both configuration texts are spliced into every branch, so all four parts
                    // share the same responsible list and the same situacion laboral list.
                    string sCargoResponsable = Motor.LeerConfiguracion(1107, "");

                    string strExSituacionLaboral = Motor.LeerConfiguracion(6082, "");

                    // FechaIni and Dependencia are declared here without values, and NombreParam
                    // reuses them in later branches. The values are assigned after the text is
                    // built.
                    cmd.CommandText =
                    "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, vd.CodEncargo codcargoempresa, ce.cargoempresa, vd.coddependenciaencargo coddependencia, d.dependencia " +
                    "FROM vinculaciondet_tpp vd, cargoempresa_tpp ce, dependencia_teo d " +
                    "WHERE vd.codencargo = ce.codcargoempresa " +
                    "AND vd.coddependenciaencargo = d.coddependencia " +
                    "AND vd.fechaini <= " + Motor.CrearParam(cmd, "FechaIni", DbType.DateTime) + " " +
                    "AND (vd.fechafin >= " + Motor.NombreParam("FechaIni") + " OR vd.fechafin IS NULL) " +
                    "AND (vd.coddependenciaencargo = " + Motor.CrearParam(cmd, "Dependencia") + " OR vd.coddependenciaencargo = " + Motor.Sql.Owner() + "dependenciagobiernaxtipo_freo(" + Motor.NombreParam("Dependencia") + ", 1)) " +
                    "AND EXISTS ( SELECT ce.codcargoempresa FROM cargoempresa_tpp ce WHERE ce.codcargoempresa = vd.codencargo AND codcargo IN (" + sCargoResponsable + ") ) " + 
                    "AND vd.CODSITUACIONLABORAL in (" + strExSituacionLaboral + ") " +
                    "UNION ALL " +
                    "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, vd.codcargoempresa, ce.cargoempresa, vd.coddependencia, d.dependencia " +
                    "FROM vinculaciondet_tpp vd, cargoempresa_tpp ce, dependencia_teo d " +
                    "WHERE vd.codcargoempresa = ce.codcargoempresa " +
                    "AND vd.coddependencia = d.coddependencia " +
                    "AND vd.fechaini <= " + Motor.NombreParam("FechaIni") + " " +
                    "AND(vd.fechafin >= " + Motor.NombreParam("FechaIni") + " OR vd.fechafin IS NULL) " +
                    "AND(vd.coddependencia = " + Motor.NombreParam("Dependencia") + "   OR vd.coddependencia = " + Motor.Sql.Owner() + "dependenciagobiernaxtipo_freo(" + Motor.NombreParam("Dependencia") + ", 1)) " +
                    "AND EXISTS ( SELECT ce.codcargoempresa FROM cargoempresa_tpp ce WHERE ce.codcargoempresa = vd.codcargoempresa AND codcargo IN (" + sCargoResponsable + "))" +
                    "AND vd.CODSITUACIONLABORAL in (" + strExSituacionLaboral + ") " +
                    "UNION ALL " +
                    "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, vd.codcargoempresa, ce.cargoempresa, vd.coddependencia, d.dependencia " +
                    "FROM vinculaciondet_tpp vd, cargoempresa_tpp ce, dependencia_teo d " +
                    "WHERE vd.codcargoempresa = ce.codcargoempresa " +
                    "AND vd.coddependencia = d.coddependencia " +
                    "AND vd.fechaini <= " + Motor.NombreParam("FechaIni") + " " +
                    "AND(vd.fechafin >= " + Motor.NombreParam("FechaIni") + " OR vd.fechafin IS NULL) " +
                    "AND(vd.coddependencia = " + Motor.NombreParam("Dependencia") + "   OR vd.coddependencia = " + Motor.Sql.Owner() + "dependenciagobiernaxtipo_freo(" + Motor.NombreParam("Dependencia") + ", 2)) " +
                    "AND EXISTS ( SELECT ce.codcargoempresa FROM cargoempresa_tpp ce WHERE ce.codcargoempresa = vd.codcargoempresa AND codcargo IN(SELECT  CODCARGOEMPRESA FROM CARGOEMPRESA_TPP WHERE ESJEFEINMEDIATO = 'S') ) " +
                    "AND vd.CODSITUACIONLABORAL in (" + strExSituacionLaboral + ") " +
                    "UNION ALL " +
                    "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, vd.codencargo codcargoempresa, ce.cargoempresa, vd.coddependencia, d.dependencia " +
                    " FROM vinculaciondet_tpp vd, cargoempresa_tpp ce, dependencia_teo d " +
                    "WHERE vd.codcargoempresa = ce.codcargoempresa " +
                    "AND vd.coddependencia = d.coddependencia " +
                    "AND vd.fechaini <= " + Motor.NombreParam("FechaIni") + " " +
                    "AND(vd.fechafin >= " + Motor.NombreParam("FechaIni") + " OR vd.fechafin IS NULL) " +
                    "AND(vd.coddependenciaencargo = " + Motor.NombreParam("Dependencia") + "  OR vd.coddependenciaencargo =  " + Motor.Sql.Owner() + "dependenciagobiernaxtipo_freo(" + Motor.NombreParam("Dependencia") + ", 2)) " +
                    "AND EXISTS ( SELECT ce.codcargoempresa FROM cargoempresa_tpp ce WHERE ce.codcargoempresa = vd.codencargo AND codcargo IN(SELECT  CODCARGOEMPRESA FROM CARGOEMPRESA_TPP WHERE ESJEFEINMEDIATO = 'S') )" +
                    "AND vd.CODSITUACIONLABORAL in (" + strExSituacionLaboral + ") ";

                    // The parameters were created empty while the text was built, so they are
                    // filled here, just before loading.
                    Motor.ValorParam(cmd, "Dependencia", sDependencia);
                    Motor.ValorParam(cmd, "FechaIni", oFechaIni);
                    Motor.CargarDatos(dtResponsable, cmd);

                    return dtResponsable;
                }
            }
        }

        /// <summary>
        /// Returns CODCIUDADUBICACIONLABORAL for one employment detail row, or "" through the
        /// scalar fallback. It runs on the shared cnBD.
        /// </summary>
        public string ObtenerCiudad(string sNumVinculacion, string sVinculacionDet)
        {
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = "SELECT CODCIUDADUBICACIONLABORAL " +
            "FROM VINCULACIONDET_TPP " +
            "WHERE NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion", sNumVinculacion) +
            " AND VINCULACIONDET = " + Motor.CrearParam(cmd, "VinculacionDet", sVinculacionDet);

            return Motor.LeerEscalar(cmd, "").ToString();
        }

        /// <summary>
        /// True when the position's codcargo is in the responsible list from configuration entry
        /// 1107, that is, when the query returns any non-empty value.
        /// </summary>
        public bool CargoEmpresaEsResponsable(string codCargoEmpresa)
        {
            string sCargoResponsable = Motor.LeerConfiguracion(1107, "");
            var Retorno = "";

            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    // The position code is a parameter, and the configured list is spliced in as
                    // written.
                    cmd.CommandText = " SELECT 'X' FROM CARGOEMPRESA_TPP WHERE CODCARGOEMPRESA = " + Motor.CrearParam(cmd, "codCargoEmpresa", codCargoEmpresa) + " AND CODCARGO IN (" + sCargoResponsable + ")";
                    Retorno = Motor.LeerEscalar(cmd, "").ToString();

                    if (Retorno != "")
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the distinct field names configured for a position in CARGOEMPRESANIVEL_TEO,
        /// sorted by CAMPO in descending order.
        /// </summary>
        public DataTable ConsultarCampoCargoEmpresaNivel(string sCargoEmpresa)
        {
            DataTable dtCampoCargoEmpresaNivel = new DataTable();
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "SELECT DISTINCT CODCARGOEMPRESA, CAMPO " +
                    " FROM CARGOEMPRESANIVEL_TEO " +
                    " WHERE CODCARGOEMPRESA = " + Motor.CrearParam(cmd, "CargoEmpresa", sCargoEmpresa) +
                    " ORDER BY CAMPO DESC";

                    Motor.CargarDatos(dtCampoCargoEmpresaNivel, cmd);

                    return dtCampoCargoEmpresaNivel;
                }
            }
        }

        /// <summary>
        /// Reads one named column of an employment detail row. A name that fails
        /// EsNombreCampoValido returns "" without running any query, and so does a missing row,
        /// through the scalar fallback.
        /// </summary>
        public string ObtenerValorCampoVinculacionDet(string sNumVinculacion, string sVinculacionDet, string sCampo)
        {
            if (!EsNombreCampoValido(sCampo))
                return "";

            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = "SELECT " + sCampo + " FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion", sNumVinculacion) +
            " AND VINCULACIONDET = " + Motor.CrearParam(cmd, "VinculacionDet", sVinculacionDet);

            return Motor.LeerEscalar(cmd, "").ToString();
        }

        /// <summary>
        /// Returns the NIVEL configured for a position, field and value, or -1 when nothing
        /// matches. The SQL upper-cases the stored CAMPO but not sCampo, so only an upper-case
        /// sCampo can match.
        /// </summary>
        public int DefinirNivelCargoEmpresa(string sCargoEmpresa, string sCampo, string sValorCampo)
        {
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "SELECT NIVEL " +
                    "   FROM CARGOEMPRESANIVEL_TEO " +
                    "  WHERE CODCARGOEMPRESA = " + Motor.CrearParam(cmd, "CargoEmpresa", sCargoEmpresa) +
                    "    AND upper(CAMPO) = " + Motor.CrearParam(cmd, "Campo", sCampo) +
                    "    AND VALOR = " + Motor.CrearParam(cmd, "ValorCampo", sValorCampo);

                    // The fallback -1 goes through int.Parse along with real results, so a
                    // non-integer NIVEL throws FormatException.
                    return int.Parse(Motor.LeerEscalar(cmd, -1).ToString());
                }
            }
        }

        /// <summary>
        /// Deletes every EvaluacionEmpleado2_TED row of the evaluation and returns the number of
        /// rows affected. The trail entry uses entity "ReversarEvaluacion" and action "E".
        /// </summary>
        public int EliminarEvaluacionEmpleado2(decimal dCodEvaluacion)
        {
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    string sValoresAuditoria = " CodEvaluacion=" + dCodEvaluacion.ToString();

                    cmd.CommandText = "delete from evaluacionempleado2_ted     where codevaluacion = " + Motor.CrearParam(cmd, "CodEvaluacion", dCodEvaluacion);
                    int iResultado = Motor.EjecutarNoQuery(cmd);

                    //Pista Revision Despues
                    sValoresAuditoria += "ReversarEvaluacion " + dCodEvaluacion.ToString() + " resultado: " + iResultado.ToString();
                    // The text has no separator after the code. For example, code 5 with 12 rows
                    // gives " CodEvaluacion=5ReversarEvaluacion 5 resultado: 12".
                    Motor.Auditoria.Pista(dCodEvaluacion, "ED", "ReversarEvaluacion", "E", sValoresAuditoria);

                    return iResultado;
                }
            }
        }

        /// <summary>
        /// Deletes every EvaluacionEmpleado3_TED row of the evaluation and returns the number of
        /// rows affected. The trail gets a description of the mass delete and the row count instead
        /// of per-row values.
        /// </summary>
        public int EliminarEvaluacionEmpleado3(decimal dCodEvaluacion)
        {
            using (IDbConnection cnn = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "DELETE FROM EvaluacionEmpleado3_TED WHERE codevaluacion = " +
                                          Motor.CrearParam(cmd, "CodEvaluacion", dCodEvaluacion);
                    int iResultado = Motor.EjecutarNoQuery(cmd);

                    // The before side describes the target table and condition, and the after side
                    // adds the operation name and FilasAfectadas. For example, 7 deleted rows are
                    // logged as "FilasAfectadas=7".
                    string Operacion = AuditKvp(("Tabla", "EvaluacionEmpleado3_TED"),
                        ("Condicion", $"codevaluacion={dCodEvaluacion}"));
                    string NuevoValor = AuditKvp(("Operacion", "DELETE MASIVO"), ("Tabla", "EvaluacionEmpleado3_TED")
                        , ("Condicion", $"codevaluacion={dCodEvaluacion}"), ("FilasAfectadas", iResultado)
                    );
                    Motor.Auditoria.Pista(dCodEvaluacion, "ED", "ReversarEvaluacion", "D", NuevoValor,
                        Operacion);

                    return iResultado;
                }
            }
        }

        /// <summary>
        /// True when another header with the same class and type has a FechaIni in the given year.
        /// The default codEvaluacion 0 excludes only a row whose code is 0.
        /// </summary>
        public bool ExisteEvaluacionXAnio(decimal codEvaluacionClase, decimal codEvaluacionTipo, int anio, decimal codEvaluacion = 0)
        {
            // Motor.LeerEscalar runs the text on its own command, so the shared dcSel keeps its
            // text and parameters for Seleccionar.
            string sqlAnio = "SELECT 1 FROM Evaluacion_TED WHERE codevaluacionclase = " + codEvaluacionClase.ToString() + " AND codevaluaciontipo = " + codEvaluacionTipo.ToString() + " AND codEvaluacion <> " + codEvaluacion.ToString() + " AND " + Motor.Sql.Year("fechaIni") + " = " + anio.ToString();

            // The scalar is 1 when a row exists and the fallback 0 otherwise. Convert.ToInt32
            // followed by Convert.ToBoolean maps these to true and false.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(sqlAnio, 0)));
        }

        /// <summary>
        /// Consulta si ya existe una evaluación para un periodo de tiempo determinado
        /// </summary>
        public Evaluacion_MED ExisteEvaluacionxPeriodo(decimal codEvaluacionClase, decimal codEvaluacionTipo, DateTime fechaIni, DateTime fechaFin, decimal codEvaluacion)
        {
            // Returns the first other header of the same class and type whose range overlaps the
            // given one, or null if there is none. Both comparisons are inclusive, so a period
            // from day 1 to day 15 and one from day 15 to day 30 count as overlapping.
            using (BDContextoEvaluacionDesempeno bD = new BDContextoEvaluacionDesempeno(Motor))
            {
                Evaluacion_MED evaluacion = bD.Evaluacion_MED.Where(x =>  x.CODEVALUACIONTIPO == codEvaluacionTipo && x.CODEVALUACIONCLASE == codEvaluacionClase 
                                                                                    && x.CODEVALUACION != codEvaluacion
                                                                                    && x.FECHAINI <= fechaFin 
                                                                                    && x .FECHAFIN >= fechaIni).FirstOrDefault();
                return evaluacion;
            }
        }

        /// <summary>
        /// Returns the header with that code, or null. The context is disposed before the entity is
        /// returned.
        /// </summary>
        public Evaluacion_MED SeleccionarModelo(decimal codEvaluacion)
        {
            using (BDContextoEvaluacionDesempeno bD = new BDContextoEvaluacionDesempeno(Motor))
            {
                Evaluacion_MED evaluacion = bD.Evaluacion_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion );
                return evaluacion;
            }
        }

        /// <summary>
        /// Variant of the entity update that also copies FECHASEGUIMIENTO4 and skips
        /// FECHACALIFICACION2. It checks the update permission and matches on code, type and class,
        /// but writes no audit entry.
        /// </summary>
        public void ActualizarTipoRamaJudicial(Evaluacion_MED evaluacion_MED)
        {
            Motor.Seguridad.Permiso("Evaluacion_TED", "U");
            using (BDContextoEvaluacionDesempeno bd = new BDContextoEvaluacionDesempeno(Motor))
            {
                // A single tracked query is enough here, because no before snapshot is taken for a
                // trail.
                var registro = bd.Evaluacion_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacion_MED.CODEVALUACION && x.CODEVALUACIONTIPO == evaluacion_MED.CODEVALUACIONTIPO && x.CODEVALUACIONCLASE == evaluacion_MED.CODEVALUACIONCLASE);

                if (registro == null)
                    throw new ApplicationException("No se encuentra la Evaluación");

                registro.FECHAINI = evaluacion_MED.FECHAINI;
                registro.FECHAFIN = evaluacion_MED.FECHAFIN;
                registro.FECHACIERRE = evaluacion_MED.FECHACIERRE;
                registro.FECHACONCERTACION = evaluacion_MED.FECHACONCERTACION;
                registro.FECHASEGUIMIENTO1 = evaluacion_MED.FECHASEGUIMIENTO1;
                registro.FECHASEGUIMIENTO2 = evaluacion_MED.FECHASEGUIMIENTO2;
                registro.FECHASEGUIMIENTO3 = evaluacion_MED.FECHASEGUIMIENTO3;
                registro.FECHASEGUIMIENTO4 = evaluacion_MED.FECHASEGUIMIENTO4;
                registro.FECHACALIFICACION = evaluacion_MED.FECHACALIFICACION;


                registro.OBS = evaluacion_MED.OBS;
                registro.ESTADO = evaluacion_MED.ESTADO;
                registro.ESVERSIONANTERIOR = evaluacion_MED.ESVERSIONANTERIOR;
                registro.EVALUACION = evaluacion_MED.EVALUACION;

                bd.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the RamaJudicialConfiguracion_MED row for a class and type, or null when there
        /// is none.
        /// </summary>
        public RamaJudicialConfiguracion_MED SeleccionarModeloRamaJudicial(decimal codEvaluacionClase, decimal codEvaluacionTipo )
        {
            using (BDContextoEvaluacionDesempeno bD = new BDContextoEvaluacionDesempeno(Motor))
            {
                RamaJudicialConfiguracion_MED evaluacion = bD.RamaJudicialConfiguracion_MED.FirstOrDefault(x => x.CODEVALUACIONCLASE == codEvaluacionClase && x.CODEVALUACIONTIPO == codEvaluacionTipo);
                return evaluacion;
            }
        }

        #endregion

        #region Calendario
        /// <summary>
        /// Removes all calendar stages of an evaluation through the shared dcDelCal and logs the
        /// mass delete with the number of rows affected.
        /// </summary>
        public void EliminarPorEvaluacion(decimal codEvaluacion)
        {
            Motor.ValorParam(dcDelCal, "CodEvaluacion", codEvaluacion);
            int iResultado = Motor.EjecutarNoQuery(dcDelCal);
            var Operacion = AuditKvp(("Tabla", "EvaluacionCalendario_TED"), ("Condicion", $"CodEvaluacion={codEvaluacion}"));
            string NuevoValor = AuditKvp(("Operacion", "DELETE MASIVO"), ("Tabla", "EvaluacionCalendario_TED"), ("CodEvaluacion", codEvaluacion), ("FilasAfectadas", iResultado));
            Motor.Auditoria.Pista(codEvaluacion, "ED", "EvaluacionCalendario", "D", NuevoValor, Operacion);
        }

        /// <summary>
        /// Inserts one calendar stage. This overload shares its name with the header inserts and is
        /// told apart by its five-parameter signature. The audit is written after the insert
        /// succeeds.
        /// </summary>
        public void Insertar(decimal codEvaluacion, decimal codEtapa, DateTime fechaInicio, DateTime fechaFin, DateTime fechaLimite)
        {
            Motor.ValorParam(dcInsCal, "CodEvaluacion", codEvaluacion);
            Motor.ValorParam(dcInsCal, "CodEtapa", codEtapa);
            Motor.ValorParam(dcInsCal, "FechaInicio", fechaInicio);
            Motor.ValorParam(dcInsCal, "FechaFin", fechaFin);
            Motor.ValorParam(dcInsCal, "FechaLimite", fechaLimite);

            Motor.EjecutarNoQuery(dcInsCal);

            var sValoresAuditoria = AuditKvp(("CodEvaluacion", codEvaluacion), ("CodEtapa", codEtapa), ("FechaInicio", fechaInicio), ("FechaFin", fechaFin), ("FechaLimite", fechaLimite));
            Motor.Auditoria.Pista(codEvaluacion, "ED", "EvaluacionCalendario", "I", sValoresAuditoria);
        }

        /// <summary>
        /// Loads the calendar of one evaluation, with stage names, into dsCalendario for
        /// DataSourceCalendario. The read is logged with action "S".
        /// </summary>
        public void SeleccionarPorEvaluacion(decimal codEvaluacion)
        {
            string sValoresAuditoria = " CodEvaluacion=" + codEvaluacion.ToString();
            Motor.ValorParam(dcSelCal, "CodEvaluacion", codEvaluacion);

            Motor.CargarDatos(dsCalendario, daDatosCal, "EvaluacionCalendario_TED");

            Motor.Auditoria.Pista(codEvaluacion, "ED", "EvaluacionCalendario", "S", sValoresAuditoria);
        }
        #endregion

        #region Auditoria
        //De EvaluacionBD
        private string AuditJson(object obj)
        {
            // A null object gives "". If the JSON serializer throws, the object's ToString text is
            // logged instead, so building an audit entry never stops a write that has already been
            // saved.
            if (obj == null) return "";
            try { return Motor.Auditoria.SerializarObjetoJson(obj); }
            catch { return obj.ToString(); }
        }
        
        /// <summary>
        /// Joins pairs as "Campo=Valor" separated by "; ", writing NULL for null or DBNull. For
        /// example, (("A", 1), ("B", DBNull.Value)) gives "A=1; B=NULL".
        /// </summary>
        private string AuditKvp(params (string Campo, object Valor)[] values)
            => string.Join("; ", values.Select(v => $"{v.Campo}={(v.Valor == null || v.Valor == DBNull.Value ? "NULL" : v.Valor)}"));
        #endregion

        /// <summary>
        /// Splits a comma list into one parameter per item, named prefijo plus its index.
        /// Surrounding spaces and single quotes are trimmed from each item, and the placeholders
        /// are returned joined by commas. For example, "1, '2',3" with prefix "Grado" creates
        /// Grado0="1", Grado1="2" and Grado2="3". An empty string still yields one parameter
        /// holding "".
        /// </summary>
        private string CrearParamLista(IDbCommand cmd, string prefijo, string lista)
        {
            string[] valores = lista.Split(',');
            string[] nombres = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++)
                nombres[i] = Motor.CrearParam(cmd, prefijo + i.ToString(), valores[i].Trim().Trim('\''));
            return string.Join(",", nombres);
        }

        /// <summary>
        /// Accepts a letter or underscore followed by letters, digits, underscores or dots.
        /// "FechaIni" and "vd.GRADO" pass, while "", "1x" and "Fecha Ini" fail, which limits what
        /// the callers can splice as a column name.
        /// </summary>
        private static bool EsNombreCampoValido(string campo)
        {
            return !string.IsNullOrEmpty(campo) && Regex.IsMatch(campo, @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }
    }
}
