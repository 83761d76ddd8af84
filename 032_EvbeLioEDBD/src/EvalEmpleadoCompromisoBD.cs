/*
 * Reads and writes employee commitment rows in EvalEmpleadoCompromiso_ted, keyed by evaluation,
 * employee, sequence and commitment code, and derives a chain of grading tables from them. The
 * constructor creates commands with fixed SQL and named parameters, all on one shared connection.
 * The CRUD methods only bind values through Motor.ValorParam, run the command and add an entry to
 * Motor.Auditoria. The Insertar* methods and UpdateEvaluacionEmpleado each read rows that earlier
 * steps insert, so callers have to run them in that dependency order, and most branch on the
 * TieneEvaluacionExtraordinaria and TieneEvaluacionPeriodoInferiorAUnAnno results of
 * EvaluacionEmpleado2BD. Most methods catch every exception, print it and fall back to 0, which
 * callers cannot tell apart from a real zero.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Diagnostics;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Descripcion: Implementación del Patron DataSet Basado en una tabla simple
    /// Sistema:Integral. Modulo: Generico
    /// </summary>
    public class EvalEmpleadoCompromisoBD : BaseBD
    {
        /// <summary>
        /// Typed dataset that Seleccionar loads into its "EvalEmpleadoCompromiso" table.
        /// GetDataSource hands out that table, so it shows whatever the last load put there.
        /// </summary>
        private EvalEmpleadoCompromisoDs DSEvalEmpleadoCompromiso;
        /// <summary>
        /// Typed dataset that SeleccionarFiltro loads into its "filtro" table. GetDataSourceFiltro
        /// returns that table.
        /// </summary>
        private EvaluacionEmpleadoCompromisoFiltroDs dsFiltroEvaluacionEmpleado;
        /// <summary>
        /// Insert command built once in the constructor. Like the other dc* fields, it keeps its
        /// SQL and parameter set for the object's whole lifetime, and methods only assign values.
        /// Every name passed to Motor.ValorParam therefore has to match a name given to
        /// Motor.CrearParam when the text was built.
        /// </summary>
        private IDbCommand dcIns;
        /// <summary>
        /// Update used by the 13-argument Actualizar. It sets nine columns by the four-part key and
        /// leaves Observaciones as it was.
        /// </summary>
        private IDbCommand dcUpd;
        /// <summary>
        /// Update used by the 15-argument Actualizar. It sets the same columns as dcUpd plus
        /// CodMotivoAjuste and FechaAjuste.
        /// </summary>
        private IDbCommand dcUpd2;
        /// <summary>
        /// Delete used by Borrar. It removes rows that match all four key columns.
        /// </summary>
        private IDbCommand dcDel;
        /// <summary>
        /// Select used by Seleccionar. It returns all commitments of one evaluation, employee and
        /// sequence.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Scratch DataSet shared by several methods. Get_CodigoCompromiso and Get_EsCalificable
        /// replace it, Get_CalificaionLimite and Dispose set it to null, and
        /// GetNumeroEvidenciasXCompromiso recreates it, fills it and reads its first table. A
        /// method that reads it has to recreate it first.
        /// </summary>
        private DataSet dsFiltro = new DataSet();
        /// <summary>
        /// Select of one commitment by its full key, including CodCompromiso. SeleccionarFiltro
        /// binds its four values.
        /// </summary>
        private IDbCommand dcSel2;
        /// <summary>
        /// Select used by SeleccionarFiltro3. It adds the commitment type text and two correlated
        /// counts per commitment.
        /// </summary>
        private IDbCommand dcSel3;
        /// <summary>
        /// Connection created once in the constructor. Every prepared command and every per-call
        /// command in this class is created on it, and Dispose releases it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter over dcSel, created in the constructor.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Adapter that starts out over dcSel2. Seleccionar and GetNumeroEvidenciasXCompromiso
        /// assign new adapters to this field, and SeleccionarFiltro loads through whatever adapter
        /// the field holds when it runs.
        /// </summary>
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Row count of the last write by Borrar, either Actualizar overload, Insertar or
        /// ActualizaCalificacion. Each of these stores its count here and returns this field, and a
        /// caught exception sets it to 0 before the return.
        /// </summary>
        private int resultado;
        /// <summary>
        /// Upper limit read by Get_CalificaionLimite. It is reset to 0 at the start of each call
        /// and again on failure.
        /// </summary>
        private decimal LimiteCalificacion;
        // /  <summary>
        /// / Constructor
        /// / </summary>
        /// / <param name="MotorBD">Motor de BD</param
        public EvalEmpleadoCompromisoBD(Motor MotorBD)
            : base(MotorBD)
        {
            // The two typed datasets are created before any command, so GetDataSource and
            // GetDataSourceFiltro have an object to read from right after construction.
            DSEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoDs();
            dsFiltroEvaluacionEmpleado = new EvaluacionEmpleadoCompromisoFiltroDs();
            // A single connection serves the whole object. The seven commands below are all
            // created on it, so they share its open or closed state.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpd2 = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSel2 = Motor.CrearCommand(cnBD);
            dcSel3 = Motor.CrearCommand(cnBD);
            // The adapters are tied to their select commands here. The parameter values they run
            // with are assigned later, by the method that loads data.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daFiltro = Motor.CrearDataAdapter(dcSel2);
            // Fourteen columns and fourteen parameters, listed in the same order. Insertar gives
            // each one a value by name, including Observaciones, which neither update command
            // writes.
            dcIns.CommandText = "insert into EvalEmpleadoCompromiso_ted (" + "CodEvaluacion" + "," + "CodEmpleado" + "," + "Secuencia" + "," + "CodCompromiso" + "," + "CodCompromisoTipo" + "," + "CodAtributo" + "," + "Compromiso" + "," + "EsEstandar" + "," + "Meta" + "," + "FechaMeta" + "," + "Criterios" + "," + "Puntaje" + "," + "Calificacion" + "," + "Observaciones" + ")" + "values (" + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "Secuencia") + "," + Motor.CrearParam(dcIns, "CodCompromiso") + "," + Motor.CrearParam(dcIns, "CodCompromisoTipo") + "," + Motor.CrearParam(dcIns, "CodAtributo") + "," + Motor.CrearParam(dcIns, "Compromiso") + "," + Motor.CrearParam(dcIns, "EsEstandar") + "," + Motor.CrearParam(dcIns, "Meta") + "," + Motor.CrearParam(dcIns, "FechaMeta") + "," + Motor.CrearParam(dcIns, "Criterios") + "," + Motor.CrearParam(dcIns, "Puntaje") + "," + Motor.CrearParam(dcIns, "Calificacion") + "," + Motor.CrearParam(dcIns, "Observaciones") + ")";
            // There is no CodCompromiso condition, so one call can return several commitment rows
            // for the same evaluation, employee and sequence. EsEstandar, CodAtributo, Criterios
            // and Observaciones are not selected.
            dcSel.CommandText = "select CodEvaluacion, CODEMPLEADO, SECUENCIA, CODCOMPROMISO, CODCOMPROMISOTIPO, COMPROMISO, META ,FECHAMETA, PUNTAJE, CALIFICACION from EvalEmpleadoCompromiso_ted " + " where CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion") + " and CODEMPLEADO = " + Motor.CrearParam(dcSel, "CodEmpleado") + " AND SECUENCIA = " + Motor.CrearParam(dcSel, "Secuencia");
            // Compromiso and Meta pass through Motor.Sql.SubStr3 with "0" and "100".
            // NumeroEvidencias counts matching EvalEmpleadoEvidencia_TED rows and
            // NumeroPlanMejoramiento counts PlanMejoramiento_TED rows, both matched on the row's
            // CodCompromiso. Each parameter is created once with CrearParam inside the first
            // subquery and reused through NombreParam, so SeleccionarFiltro3 binds only three
            // values that every occurrence shares.
            dcSel3.CommandText = "select EC.CodEvaluacion,EC.CodEmpleado, EC.Secuencia ,EC.CodCompromiso ,EC.CodCompromisoTipo, " + Motor.Sql.SubStr3("EC.Compromiso", "0", "100") + " Compromiso ,EC.EsEstandar ,EC.CodAtributo, " + Motor.Sql.SubStr3("EC.Meta", "0", "100") + " Meta ,EC.FechaMeta,EC.Criterios ,EC.Puntaje ,EC.Calificacion, CT.CompromisoTipo, " + " (Select count(CodEmpleado) From EvalEmpleadoEvidencia_TED EE Where EE.CodEmpleado = " + Motor.CrearParam(dcSel3, "CodEmpleado") + " And EE.CodEvaluacion = " + Motor.CrearParam(dcSel3, "CodEvaluacion") + " And EE.CodCompromiso = EC.CodCompromiso And EE.Secuencia= " + Motor.CrearParam(dcSel3, "Secuencia") + ") AS NumeroEvidencias, " + " (Select count(CodEmpleado ) From PlanMejoramiento_TED PM Where PM.CodEmpleado = " + Motor.NombreParam("CodEmpleado") + " And PM.CodEvaluacion = " + Motor.NombreParam("CodEvaluacion") + " And PM.CodCompromiso = EC.CodCompromiso And PM.Secuencia = " + Motor.NombreParam("Secuencia") + ") AS NumeroPlanMejoramiento " + " from EvalEmpleadoCompromiso_ted EC Inner Join CompromisoTipo_TED CT On CT.CodCompromisoTipo =  EC.CodCompromisoTipo " + "where CodEvaluacion=" + Motor.NombreParam("CodEvaluacion") + "" + " and CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") + " AND SECUENCIA = " + Motor.NombreParam("Secuencia");
            // The WHERE clause uses the four key columns CodEvaluacion, CodEmpleado, Secuencia and
            // CodCompromiso, so only rows with that exact key change. A key that matches nothing
            // yields a count of 0.
            dcUpd.CommandText = " UPDATE EvalEmpleadoCompromiso_ted SET  " + " CODCOMPROMISOTIPO = " + Motor.CrearParam(dcUpd, "CodCompromisoTipo") + ", " + " CODATRIBUTO = " + Motor.CrearParam(dcUpd, "CodAtributo") + ", " + " COMPROMISO = " + Motor.CrearParam(dcUpd, "Compromiso") + ", " + " ESESTANDAR = " + Motor.CrearParam(dcUpd, "EsEstandar") + ", " + " META = " + Motor.CrearParam(dcUpd, "Meta") + ", " + " FECHAMETA = " + Motor.CrearParam(dcUpd, "FechaMeta") + ", " + " CRITERIOS = " + Motor.CrearParam(dcUpd, "Criterios") + ", " + " PUNTAJE = " + Motor.CrearParam(dcUpd, "Puntaje") + ", " + " CALIFICACION = " + Motor.CrearParam(dcUpd, "Calificacion") + "" + " WHERE  " + " CODEVALUACION = " + Motor.CrearParam(dcUpd, "CodEvaluacion") + " AND" + " CODEMPLEADO = " + Motor.CrearParam(dcUpd, "CodEmpleado") + " AND" + " SECUENCIA = " + Motor.CrearParam(dcUpd, "Secuencia") + " AND" + " CODCOMPROMISO = " + Motor.CrearParam(dcUpd, "CodCompromiso") + "";
            // Identical to dcUpd except that CodMotivoAjuste and FechaAjuste are written in the
            // same statement. Their placeholders are the last two created before the key
            // placeholders.
            dcUpd2.CommandText = " UPDATE EvalEmpleadoCompromiso_ted SET  " + " CODCOMPROMISOTIPO = " + Motor.CrearParam(dcUpd2, "CodCompromisoTipo") + ", " + " CODATRIBUTO = " + Motor.CrearParam(dcUpd2, "CodAtributo") + ", " + " COMPROMISO = " + Motor.CrearParam(dcUpd2, "Compromiso") + ", " + " ESESTANDAR = " + Motor.CrearParam(dcUpd2, "EsEstandar") + ", " + " META = " + Motor.CrearParam(dcUpd2, "Meta") + ", " + " FECHAMETA = " + Motor.CrearParam(dcUpd2, "FechaMeta") + ", " + " CRITERIOS = " + Motor.CrearParam(dcUpd2, "Criterios") + ", " + " PUNTAJE = " + Motor.CrearParam(dcUpd2, "Puntaje") + ", " + " CALIFICACION = " + Motor.CrearParam(dcUpd2, "Calificacion") + ", " + " CodMotivoAjuste = " + Motor.CrearParam(dcUpd2, "CodMotivoAjuste") + ", " + " FechaAjuste = " + Motor.CrearParam(dcUpd2, "FechaAjuste") + "" + " WHERE  " + " CODEVALUACION = " + Motor.CrearParam(dcUpd2, "CodEvaluacion") + " AND" + " CODEMPLEADO = " + Motor.CrearParam(dcUpd2, "CodEmpleado") + " AND" + " SECUENCIA = " + Motor.CrearParam(dcUpd2, "Secuencia") + " AND" + " CODCOMPROMISO = " + Motor.CrearParam(dcUpd2, "CodCompromiso") + "";
            // Removes rows matching all four key columns. Evidence or improvement-plan rows for
            // the same commitment are not part of this statement.
            dcDel.CommandText = " DELETE FROM EvalEmpleadoCompromiso_ted " + " WHERE  CODEVALUACION = " + Motor.CrearParam(dcDel, "CodEvaluacion") + " AND" + " CODEMPLEADO = " + Motor.CrearParam(dcDel, "CodEmpleado") + " AND" + " SECUENCIA = " + Motor.CrearParam(dcDel, "Secuencia") + " AND" + " CODCOMPROMISO = " + Motor.CrearParam(dcDel, "CodCompromiso") + "";
            // Same filter as dcSel plus CodCompromiso. It selects every editable column except
            // Observaciones.
            dcSel2.CommandText = "select CODEVALUACION,CODEMPLEADO, SECUENCIA ,CODCOMPROMISO ,CODCOMPROMISOTIPO,COMPROMISO ,ESESTANDAR ,CODATRIBUTO, META ,FECHAMETA,CRITERIOS ,PUNTAJE ,CALIFICACION " + "from EvalEmpleadoCompromiso_ted " + " where CodEvaluacion=  " + Motor.CrearParam(dcSel2, "CodEvaluacion") + " and CODEMPLEADO = " + Motor.CrearParam(dcSel2, "CodEmpleado") + " and CODCOMPROMISO = " + Motor.CrearParam(dcSel2, "CodCompromiso") + " AND SECUENCIA = " + Motor.CrearParam(dcSel2, "Secuencia");
        }
        /// <summary>
        /// Loads the commitments of one evaluation, employee and sequence into
        /// DSEvalEmpleadoCompromiso. The steps run in order: permission check, bind the three
        /// values on dcSel, build a new adapter over dcSel, load the "EvalEmpleadoCompromiso"
        /// table, then add a read entry to the audit trail. Any exception is printed and swallowed,
        /// so the caller gets no sign of failure.
        /// </summary>
        public void Seleccionar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            try
            {
                // Text used only for the audit entry. It records the evaluation and the employee
                // but not Secuencia.
                string parametros = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString();
                // Runs before any value is bound or query executed, so whatever
                // Motor.Seguridad.PermisoEmpleado does for this employee happens first.
                Motor.Seguridad.PermisoEmpleado(CodEmpleado);
                // The three names match the placeholders the constructor created on dcSel.
                Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "Secuencia", Secuencia);
                // Builds a fresh adapter over dcSel and stores it in the shared daFiltro field.
                // After this call, SeleccionarFiltro loads through an adapter over dcSel rather
                // than dcSel2.
                daFiltro = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(DSEvalEmpleadoCompromiso, daFiltro, "EvalEmpleadoCompromiso");
                // The audit entry (module "ED", operation "S") is written only after the load
                // returns. An exception during the load skips it.
                Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionCompromiso", "S", parametros);
            }
            catch (Exception Ex)
            {
                // The exception text goes to the console and the method returns normally.
                Console.WriteLine(Ex.ToString());
            }
        }
        /// <summary>
        /// Returns a new DataTable from dcSel3 for one evaluation, employee and sequence, with the
        /// type text and the evidence and plan counts for each commitment. There is no try block,
        /// so exceptions from the permission check or the query reach the caller. The audit entry
        /// is written before the query runs, so a failing query still leaves an audit record.
        /// </summary>
        public DataTable SeleccionarFiltro3(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string parametros = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString();
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            // Only three values are bound although each name appears several times in the SQL,
            // because the repeated occurrences were written with NombreParam.
            Motor.ValorParam(dcSel3, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel3, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel3, "Secuencia", Secuencia);
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionCompromiso", "S", parametros);
            // Loads straight from the command rather than through an adapter field, so daFiltro
            // and both datasets are left untouched.
            return Motor.CargarDatos(dcSel3);
        }
        /// <summary>
        /// Loads a single commitment into the "filtro" table of dsFiltroEvaluacionEmpleado. Unlike
        /// the other readers, it runs no permission check and writes no audit entry. The four
        /// values are bound on dcSel2, but the load goes through daFiltro, whose command depends on
        /// which methods ran earlier on this object.
        /// </summary>
        public void SeleccionarFiltro(decimal CodEvaluacion, decimal CodEmpleado, decimal CodCompromiso, decimal Secuencia)
        {
            // The names must match dcSel2's placeholders, including CodCompromiso, which dcSel
            // does not have.
            Motor.ValorParam(dcSel2, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel2, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel2, "CodCompromiso", CodCompromiso);
            Motor.ValorParam(dcSel2, "Secuencia", Secuencia);
            // Uses the shared daFiltro field. The constructor points it at dcSel2, and Seleccionar
            // or GetNumeroEvidenciasXCompromiso replace it.
            Motor.CargarDatos(dsFiltroEvaluacionEmpleado, daFiltro, "filtro");
        }
        /// <summary>
        /// Returns the table that SeleccionarFiltro loads. Call SeleccionarFiltro first to have
        /// rows in it.
        /// </summary>
        public DataTable GetDataSourceFiltro
        {
            get { return dsFiltroEvaluacionEmpleado.Tables["filtro"]; }
        }
        /// <summary>
        /// Returns the table that Seleccionar loads into DSEvalEmpleadoCompromiso.
        /// </summary>
        public DataTable GetDataSource
        {
            get { return DSEvalEmpleadoCompromiso.Tables["EvalEmpleadoCompromiso"]; }
        }
        /// <summary>
        /// Descripción : Borra un EvalEmpleadoCompromiso_ted
        /// </summary>
        public int Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso)
        {
            // Deletes one commitment by its four-part key and returns the affected row count from
            // Motor.EjecutarNoQuery. A key with no match returns 0, and so does any exception,
            // which is printed and swallowed. The audit entry with operation "D" is written only
            // after a delete that did not throw.
            try
            {
                // The audit text lists all four key values, for example " CodEvaluacion=3
                // CodEmpleado=120 Secuencia=1 CodCompromiso=2".
                string parametros = " CodEvaluacion=" + CodEvaluacion.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " Secuencia=" + Secuencia.ToString()
                + " CodCompromiso=" + CodCompromiso.ToString();
                // The permission check runs before the key values are bound and before the delete.
                Motor.Seguridad.PermisoEmpleado(CodEmpleado);
                Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcDel, "Secuencia", Secuencia);
                Motor.ValorParam(dcDel, "CodCompromiso", CodCompromiso);
                // The count is stored in the shared resultado field, which the return statement
                // reads back.
                resultado = Motor.EjecutarNoQuery(dcDel);
                // The audit entry is keyed by CodEmpleado under module "ED" and entity
                // "EvaluacionCompromiso".
                Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionCompromiso", "D", parametros);
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                // A failure and "no row matched" both return 0.
                resultado = 0;
            }
            return resultado;
        }
        /// <summary>
        /// Descripción : Actualiza un evalEmpleadoCompromiso_ted
        /// </summary>
        public int Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodCompromisoTipo,
        decimal CodAtributo, string Compromiso, string EsEstandar, string Meta, System.DateTime FechaMeta, string Criterios,
        decimal Puntaje, decimal Calificacion)
        {
            // Rewrites the editable columns of one commitment through dcUpd and returns the
            // affected row count. It returns 0 when no row matches or when an exception is caught.
            // Observaciones is not part of this update, and the audit entry with operation "U" is
            // written only when the update did not throw.
            try
            {
                // ToString is called on each string argument, so a null Compromiso, EsEstandar,
                // Meta or Criterios throws here. That happens before the permission check, and the
                // method then returns 0 through the catch.
                string parametros = " CodEvaluacion=" + CodEvaluacion.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " Secuencia=" + Secuencia.ToString()
                + " CodComrpomiso=" + CodCompromiso.ToString()
                + " CodAtributo=" + CodAtributo.ToString()
                + " Compromiso=" + Compromiso.ToString()
                + " EsEstandar=" + EsEstandar.ToString()
                + "Meta=" + Meta.ToString()
                + "FechaMeta=" + FechaMeta.ToString()
                + "Criterios=" + Criterios.ToString()
                + "Puntaje=" + Puntaje.ToString()
                + " Calificacion=" + Calificacion.ToString();
                // Permission check for the employee, before any value is bound.
                Motor.Seguridad.PermisoEmpleado(CodEmpleado);
                // The four key values pick the row; the other nine values are the new column
                // contents.
                Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
                Motor.ValorParam(dcUpd, "CodCompromiso", CodCompromiso);
                Motor.ValorParam(dcUpd, "CodCompromisoTipo", CodCompromisoTipo);
                Motor.ValorParam(dcUpd, "CodAtributo", CodAtributo);
                Motor.ValorParam(dcUpd, "Compromiso", Compromiso);
                Motor.ValorParam(dcUpd, "EsEstandar", EsEstandar);
                Motor.ValorParam(dcUpd, "Meta", Meta);
                Motor.ValorParam(dcUpd, "FechaMeta", FechaMeta);
                Motor.ValorParam(dcUpd, "Criterios", Criterios);
                Motor.ValorParam(dcUpd, "Puntaje", Puntaje);
                Motor.ValorParam(dcUpd, "Calificacion", Calificacion);
                // EjecutarNoQuery's count becomes the return value through resultado. If several
                // rows shared the key, the count would be above 1.
                resultado = Motor.EjecutarNoQuery(dcUpd);
                // Same module, entity and employee key as Borrar, with operation "U".
                Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionCompromiso", "U", parametros);
            }
            catch (Exception Ex)
            {
                // The exception text goes to the console, and the count reported to the caller
                // becomes 0.
                Console.WriteLine(Ex.ToString());
                resultado = 0;
            }
            return resultado;
        }
        /// <summary>
        /// Descripción : Actualiza un evalEmpleadoCompromiso_ted
        /// </summary>
        public int Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodCompromisoTipo,
        decimal CodAtributo, string Compromiso, string EsEstandar, string Meta, System.DateTime FechaMeta, string Criterios,
        decimal Puntaje, decimal Calificacion, decimal dCodMotivoAjuste, object oFechaAjuste)
        {
            // Same as the 13-argument overload, but it runs dcUpd2, which also writes
            // CodMotivoAjuste and FechaAjuste. oFechaAjuste is typed as object and is also
            // converted with ToString for the audit text, so a null there throws before the update
            // and the method returns 0.
            try
            {
                // The audit text adds both adjustment values after the columns the other overload
                // logs.
                string parametros = " CodEvaluacion=" + CodEvaluacion.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " Secuencia=" + Secuencia.ToString()
                + " CodComrpomiso=" + CodCompromiso.ToString()
                + " CodAtributo=" + CodAtributo.ToString()
                + " Compromiso=" + Compromiso.ToString()
                + " EsEstandar=" + EsEstandar.ToString()
                + "Meta=" + Meta.ToString()
                + "FechaMeta=" + FechaMeta.ToString()
                + "Criterios=" + Criterios.ToString()
                + "Puntaje=" + Puntaje.ToString()
                + " Calificacion=" + Calificacion.ToString()
                + " CodMotivoAjuste = " + dCodMotivoAjuste.ToString()
                + " FechaAjuste = " + oFechaAjuste.ToString();
                // Permission check before any binding.
                Motor.Seguridad.PermisoEmpleado(CodEmpleado);
                Motor.ValorParam(dcUpd2, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcUpd2, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcUpd2, "Secuencia", Secuencia);
                Motor.ValorParam(dcUpd2, "CodCompromiso", CodCompromiso);
                Motor.ValorParam(dcUpd2, "CodCompromisoTipo", CodCompromisoTipo);
                Motor.ValorParam(dcUpd2, "CodAtributo", CodAtributo);
                Motor.ValorParam(dcUpd2, "Compromiso", Compromiso);
                Motor.ValorParam(dcUpd2, "EsEstandar", EsEstandar);
                Motor.ValorParam(dcUpd2, "Meta", Meta);
                Motor.ValorParam(dcUpd2, "FechaMeta", FechaMeta);
                Motor.ValorParam(dcUpd2, "Criterios", Criterios);
                Motor.ValorParam(dcUpd2, "Puntaje", Puntaje);
                Motor.ValorParam(dcUpd2, "Calificacion", Calificacion);
                // The two adjustment values are bound last; their names match the placeholders
                // created for dcUpd2 in the constructor.
                Motor.ValorParam(dcUpd2, "CodMotivoAjuste", dCodMotivoAjuste);
                // oFechaAjuste goes to ValorParam as it was received; no conversion happens here.
                Motor.ValorParam(dcUpd2, "FechaAjuste", oFechaAjuste);
                // The return value is the affected row count, or 0 from the catch.
                resultado = Motor.EjecutarNoQuery(dcUpd2);
                Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionCompromiso", "U", parametros);
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                resultado = 0;
            }
            return resultado;
        }
        /// <summary>
        /// Descripción : Guarda un nuevo evalEmpleadoCompromiso_ted en la BD
        /// </summary>
        public int Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso, decimal CodCompromisoTipo,
        decimal CodAtributo, string Compromiso, string EsEstandar, string Meta, System.DateTime FechaMeta, string Criterios,
         decimal Puntaje, decimal Calificacion, string Observaciones)
        {
            // Adds one commitment row through dcIns and returns the inserted row count: 1 for a
            // single insert, or 0 if anything throws. A throw can come from a null string argument
            // in the audit text or from the insert itself.
            try
            {
                // ToString is called on every string argument, including Observaciones, so none of
                // them may be null.
                string parametros = " CodEvaluacion=" + CodEvaluacion.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " Secuencia=" + Secuencia.ToString()
                + " CodComrpomiso=" + CodCompromiso.ToString()
                + " CodAtributo=" + CodAtributo.ToString()
                + " Compromiso=" + Compromiso.ToString()
                + " EsEstandar=" + EsEstandar.ToString()
                + "Meta=" + Meta.ToString()
                + " FechaMeta=" + FechaMeta.ToString()
                + "Criterios=" + Criterios.ToString()
                + "Puntaje=" + Puntaje.ToString()
                + "Calificacion=" + Calificacion.ToString()
                + "Observaciones=" + Observaciones.ToString();
                // Permission check before binding.
                Motor.Seguridad.PermisoEmpleado(CodEmpleado);
                Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
                Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcIns, "Secuencia", Secuencia);
                Motor.ValorParam(dcIns, "CodCompromiso", CodCompromiso);
                Motor.ValorParam(dcIns, "CodCompromisoTipo", CodCompromisoTipo);
                Motor.ValorParam(dcIns, "CodAtributo", CodAtributo);
                Motor.ValorParam(dcIns, "Compromiso", Compromiso);
                Motor.ValorParam(dcIns, "EsEstandar", EsEstandar);
                Motor.ValorParam(dcIns, "Meta", Meta);
                Motor.ValorParam(dcIns, "FechaMeta", FechaMeta);
                Motor.ValorParam(dcIns, "Criterios", Criterios);
                Motor.ValorParam(dcIns, "Puntaje", Puntaje);
                Motor.ValorParam(dcIns, "Calificacion", Calificacion);
                // Observaciones is bound only here. Neither update command writes it, so the value
                // inserted now is what this class leaves in the column.
                Motor.ValorParam(dcIns, "Observaciones", Observaciones);
                // The count is stored in resultado and returned from there.
                resultado = Motor.EjecutarNoQuery(dcIns);
                // Unlike Borrar and Actualizar, the audit entry is keyed by CodEvaluacion, uses
                // module "EDCO" and carries operation "I".
                Motor.Auditoria.Pista(CodEvaluacion, "EDCO", "EvaluacionCompromiso", "I", parametros);
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                // A failed insert reports 0 to the caller.
                resultado = 0;
            }
            return resultado;
        }
        /// <summary>
        /// Proposes the next CodCompromiso for an employee in an evaluation as MAX(CodCompromiso) +
        /// 1 over existing rows; with codes 1, 2 and 5 it returns 6. A parsed result of 0 becomes
        /// 1. If the scalar's text does not parse as an int, the exception is only written to debug
        /// output and 0 is returned.
        /// </summary>
        public int Get_CodigoCompromiso(decimal CodEvaluacion, decimal CodEmpleado)
        {
            dsFiltro = new DataSet();
            string sql;
            int CodigoCompromiso = 0;
            try
            {
                // Both keys are written into the SQL text with decimal.ToString rather than as
                // parameters. The query filters on CodEmpleado and CodEvaluacion only, across
                // every sequence.
                sql = " select max(CodCompromiso) + 1 from evalEmpleadocompromiso_ted where CodEmpleado =" + CodEmpleado.ToString() + " and CodEvaluacion = " + CodEvaluacion.ToString();
                // Motor.LeerEscalar returns an object whose text is parsed with int.Parse; a text
                // of "6" gives 6.
                CodigoCompromiso = int.Parse(Motor.LeerEscalar(sql).ToString());
                if (CodigoCompromiso == 0)
                {
                    CodigoCompromiso = 1;
                }
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return CodigoCompromiso;
        }
        /// <summary>
        /// Sums Calificacion over every row of the employee in the evaluation, across all
        /// sequences, because there is no Secuencia condition; rows graded 80, 90 and 70 give 240.
        /// The total is parsed with int.Parse, so it is returned only when its text is a whole
        /// number. Otherwise the exception goes to debug output and 0 is returned.
        /// </summary>
        public decimal Get_MaximaCalificacionSecuencia(decimal CodEvaluacion, decimal CodEmpleado)
        {
            string sql;
            decimal CodigoCompromiso;
            CodigoCompromiso = 0;
            try
            {
                sql = "select SUM(Calificacion) from evalEmpleadocompromiso_ted where CodEmpleado =" + CodEmpleado.ToString() + " and CodEvaluacion = " + CodEvaluacion.ToString();
                // The int result is widened to decimal when stored in the local variable.
                CodigoCompromiso = int.Parse(Motor.LeerEscalar(sql).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return CodigoCompromiso;
        }
        /// <summary>
        /// Sums Puntaje over the commitments of one sequence; weights of 40, 35 and 25 give 100.
        /// Parsing, the debug-output handling of failures and the 0 fallback are the same as in
        /// Get_MaximaCalificacionSecuencia.
        /// </summary>
        public decimal Get_MaximaPuntajeSecuencia(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sql;
            decimal CodigoCompromiso;
            CodigoCompromiso = 0;
            try
            {
                // Here Secuencia is part of the filter, so only one sequence's weights are added.
                sql = "select SUM(Puntaje) from evalEmpleadocompromiso_ted where CodEmpleado =" + CodEmpleado.ToString() + " and CodEvaluacion = " + CodEvaluacion.ToString() + " and Secuencia = " + Secuencia.ToString();
                CodigoCompromiso = int.Parse(Motor.LeerEscalar(sql).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return CodigoCompromiso;
        }
        /// <summary>
        /// Sums CalificacionEvaluacion in evaluacionempleado2_ted over every sequence of the
        /// employee in the evaluation. ActualizaCalificacion writes that column for each sequence,
        /// so sequences with 60 and 25 give 85. Parsing and the 0 fallback are the same as in the
        /// other sum helpers.
        /// </summary>
        public decimal Get_MaximaCalificacionEvaluacion(decimal CodEvaluacion, decimal CodEmpleado)
        {
            string sql;
            decimal CodigoCompromiso;
            CodigoCompromiso = 0;
            try
            {
                sql = "select SUM(CalificacionEvaluacion) from evaluacionempleado2_ted where CodEmpleado =" + CodEmpleado.ToString() + " and CodEvaluacion = " + CodEvaluacion.ToString();
                CodigoCompromiso = int.Parse(Motor.LeerEscalar(sql).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return CodigoCompromiso;
        }
        /// <summary>
        /// Reads EsCalificable from CompromisoTipo_TED. The query compares the argument with
        /// codcompromisotipo, so the argument is a commitment type code. LeerEscalar receives "N"
        /// as its second argument, and the result is returned as its string form. There is no try
        /// block, so errors reach the caller.
        /// </summary>
        public string Get_EsCalificable(int CodigoCompromiso)
        {
            dsFiltro = new DataSet();
            string strEsCalificable = "Select EsCalificable From " + " CompromisoTipo_TED Where codcompromisotipo = " + CodigoCompromiso.ToString();
            string result = Motor.LeerEscalar(strEsCalificable, "N").ToString();
            return result;
        }
        /// <summary>
        /// Descripión: Libera los recursos del objeto
        /// </summary>
        /// <param name="disposing">Verdadero si se llama al método Dispose</param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are disposed only on the Dispose(true) path: first the connection,
            // then dcIns, dcUpd, dcDel and dcSel.
            if (disposing)
            {
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            // References are cleared on both paths. Any method called on this object afterwards
            // finds cnBD and these commands set to null.
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dsFiltro = null;
            // The base class runs its own cleanup last.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Reads LIMITESUPERIOR from CALIFICACIONLIMITE2_TED for a commitment type code; rownum
        /// &lt;= 1 keeps at most one row when several limits exist for that type. The value is
        /// parsed as an int and stored in LimiteCalificacion, and any failure, including a text
        /// that is not a whole number, leaves 0. dsFiltro is set to null on the way out.
        /// </summary>
        public decimal Get_CalificaionLimite(int CodigoCompromiso)
        {
            LimiteCalificacion = 0;
            try
            {
                string sql = " SELECT LIMITESUPERIOR FROM CALIFICACIONLIMITE2_TED where rownum <=1 " + " and CODCOMPROMISOTIPO = " + CodigoCompromiso.ToString();
                // int.Parse accepts only integer text, so a limit stored as "95" reads as 95.
                LimiteCalificacion = int.Parse(Motor.LeerEscalar(sql).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
                LimiteCalificacion = 0;
            }
            // A later method that uses dsFiltro has to recreate it, as
            // GetNumeroEvidenciasXCompromiso does.
            dsFiltro = null;
            return LimiteCalificacion;
        }
        /// <summary>
        /// Counts the evaluacionempleado2_ted rows of the employee in the evaluation whose fechaini
        /// is earlier than the given date and whose CalificacionEvaluacion is still 0; two such
        /// earlier sequences return 2. fechaini arrives as a string and Motor.Sql.Fecha turns it
        /// into the date expression, so its format has to be one that helper accepts. Failures go
        /// to debug output and return 0.
        /// </summary>
        public int ValCalificaEvaluaAnteriores(decimal dCodEvalaucion, decimal dCodEmpleado, string fechaini)
        {
            int valor = 0;
            try
            {
                string sql = "select count(*) from EvaluacionEmpleado2_ted  " + "where codevaluacion  = " + dCodEvalaucion.ToString() + " and fechaini <" + Motor.Sql.Fecha(fechaini) + " and codempleado = " + dCodEmpleado.ToString() + " and CalificacionEvaluacion = 0";
                // The count's text is parsed as an int. The second argument passed to LeerEscalar
                // here is 0.
                valor = int.Parse(Motor.LeerEscalar(sql, 0).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return valor;
        }
        /// <summary>
        /// Computes a sequence's grade from its gradable commitments and stores it with
        /// ActualizaCalificacion. A grade is computed and written only when both the count and the
        /// sum are above 0; otherwise 0 is returned and nothing is stored. Any exception is
        /// printed, and the method returns whatever Calificacion held at that point.
        /// </summary>
        public decimal Get_PromedioCalificacion(decimal dCodEvalaucion,
            decimal dCodEmpleado, decimal dSecuencia, decimal DiasEvaluacion, decimal CalificacionInterna)
        {
            decimal Count;
            Count = 0;
            decimal Sum;
            Sum = 0;
            decimal Calificacion;
            Calificacion = 0;
            try
            {
                // The join to compromisotipo_ted keeps only commitments whose type has
                // escalificable = 'S'. The three keys are written into the text as numbers.
                string sqlC = "select count(a.CALIFICACION) from evalempleadocompromiso_ted a ," +
                        "compromisotipo_ted b " +
                        "where a.codcompromisotipo = b.codcompromisotipo " +
                        " and b.escalificable='S' " +
                        "and a.codevaluacion= " + dCodEvalaucion.ToString() +
                        " and a.codempleado=   " + dCodEmpleado.ToString() +
                        " and a.secuencia =    " + dSecuencia.ToString();
                // COUNT of a column counts its non-NULL values, so Count is 0 when no gradable
                // commitment of the sequence has a grade.
                Count = decimal.Parse(Motor.LeerEscalar(sqlC).ToString());
                string strSQLSum = "select SUM(a.CALIFICACION) from evalempleadocompromiso_ted a ," +
                        "compromisotipo_ted b " +
                        "where a.codcompromisotipo = b.codcompromisotipo " +
                        " and b.escalificable='S' " +
                        "and a.codevaluacion= " + dCodEvalaucion.ToString() +
                        " and a.codempleado=   " + dCodEmpleado.ToString() +
                        " and a.secuencia =    " + dSecuencia.ToString();
                // The sum is parsed as decimal, so fractional grades are kept. It is parsed before
                // the Count check, so both queries always run.
                Sum = decimal.Parse(Motor.LeerEscalar(strSQLSum).ToString());
                if (Count > 0)
                {
                    if (Sum > 0)
                    {
                        // Configuration 1031, read with default "N", chooses the formula. With "N"
                        // the grade is Sum / 180 * DiasEvaluacion + CalificacionInterna, rounded
                        // to 2 decimals: Sum 90, DiasEvaluacion 120 and CalificacionInterna 5 give
                        // 0.5 * 120 + 5 = 65.00. Any other value returns Sum unchanged, without
                        // the days factor or CalificacionInterna.
                        if (Motor.LeerConfiguracion(1031, "N") == "N")
                        {
                            Calificacion = (Sum / 180 * DiasEvaluacion) + CalificacionInterna;
                            // Decimal division can leave long fractions (100 / 180 * 90 comes out
                            // as 50.000…0004), and rounding to two digits gives 50.00.
                            // Decimal.Round rounds midpoints to even by default, so 65.125 becomes
                            // 65.12.
                            Calificacion = Decimal.Round(Calificacion, 2);
                        }
                        else
                            Calificacion = Sum;

                        // The grade is written to CalificacionEvaluacion of the sequence before it
                        // is returned. The returned value is the same whether or not that update
                        // matched a row.
                        int result = ActualizaCalificacion(dCodEvalaucion, dCodEmpleado, dSecuencia, Calificacion);
                        if (result == 1)
                        {

                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // An exception here is written to the console, unlike the debug output used by the
                // neighbouring helpers.
                Console.WriteLine(Ex.ToString());
            }
            return Calificacion;
        }
        /// <summary>
        /// Returns 100 minus the sum of Puntaje over the sequence's gradable commitments, minus
        /// CalificacionInterna; weights totalling 70 with CalificacionInterna 10 give 20. Both
        /// branches give the same number, since with Sum 0 the first formula also reduces to 100 -
        /// CalificacionInterna. Failures are reported through UtilHG.EventoCatch and return 0.
        /// </summary>
        public decimal GetCalificacionMaxima(decimal dCodEvalaucion,
            decimal dCodEmpleado, decimal dSecuencia, decimal CalificacionInterna)
        {
            decimal Sum;
            Sum = 0;
            decimal Calificacion;
            Calificacion = 0;
            try
            {
                // Same gradable-type join as Get_PromedioCalificacion, but over PUNTAJE instead of
                // CALIFICACION.
                string strSQLSum = "select SUM(a.PUNTAJE) from evalempleadocompromiso_ted a ," +
                        "compromisotipo_ted b " +
                        "where a.codcompromisotipo = b.codcompromisotipo " +
                        " and b.escalificable='S' " +
                        "and a.codevaluacion= " + dCodEvalaucion.ToString() +
                        " and a.codempleado=   " + dCodEmpleado.ToString() +
                        " and a.secuencia =    " + dSecuencia.ToString();
                Sum = decimal.Parse(Motor.LeerEscalar(strSQLSum, 0).ToString());
                // A result of 0 takes the second branch; a negative sum would take the first.
                if (Sum != 0)
                {
                    Calificacion = (100 - (Sum + CalificacionInterna));
                }
                else
                {
                    Calificacion = 100 - CalificacionInterna;
                }
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
                UtilHG.EventoCatch(Ex);
                Calificacion = 0;
            }
            return Calificacion;
        }
        /// <summary>
        /// Reads calificacioncontrolinterno for one sequence from evaluacionempleado2_ted, the
        /// column that ActualizarCalControlInterno writes. Failures go through UtilHG.EventoCatch
        /// and return 0, the same value as a stored 0.
        /// </summary>
        public decimal GetCalificacionControlInterno(decimal dCodEvalaucion,
            decimal dCodEmpleado, decimal dSecuencia)
        {
            decimal Calificacion;
            Calificacion = 0;
            try
            {
                string strSQLSum = "select calificacioncontrolinterno from evaluacionempleado2_ted " +
                        "where " +
                        "codevaluacion= " + dCodEvalaucion.ToString() +
                        " and codempleado=   " + dCodEmpleado.ToString() +
                        " and secuencia =    " + dSecuencia.ToString();
                // The value is parsed as decimal, so a stored "7.5" returns 7.5.
                Calificacion = decimal.Parse(Motor.LeerEscalar(strSQLSum).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
                UtilHG.EventoCatch(Ex);
                Calificacion = 0;
            }
            return Calificacion;
        }
        /// <summary>
        /// Reads Puntaje of one commitment in one sequence; the four keys identify the row. A
        /// missing row or an unparsable value ends in the catch, is reported through
        /// UtilHG.EventoCatch and returns 0.
        /// </summary>
        public decimal GetPuntajeCompromiso(decimal dCodEvalaucion,
            decimal dCodEmpleado, decimal dSecuencia, decimal dCodCompromiso)
        {
            decimal Puntaje;
            Puntaje = 0;
            try
            {
                string strSQLSum = "select puntaje from evalempleadocompromiso_ted " +
                        "where " +
                        "codevaluacion= " + dCodEvalaucion.ToString() +
                        " and codempleado=   " + dCodEmpleado.ToString() +
                        " and secuencia =    " + dSecuencia.ToString() +
                        " and codcompromiso =    " + dCodCompromiso.ToString();
                Puntaje = decimal.Parse(Motor.LeerEscalar(strSQLSum).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
                UtilHG.EventoCatch(Ex);
                Puntaje = 0;
            }
            return Puntaje;
        }
        /// <summary>
        /// Same lookup as GetPuntajeCompromiso, but for the Calificacion column.
        /// </summary>
        public decimal GetCalificacionCompromiso(decimal dCodEvalaucion,
            decimal dCodEmpleado, decimal dSecuencia, decimal dCodCompromiso)
        {
            decimal Calificacion;
            Calificacion = 0;
            try
            {
                string strSQLSum = "select calificacion from evalempleadocompromiso_ted " +
                        "where " +
                        "codevaluacion= " + dCodEvalaucion.ToString() +
                        " and codempleado=   " + dCodEmpleado.ToString() +
                        " and secuencia =    " + dSecuencia.ToString() +
                        " and codcompromiso =    " + dCodCompromiso.ToString();
                Calificacion = decimal.Parse(Motor.LeerEscalar(strSQLSum).ToString());
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
                UtilHG.EventoCatch(Ex);
                Calificacion = 0;
            }
            return Calificacion;
        }
        /// <summary>
        /// Writes CalificacionEvaluacion for one sequence in EvaluacionEmpleado2_TED and returns
        /// the affected row count, or 0 when no row matches or the update fails.
        /// Get_PromedioCalificacion calls it with the grade it has just computed. Each call creates
        /// a command on the shared connection and disposes it at the end of the using block, and
        /// the count passes through the shared resultado field.
        /// </summary>
        public int ActualizaCalificacion(decimal dCodEvalaucion,
            decimal dCodEmpleado, decimal dSecuencia, decimal dCalificacion)
        {
            try
            {
                using (IDbCommand miComando = Motor.CrearCommand(cnBD))
                {
                    // All four values are parameters here, unlike the text-built queries of the
                    // sum helpers.
                    miComando.CommandText = " UPDATE EvaluacionEmpleado2_TED SET " +
                        " CalificacionEvaluacion = " + Motor.CrearParam(miComando, "CalificacionEvaluacion") +
                        " Where " +
                        " CodEvaluacion = " + Motor.CrearParam(miComando, "CodEvaluacion") +
                        " and CodEmpleado = " + Motor.CrearParam(miComando, "CodEmpleado") +
                        " and Secuencia = " + Motor.CrearParam(miComando, "Secuencia");
                    Motor.ValorParam(miComando, "CalificacionEvaluacion", dCalificacion);
                    Motor.ValorParam(miComando, "CodEvaluacion", dCodEvalaucion);
                    Motor.ValorParam(miComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(miComando, "Secuencia", dSecuencia);
                    // resultado is overwritten, so an earlier Borrar or Insertar count on the same
                    // object is lost.
                    resultado = Motor.EjecutarNoQuery(miComando);
                }
            }
            catch (Exception Ex)
            {
                // A failure is printed to the console and the method returns 0.
                Console.WriteLine(Ex.ToString());
                resultado = 0;
            }
            return resultado;
        }
        /// <summary>
        /// Counts the commitment rows of one evaluation, employee and sequence. A separate
        /// connection cn is created and opened, while the command is created on cnBD; the using
        /// blocks dispose both. No exceptions are caught, so an unparsable result or a database
        /// error reaches the caller.
        /// </summary>
        public int GetNumerodeCompromisos(decimal dCodEvalaucion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int NumeroCompromisos = 0;

            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand miComando = Motor.CrearCommand(cnBD))
                {
                    cn.Open();
                    miComando.CommandText = "Select Count(*) From EvalEmpleadoCompromiso_TED " +
                    " where CodEvaluacion  =" + Motor.CrearParam(miComando, "CodEvaluacion") +
                    " and CodEmpleado = " + Motor.CrearParam(miComando, "CodEmpleado") +
                    " and Secuencia = " + Motor.CrearParam(miComando, "Secuencia");

                    Motor.ValorParam(miComando, "CodEvaluacion", dCodEvalaucion);
                    Motor.ValorParam(miComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(miComando, "Secuencia", dSecuencia);
                    // The count's text goes through int.Parse; four commitments return 4.
                    NumeroCompromisos = int.Parse(Motor.LeerEscalar(miComando, "0").ToString());
                }
            }
            return NumeroCompromisos;
        }

        /// <summary>
        /// Returns how many commitments of the sequence have at least one evidence row, not the
        /// total number of evidence rows. The join with EVALEMPLEADOEVIDENCIA_TED drops commitments
        /// without evidence, and GROUP BY leaves one row per remaining commitment. With 3, 0 and 1
        /// evidences on commitments 1, 2 and 3, two rows remain and 2 is returned.
        /// </summary>
        public int GetNumeroEvidenciasXCompromiso(decimal dCodEvalaucion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int NumeroEvidencias = 0;
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand miComando = Motor.CrearCommand(cnBD))
                {
                    cn.Open();

                    // Replaces the shared dsFiltro with a fresh DataSet, so the count below sees
                    // only this query's rows.
                    dsFiltro = new DataSet();
                    // The evidence count column is loaded but not read; only the number of grouped
                    // rows matters to the result.
                    miComando.CommandText = " select evalempleadocompromiso_ted.codcompromiso as Compromiso,COUNT(EVALEMPLEADOEVIDENCIA_TED.codevaluacion) as Evidencias" +
                                            " from EVALEMPLEADOEVIDENCIA_TED, evalempleadocompromiso_ted " +
                                            " WHERE " +
                                            "  EVALEMPLEADOEVIDENCIA_TED.codevaluacion = evalempleadocompromiso_ted.codevaluacion" +
                                            " AND EVALEMPLEADOEVIDENCIA_TED.codempleado = evalempleadocompromiso_ted.codempleado" +
                                            " AND EVALEMPLEADOEVIDENCIA_TED.secuencia = evalempleadocompromiso_ted.secuencia" +
                                            " AND EVALEMPLEADOEVIDENCIA_TED.codcompromiso = evalempleadocompromiso_ted.codcompromiso" +
                                            " AND evalempleadocompromiso_ted.codevaluacion = " + Motor.CrearParam(miComando, "codevaluacion") +
                                            " AND evalempleadocompromiso_ted.codempleado = " + Motor.CrearParam(miComando, "codempleado") +
                                            " AND evalempleadocompromiso_ted.secuencia = " + Motor.CrearParam(miComando, "secuencia") +
                                            " GROUP BY EVALEMPLEADOEVIDENCIA_TED.codevaluacion ,evalempleadocompromiso_ted.codcompromiso";
                    Motor.ValorParam(miComando, "codevaluacion", dCodEvalaucion);
                    Motor.ValorParam(miComando, "codempleado", dCodEmpleado);
                    Motor.ValorParam(miComando, "secuencia", dSecuencia);
                    // Assigns the shared daFiltro field, which also changes the adapter that
                    // SeleccionarFiltro uses afterwards.
                    daFiltro = Motor.CrearDataAdapter(miComando);
                    Motor.CargarDatos(dsFiltro, daFiltro, "ConsultaCompromisosEvidencia");
                    // Tables[0] is the table just loaded under "ConsultaCompromisosEvidencia".
                    // Zero rows leave the result at 0.
                    if (dsFiltro.Tables[0].Rows.Count > 0)
                    {
                        NumeroEvidencias = dsFiltro.Tables[0].Rows.Count;
                    }
                }

            }
            return NumeroEvidencias;

        }
        /// <summary>
        /// Sums Calificacion of one commitment over every other sequence of the employee in the
        /// evaluation; NOT IN with a single value works as "not equal". With grades 40, 30 and 20
        /// in sequences 1, 2 and 3 and Secuencia 3, it returns 70. Values go through the CrearParam
        /// overload that takes the value directly, so no ValorParam calls follow.
        /// </summary>
        public decimal ObtenerCalificacionAcumulada(decimal CodEvaluacion, decimal CodEmpleado, decimal CodCompromiso, decimal Secuencia)
        {
            using (IDbCommand miComando = Motor.CrearCommand(cnBD))
            {
                miComando.CommandText = "SELECT SUM(Calificacion) FROM EvalEmpleadoCompromiso_TED " +
                                        "WHERE CodEmpleado = " + Motor.CrearParam(miComando, "CodEmpleado", CodEmpleado) +
                                        " AND CodEvaluacion = " + Motor.CrearParam(miComando, "CodEvaluacion", CodEvaluacion) +
                                        " AND CodCompromiso = " + Motor.CrearParam(miComando, "CodCompromiso", CodCompromiso) +
                                        " AND Secuencia NOT IN (" + Motor.CrearParam(miComando, "Secuencia", Secuencia) + ")";

                // Nothing is caught here, so a parse failure reaches the caller.
                return decimal.Parse(Motor.LeerEscalar(miComando, 0).ToString());
            }
        }

        /// <summary>
        /// Returns DEFINICION and CONDUCTA of one attribute from ATRIBUTO_TEO as a new DataTable.
        /// There is no try block, so errors reach the caller.
        /// </summary>
        public System.Data.DataTable ObtenerConductayDefinicion(decimal dCodAtributo)
        {
            using (IDbCommand miComando = Motor.CrearCommand(cnBD))
            {
                miComando.CommandText = "SELECT DEFINICION, CONDUCTA FROM ATRIBUTO_TEO "
                                        + " WHERE CODATRIBUTO = " + Motor.CrearParam(miComando, "CodAtributo");
                Motor.ValorParam(miComando, "CodAtributo", dCodAtributo);
                DataTable data = Motor.CargarDatos(miComando);
                return data;
            }

        }

        /// <summary>
        /// Counts the commitments of one sequence that already use the given attribute and
        /// commitment type. The count itself is returned, so callers test for a value above 0.
        /// Exceptions go to debug output and return 0.
        /// </summary>
        public decimal ExisteCompromisoComportamental(decimal dCodEvalaucion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodAtributo, decimal dCodCompromisoTipo)
        {
            decimal existen = 0;
            try
            {


                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                {
                    MiComando.CommandText = "select count(CodEmpleado) from EVALEMPLEADOCOMPROMISO_TED " +
                              " where codevaluacion  = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                              " and CodEmpleado = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                              " and Secuencia = " + Motor.CrearParam(MiComando, "Secuencia") +
                              " and CodAtributo = " + Motor.CrearParam(MiComando, "CodAtributo") +
                              " and CodCompromisoTipo = " + Motor.CrearParam(MiComando, "CodCompromisoTipo");
                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvalaucion);
                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                    Motor.ValorParam(MiComando, "CodAtributo", dCodAtributo);
                    Motor.ValorParam(MiComando, "CodCompromisoTipo", dCodCompromisoTipo);
                    // The count is parsed as decimal; LeerEscalar receives 0 as its second
                    // argument.
                    existen = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());

                }
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return existen;

        }

        /// <summary>
        /// Sums Puntaje of one sequence's commitments of one type; commitments weighted 20, 15 and
        /// 10 give 45. Errors go to debug output and return 0.
        /// </summary>
        public decimal SumaPuntajeCompromisos(decimal dCodEvalaucion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodCompromisoTipo)
        {
            decimal existen = 0;
            try
            {


                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                {
                    MiComando.CommandText = "select SUM(puntaje) FROM EVALEMPLEADOCOMPROMISO_TED " +
                              " where codevaluacion  = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                              " and CodEmpleado = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                              " and Secuencia = " + Motor.CrearParam(MiComando, "Secuencia") +
                              " and CodCompromisoTipo = " + Motor.CrearParam(MiComando, "CodCompromisoTipo");
                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvalaucion);
                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                    Motor.ValorParam(MiComando, "CodCompromisoTipo", dCodCompromisoTipo);
                    existen = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());

                }
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return existen;

        }

        /// <summary>
        /// Counts the commitments of one sequence whose Calificacion is exactly 0. A result above 0
        /// means at least one such commitment exists, and an error returns 0, the same value as a
        /// sequence with none.
        /// </summary>
        public decimal ValidaCalificacionCompromiso(decimal dCodEvalaucion, decimal dCodEmpleado, decimal dSecuencia)
        {
            decimal ExistenCompromisos = 0;
            try
            {
                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                {
                    MiComando.CommandText = "select count(*) " +
                        "from EVALEMPLEADOCOMPROMISO_TED " +
                        " where codevaluacion  = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                        " and codempleado = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                        " and secuencia = " + Motor.CrearParam(MiComando, "Secuencia") +
                        " and Calificacion = 0";
                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvalaucion);
                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                    ExistenCompromisos = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());

                }
            }
            catch (Exception Ex)
            {
                Debug.WriteLine(Ex.ToString());
            }
            return ExistenCompromisos;

        }

        /// <summary>
        /// For each commitment of the sequence whose type equals configuration 6110, inserts
        /// PUNTAJE * CALIFICACION / 100 into EvalPuntajeXCalificacion_TED, with the sequence's
        /// CodEvaluacionMotivo taken from EvaluacionEmpleado2_TED. A commitment weighted 40 and
        /// graded 85 gives 40 * 85 / 100 = 34. The INSERT has no column list, so the seven selected
        /// columns must line up with the target table's column order.
        /// </summary>
        public int InsertarPuntajeXCalificacion(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados;

            try
            {
                // Configuration 6110 is read with default "0", parsed as decimal and appended to
                // the SQL as text. The same key supplies dCodCompTipoWorkFlow in the later steps.
                decimal codCompTipo = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));

                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                {
                    // The inner join requires an EvaluacionEmpleado2_TED row for the same
                    // evaluation, employee and sequence; without one nothing is inserted. Nothing
                    // here deletes earlier rows, so running the method again inserts again,
                    // subject to the target table's keys.
                    MiComando.CommandText = "Insert Into EvalPuntajeXCalificacion_TED " +
                      " SELECT" +
                      " EEC.CodEvaluacion, EEC.CodEmpleado, EEC.Secuencia, EE.CodEvaluacionMotivo, EEC.CodCompromisoTipo, EEC.CodCompromiso, (EEC.PUNTAJE*EEC.CALIFICACION)/100 " +
                      " From EvalEmpleadoCompromiso_TED EEC" +
                      " Inner Join EvaluacionEmpleado2_TED EE ON EE.CodEmpleado = EEC.CodEmpleado AND EE.CodEvaluacion = EEC.CodEvaluacion AND EE.Secuencia = EEC.Secuencia" +
                      " WHERE EEC.CodEvaluacion = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                      " AND EEC.CodEmpleado = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                      " AND EEC.Secuencia = " + Motor.CrearParam(MiComando, "Secuencia") +
                      " AND EEC.CodCompromisoTipo = " + codCompTipo;
                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                    // The count returned is the number of commitments copied, or 0 on error.
                    CantInsertados = Motor.EjecutarNoQuery(MiComando);

                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;

        }

        /// <summary>
        /// Inserts into EvalPromedioCalificacion_TED one row per sequence with the average
        /// Calificacion of its commitments of type configuration 6111; grades of 80, 90 and 100
        /// give 90. GROUP BY collapses the commitments, so the count is 1 when that type has
        /// commitments and 0 otherwise. InsertarTotalCompromisoXDias reads this average.
        /// </summary>
        public int InsertarPromedioCalificacion(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados;
            try
            {
                decimal codCompTipo = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));
                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                {
                    // AVG skips NULL grades but counts zeros, so a commitment graded 0 lowers the
                    // average.
                    MiComando.CommandText = "Insert Into EvalPromedioCalificacion_TED" +
                        " Select EEC.CodEvaluacion, EEC.CodEmpleado, EEC.Secuencia, EE.CodEvaluacionMotivo, EEC.CodCompromisoTipo, AVG(EEC.Calificacion) AS PromedioCalificacion" +
                        " From EvalEmpleadoCompromiso_TED EEC" +
                        " Inner Join EvaluacionEmpleado2_TED EE ON EE.CodEmpleado = EEC.CodEmpleado AND EE.CodEvaluacion = EEC.CodEvaluacion AND EE.Secuencia = EEC.Secuencia" +
                        " Where EEC.CodEvaluacion = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                        " And EEC.CodEmpleado = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                        " And EEC.Secuencia = " + Motor.CrearParam(MiComando, "Secuencia") +
                        " And EEC.CodCompromisoTipo = " + codCompTipo +
                        " Group By EEC.CodEvaluacion, EEC.CodEmpleado, EEC.Secuencia, EE.CodEvaluacionMotivo, EEC.CodCompromisoTipo ";
                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                    // Returns the insert's count, or 0 from the catch.
                    CantInsertados = Motor.EjecutarNoQuery(MiComando);

                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }

            return CantInsertados;
        }

        /// <summary>
        /// Adds up the PuntajeXCalificacion rows that InsertarPuntajeXCalificacion wrote for this
        /// sequence and type 6110 into one EvalSumaPuntajeXCal_TED row, so it has to run after that
        /// method; products of 34 and 18 give 52. If the earlier step inserted nothing, this step
        /// inserts nothing and returns 0.
        /// </summary>
        public int InsertarSumaPuntajeXCalificacion(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados;
            try
            {
                decimal codCompTipo = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                {
                    // Reads only EvalPuntajeXCalificacion_TED, not the commitments, so a grade
                    // changed after the first step shows up here only once both steps run again.
                    MiComando.CommandText = "Insert Into EvalSumaPuntajeXCal_TED" +
                        " Select CodEvaluacion, CodEmpleado, Secuencia, CodEvaluacionMotivo, CodCompromisoTipo, SUM(PuntajeXCalificacion) AS SumaPuntajeXCalificacion" +
                        " From EvalPuntajeXCalificacion_TED" +
                        " Where CodEvaluacion = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                        " And CodEmpleado = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                        " And Secuencia = " + Motor.CrearParam(MiComando, "Secuencia") +
                        " And CodCompromisoTipo = " + codCompTipo +
                        " Group By CodCompromisoTipo, CodEvaluacionMotivo, CodEmpleado, CodEvaluacion, Secuencia";
                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                    CantInsertados = Motor.EjecutarNoQuery(MiComando);

                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }

        /// <summary>
        /// Inserts the share of days a sequence represents into EvalPorcentDiasEvaluados_TED. With
        /// neither evaluation-level flag set, the share is the sequence's Dias divided by 180.
        /// Otherwise it is Dias divided by the total Dias of a group of sequences fixed by the
        /// fechaini of the sequence that carries an anchor motive, and earlier rows may be
        /// rewritten. Returns the count of the last statement run, or 0 on error.
        /// </summary>
        public int InsertarPorcentDiasEvaluados(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados = 0;
            try
            {
                // Configuration 6089 is the anchor motive when the sequence is inside the
                // extraordinary case. It is also the value bound to the
                // CodEvaluacionExtraordinaria parameter in the last branch.
                decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6089, "0").ToString());

                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    decimal dCodEvaluacionMotivo = evaEmpBD.ObtenerCodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    // Configuration 6115 is the anchor motive when only
                    // EstaDentroDePeriodoInferiorAUnAnno is true.
                    decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6115, "0"));

                    // Both flags are computed per evaluation and employee, not per sequence. The
                    // sequence-level checks run later, and only when one of these flags is true.
                    bool tieneExtraordinaria = evaEmpBD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);
                    bool tieneInferiorAUnAnno = evaEmpBD.TieneEvaluacionPeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado);

                    if ((!tieneExtraordinaria) && (!tieneInferiorAUnAnno))
                    {
                        using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                        {
                            // Plain case: Round(Dias / 180, 4), so 90 days give 0.5 and 120 days
                            // give 0.6667. The Dias subquery names the same evaluation, employee
                            // and sequence as the outer row, so it reads that row's own Dias.
                            MiComando.CommandText = "Insert Into EvalPorcentDiasEvaluados_TED" +
                                " Select CodEvaluacion, CodEmpleado, Secuencia, CodEvaluacionMotivo, " +
                                " Round(( " +
                                "   ( " +
                                "       Select Dias From EvaluacionEmpleado2_TED " +
                                "       Where CodEvaluacion = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "       And CodEmpleado = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "       And Secuencia = " + Motor.CrearParam(MiComando, "Secuencia") +
                                "   ) / 180 " +
                                " ), 4) AS PorcentajeDiasEvaluados " +
                                " From EvaluacionEmpleado2_TED " +
                                " Where CodEValuacion = " + Motor.NombreParam("CodEvaluacion") +
                                " And CodEmpleado = " + Motor.NombreParam("CodEmpleado") +
                                " And Secuencia = " + Motor.NombreParam("Secuencia");
                            // Three values cover every occurrence, since the outer WHERE reuses
                            // the names through NombreParam.
                            Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                            Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                            CantInsertados = Motor.EjecutarNoQuery(MiComando);
                        }
                    }
                    else
                    {

                        // Sequence-level checks decide whether this sequence lies inside the
                        // period tied to an anchor motive.
                        bool dentroDeExtraordinaria = evaEmpBD.EstaDentroDeExtraordinaria(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        bool dentroDeInferiorAUnAnno = evaEmpBD.EstaDentroDePeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado, dSecuencia);

                        if (dentroDeExtraordinaria || dentroDeInferiorAUnAnno)
                        {
                            // Picks the anchor motive: configuration 6089 when the sequence is
                            // inside the extraordinary case, configuration 6115 when it is only
                            // inside the shorter period. The chosen value is written into the SQL
                            // as text.
                            decimal dDiasAFiltrar = decimal.Parse("0");
                            if (dentroDeExtraordinaria) dDiasAFiltrar = dCodEvaluacionOrdinaria;
                            else if (dentroDeInferiorAUnAnno) dDiasAFiltrar = dCodEvaluacionExtraordinaria;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Inserts this sequence's share as Dias divided by the summed Dias
                                // of every sequence whose fechaini is on or before the anchor
                                // sequence's fechaini, rounded to 4 places. With 60 and 30 days in
                                // that group, the 30-day sequence gets 30 / 90 = 0.3333. The
                                // fechaini subquery is scalar, so exactly one sequence may carry
                                // the anchor motive.
                                MiComando.CommandText = "INSERT INTO EVALPORCENTDIASEVALUADOS_TED " +
                                " SELECT CODEVALUACION, CODEMPLEADO, SECUENCIA, CODEVALUACIONMOTIVO, " +
                                " ROUND( " +
                                "   (SELECT DIAS " +
                                "       FROM EVALUACIONEMPLEADO2_TED " +
                                "       WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "       AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "       AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                "   ) " +
                                "   / " +
                                "   (SELECT SUM(DIAS) " +
                                "       FROM EVALUACIONEMPLEADO2_TED " +
                                "       WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "       AND SECUENCIA IN( " +
                                "           SELECT secuencia FROM evaluacionempleado2_ted " +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI <= ( " +
                                "               SELECT fechaini FROM evaluacionempleado2_ted " +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + dDiasAFiltrar.ToString() +
                                "          ) " +
                                "       ) " +
                                "   ),4) AS PORCENTAJEDIASEVALUADOS " +
                                " FROM EVALUACIONEMPLEADO2_TED " +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND SECUENCIA = " + Motor.NombreParam("Secuencia");
                                // The Secuencia value fixes both the Dias numerator and the outer
                                // row being copied.
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }

                            // Next, the stored share of every earlier sequence (fechaini strictly
                            // before the anchor's) is recomputed against the same denominator. In
                            // the example, the 60-day sequence is rewritten to 60 / 90. This
                            // expression has no ROUND, so the stored value keeps its full
                            // precision.
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                MiComando.CommandText = "UPDATE EVALPORCENTDIASEVALUADOS_TED EE3 " +
                                " SET PORCENTAJEDIASEVALUADOS = " +
                                " (" +
                                "  SELECT RESULTADO.PORCENTAJEDIASEVALUADOS FROM EVALUACIONEMPLEADO2_TED EE1, " +
                                " (" +
                                " SELECT EE2.CODEVALUACION, EE2.CODEMPLEADO, EE2.SECUENCIA, EE2.CODEVALUACIONMOTIVO, " +
                                " (" +
                                "     SELECT DIAS" +
                                "     FROM EVALUACIONEMPLEADO2_TED" +
                                "     WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "    AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                        "    AND SECUENCIA = EE2.SECUENCIA " +
                                "  )" +
                                "  /" +
                                "  (SELECT SUM(DIAS)" +
                                "      FROM EVALUACIONEMPLEADO2_TED" +
                                "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "      AND SECUENCIA IN(" +
                                "          SELECT secuencia FROM evaluacionempleado2_ted" +
                                "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "         AND FECHAINI <= (" +
                                "              SELECT fechaini FROM evaluacionempleado2_ted" +
                                "              WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "             AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "             AND CODEVALUACIONMOTIVO = " + dDiasAFiltrar.ToString() +
                                "         )" +
                                "      )" +
                                "   ) AS PORCENTAJEDIASEVALUADOS" +
                                " FROM EVALUACIONEMPLEADO2_TED EE2" +
                                " WHERE EE2.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND EE2.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " ) RESULTADO" +
                                " WHERE EE1.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND EE1.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND EE1.SECUENCIA = RESULTADO.SECUENCIA " +
                                " AND EE3.SECUENCIA = RESULTADO.SECUENCIA " +
                                " AND EE1.SECUENCIA IN(" +
                                "           SELECT secuencia FROM evaluacionempleado2_ted" +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI < (" +
                                "               SELECT fechaini FROM evaluacionempleado2_ted" +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + dDiasAFiltrar.ToString() +
                                "          )" +
                                "        )" +
                                "  ) " +
                                " WHERE EE3.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND EE3.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND EE3.SECUENCIA IN(" +
                                "           SELECT secuencia FROM evaluacionempleado2_ted" +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI < (" +
                                "               SELECT fechaini FROM evaluacionempleado2_ted" +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + dDiasAFiltrar.ToString() +
                                "          )" +
                                "        ) ";
                                // Only the evaluation and the employee are bound. The statement
                                // has no Secuencia placeholder, because each row takes its
                                // sequence from EE2.SECUENCIA.
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                // The update's count replaces the insert's, so the method returns
                                // the number of rows rewritten.
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);

                            }
                        }
                        else
                        {
                            // A flag is set but this sequence is outside both periods. The
                            // denominator becomes the summed Dias of the sequences NOT on or
                            // before the anchor's fechaini, so with later sequences of 90 and 60
                            // days the 60-day one gets 60 / 150 = 0.4.
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                MiComando.CommandText = "INSERT INTO EVALPORCENTDIASEVALUADOS_TED " +
                                " SELECT CODEVALUACION, CODEMPLEADO, SECUENCIA, CODEVALUACIONMOTIVO, " +
                                " ROUND( " +
                                "   (SELECT DIAS " +
                                "       FROM EVALUACIONEMPLEADO2_TED " +
                                "       WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "       AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "       AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                "   ) " +
                                "   / " +
                                "   (SELECT SUM(DIAS) " +
                                "       FROM EVALUACIONEMPLEADO2_TED " +
                                "       WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "       AND SECUENCIA NOT IN( " +
                                "           SELECT secuencia FROM evaluacionempleado2_ted " +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI <= ( " +
                                "               SELECT fechaini FROM evaluacionempleado2_ted " +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + Motor.CrearParam(MiComando, "CodEvaluacionExtraordinaria") +
                                "          ) " +
                                "       ) " +
                                "   ),4) AS PORCENTAJEDIASEVALUADOS " +
                                " FROM EVALUACIONEMPLEADO2_TED " +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND SECUENCIA = " + Motor.NombreParam("Secuencia");
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                // The placeholder named CodEvaluacionExtraordinaria receives
                                // dCodEvaluacionOrdinaria (configuration 6089), so the anchor here
                                // is the motive used for the extraordinary case above.
                                Motor.ValorParam(MiComando, "CodEvaluacionExtraordinaria", dCodEvaluacionOrdinaria);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                    }
                }


            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }

        /// <summary>
        /// Builds one EvalTotalCompromisoXDias_TED row per commitment type for a sequence. For
        /// dCodCompTipoDesempeno it is the average from EvalPromedioCalificacion_TED times the
        /// share from EvalPorcentDiasEvaluados_TED; for dCodCompTipoWorkFlow it is the sum from
        /// EvalSumaPuntajeXCal_TED, unchanged. It therefore has to run after those three steps.
        /// When the sequence's motive equals configuration 6089, earlier sequences' rows are
        /// recomputed first.
        /// </summary>
        public int InsertarTotalCompromisoXDias(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados;
            try
            {
                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    // Type codes come from configuration (6111 for the averaged type, 6110 for the
                    // summed type) and are appended to the SQL as text.
                    decimal dCodCompTipoDesempeno = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));
                    decimal dCodCompTipoWorkFlow = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
                    decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6089, "0").ToString());
                    decimal dCodEvaluacionMotivo = evaEmpBD.ObtenerCodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    // Earlier totals are rewritten only when this sequence carries the
                    // configuration 6089 motive. The insert after this block runs in every case.
                    if ((dCodEvaluacionMotivo == dCodEvaluacionOrdinaria))
                    {
                        using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                        {
                            // For each sequence whose fechaini is before that of the 6089-motive
                            // sequence, both type rows are recomputed with the current average,
                            // share and sum. A share rewritten from 0.5 to 0.6667 with an average
                            // of 90 turns 45 into 60.003. RESULTADO is a UNION ALL of the two type
                            // rows, matched back to each target row by sequence and type.
                            MiComando.CommandText = "UPDATE EVALTOTALCOMPROMISOXDIAS_TED ETCXD " +
                                " SET TOTALCOMPROMISOXDIASEVALUADOS = " +
                                " (" +
                                "  SELECT RESULTADO.TOTALCOMPROMISOXDIASEVALUADOS " +
                                "   FROM EVALTOTALCOMPROMISOXDIAS_TED ETCXD2, " +
                                " (" +
                                " SELECT " +
                                " EEC.CODEVALUACION, EEC.CODEMPLEADO, EEC.SECUENCIA, EE2.CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO, " +
                                "   (" +
                                "    (SELECT PROMEDIOCALIFICACION " +
                                "     FROM EVALPROMEDIOCALIFICACION_TED EPC " +
                                "     WHERE EPC.CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "    AND EPC.CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "    AND EPC.SECUENCIA = EEC.SECUENCIA " +
                                "     AND EPC.CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno + //ID para el desempeno parametrizado en Evaluacion Configuracion
                                " ) *" +
                                "    (SELECT PORCENTAJEDIASEVALUADOS " +
                                "     FROM EVALPORCENTDIASEVALUADOS_TED " +
                                "     WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "    AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "    AND SECUENCIA = EEC.SECUENCIA " +
                                "    )" +
                                "   ) AS TOTALCOMPROMISOXDIASEVALUADOS " +
                                " FROM EVALEMPLEADOCOMPROMISO_TED EEC" +
                                " INNER JOIN EVALUACIONEMPLEADO2_TED EE2 ON EEC.CODEVALUACION = EE2.CODEVALUACION AND EEC.CODEMPLEADO = EE2.CODEMPLEADO " +
                                "  AND EEC.SECUENCIA = EE2.SECUENCIA" +
                                " WHERE EEC.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND EEC.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND EEC.SECUENCIA IN(" +
                                "           SELECT secuencia FROM evaluacionempleado2_ted" +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI < (" +
                                "               SELECT fechaini FROM evaluacionempleado2_ted" +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                "          )" +
                                "        )" +
                                " AND EEC.CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno + //ID para el desempeno parametrizado en Evaluacion Configuracion
                                " GROUP BY EEC.CODEVALUACION,EEC.CODEMPLEADO,EEC.SECUENCIA, CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO" +
                                " UNION ALL" +
                                " SELECT" +
                                " EEC.CODEVALUACION, EEC.CODEMPLEADO, EEC.SECUENCIA, EE2.CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO, " +
                                "  (" +
                                "   (SELECT SUMAPUNTAJEXCALIFICACION" +
                                "    FROM EVALSUMAPUNTAJEXCAL_TED ESP" +
                                "    WHERE ESP.CODEVALUACION = EEC.CODEVALUACION" +
                                "    AND ESP.CODEMPLEADO = EEC.CODEMPLEADO" +
                                "    AND ESP.SECUENCIA = EEC.SECUENCIA" +
                                "    AND ESP.CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow + //ID para el workFlow parametrizado en Evaluacion Configuracion
                                " )" +
                                " ) AS TOTALCOMPROMISOXDIASEVALUADOS" +
                                " FROM EVALEMPLEADOCOMPROMISO_TED EEC" +
                                " INNER JOIN EVALUACIONEMPLEADO2_TED EE2 ON EEC.CODEVALUACION = EE2.CODEVALUACION AND EEC.CODEMPLEADO = EE2.CODEMPLEADO " +
                                "  AND EEC.SECUENCIA = EE2.SECUENCIA" +
                                " WHERE EEC.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND EEC.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND EEC.SECUENCIA IN(" +
                                "           SELECT secuencia FROM evaluacionempleado2_ted" +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI < (" +
                                "               SELECT fechaini FROM evaluacionempleado2_ted" +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                "          )" +
                                "         )" +
                                " AND EEC.CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow + //ID para el WorkFlow parametrizado en Evaluacion Configuracion
                                " GROUP BY EEC.CODEVALUACION,EEC.CODEMPLEADO,EEC.SECUENCIA, CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO" +
                                " ) RESULTADO" +
                                " WHERE ETCXD2.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND ETCXD2.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND ETCXD2.SECUENCIA = RESULTADO.SECUENCIA" +
                                " AND ETCXD2.CODCOMPROMISOTIPO = RESULTADO.CODCOMPROMISOTIPO" +
                                " AND ETCXD.SECUENCIA = RESULTADO.SECUENCIA" +
                                " AND ETCXD.CODCOMPROMISOTIPO = RESULTADO.CODCOMPROMISOTIPO" +
                                " )" +
                                " WHERE ETCXD.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND ETCXD.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND ETCXD.SECUENCIA IN(" +
                                "           SELECT secuencia FROM evaluacionempleado2_ted" +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI < (" +
                                "               SELECT fechaini FROM evaluacionempleado2_ted" +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                "          )" +
                                "        ) ";
                            // Only two values are bound because this UPDATE has no Secuencia
                            // placeholder; the sequences come from the correlated subqueries.
                            Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                            CantInsertados = Motor.EjecutarNoQuery(MiComando);
                        }
                    }

                    // Inserts this sequence's two type rows: an average of 90 with a share of 0.5
                    // gives 45 for dCodCompTipoDesempeno, and a workflow sum of 52 gives 52 for
                    // dCodCompTipoWorkFlow. GROUP BY reduces each type's commitment rows to one
                    // row. A type with no commitments in the sequence produces no row.
                    using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                    {
                        MiComando.CommandText = "INSERT INTO EVALTOTALCOMPROMISOXDIAS_TED " +
                            " SELECT " +
                            " EEC.CODEVALUACION, EEC.CODEMPLEADO, EEC.SECUENCIA, EE2.CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO, " +
                            "  (" +
                            "   (SELECT PROMEDIOCALIFICACION " +
                            "    FROM EVALPROMEDIOCALIFICACION_TED EPC " +
                            "    WHERE EPC.CODEVALUACION = EEC.CODEVALUACION " +
                            "    AND EPC.CODEMPLEADO = EEC.CODEMPLEADO" +
                            "    AND EPC.SECUENCIA = EEC.SECUENCIA " +
                            "    AND EPC.CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno + //ID para el desempeno parametrizado en Evaluacion Configuracion
                            ")" +
                            "    *" +
                            "    (SELECT PORCENTAJEDIASEVALUADOS " +
                            "    FROM EVALPORCENTDIASEVALUADOS_TED " +
                            "    WHERE CODEVALUACION = EEC.CODEVALUACION " +
                            "    AND CODEMPLEADO = EEC.CODEMPLEADO" +
                            "    AND SECUENCIA = EEC.SECUENCIA)" +
                            "  ) AS TOTALCOMPROMISOXDIASEVALUADOS " +
                            " FROM EVALEMPLEADOCOMPROMISO_TED EEC" +
                            " INNER JOIN EVALUACIONEMPLEADO2_TED EE2 ON EEC.CODEVALUACION = EE2.CODEVALUACION AND EEC.CODEMPLEADO = EE2.CODEMPLEADO " +
                            "  AND EEC.SECUENCIA = EE2.SECUENCIA" +
                            " WHERE EEC.CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                            " AND EEC.CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                            " AND EEC.SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                            " AND EEC.CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno + //ID para el desempeno parametrizado en Evaluacion Configuracion
                            " GROUP BY EEC.CODEVALUACION,EEC.CODEMPLEADO,EEC.SECUENCIA, CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO" +
                            " UNION ALL" +
                            " SELECT" +
                            " EEC.CODEVALUACION, EEC.CODEMPLEADO, EEC.SECUENCIA, EE2.CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO, " +
                            "  (" +
                            "   (SELECT SUMAPUNTAJEXCALIFICACION " +
                            "   FROM EVALSUMAPUNTAJEXCAL_TED ESP " +
                            "   WHERE ESP.CODEVALUACION = EEC.CODEVALUACION " +
                            "   AND ESP.CODEMPLEADO = EEC.CODEMPLEADO" +
                            "    AND ESP.SECUENCIA = EEC.SECUENCIA " +
                            "    AND ESP.CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow + ")" + //ID para el workFlow parametrizado en Evaluacion Configuracion
                            "  ) AS TOTALCOMPROMISOXDIASEVALUADOS" +
                            " FROM EVALEMPLEADOCOMPROMISO_TED EEC" +
                            " INNER JOIN EVALUACIONEMPLEADO2_TED EE2 ON EEC.CODEVALUACION = EE2.CODEVALUACION AND EEC.CODEMPLEADO = EE2.CODEMPLEADO " +
                            "  AND EEC.SECUENCIA = EE2.SECUENCIA" +
                            " WHERE EEC.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                            " AND EEC.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                            " AND EEC.SECUENCIA = " + Motor.NombreParam("Secuencia") +
                            " AND EEC.CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow + //ID para el WorkFlow parametrizado en Evaluacion Configuracion
                            " GROUP BY EEC.CODEVALUACION,EEC.CODEMPLEADO,EEC.SECUENCIA, CODEVALUACIONMOTIVO, EEC.CODCOMPROMISOTIPO";
                        Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                        Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                        Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                        // This count is the method's return value, even when the update above also
                        // ran.
                        CantInsertados = Motor.EjecutarNoQuery(MiComando);
                    }
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }
        /// <summary>
        /// Accumulates per-commitment semester totals in EvalTotalCompromXSemestre_TED: each
        /// commitment's Calificacion times the sequence's PorcentajeDiasEvaluados, summed and
        /// rounded to 2 places. It acts only when neither evaluation-level flag is set; otherwise
        /// it returns 0 without touching the table. The contribution is inserted under, or added
        /// to, the rows of an anchor sequence chosen by comparing this sequence's dates with the
        /// FECHAFIN of motive sequences.
        /// </summary>
        public int InsertarEvalTotalCompromisoXSemestre(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados = 0;
            try
            {
                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    // Stays 0 unless this sequence's motive equals configuration 6114 or 6113, in
                    // which case it names the anchor motive for the first date check.
                    decimal dCodEvaluacionMotivo1 = 0;
                    // Motive codes from configuration keys 6113, 6088 and 6114 drive the branches
                    // below.
                    decimal dCodEvaluacionInicial = decimal.Parse(Motor.LeerConfiguracion(6113, "0"));
                    decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6088, "0"));
                    decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6114, "0"));
                    decimal dCodEvaluacionMotivo = evaEmpBD.ObtenerCodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    decimal dCodEvaluacionInferiorAUnAnno = decimal.Parse(Motor.LeerConfiguracion(6115, "0"));

                    bool tieneExtraordinaria = evaEmpBD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);
                    bool tieneInferiorAUnAnno = evaEmpBD.TieneEvaluacionPeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado);

                    if ((!tieneExtraordinaria) && (!tieneInferiorAUnAnno))
                    {
                        // 6114 is tested first, then 6113. Any other motive leaves
                        // dCodEvaluacionMotivo1 at 0, and the following queries then look for a
                        // sequence with motive 0.
                        if (dCodEvaluacionMotivo == dCodEvaluacionExtraordinaria)
                        {
                            dCodEvaluacionMotivo1 = dCodEvaluacionExtraordinaria;
                        }
                        else if (dCodEvaluacionMotivo == dCodEvaluacionInicial)
                        {
                            dCodEvaluacionMotivo1 = dCodEvaluacionInicial;
                        }

                        bool tieneExtraordinariaIni = false;

                        // Checks whether this sequence starts on or before the FECHAFIN of the
                        // anchor-motive sequence. The query yields 'X' in that case, and comparing
                        // with "X" turns it into a bool; no row or any other text means false.
                        using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                        {
                            MiComando.CommandText = "SELECT 'X' FROM EVALUACIONEMPLEADO2_TED "
                            + " EE WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion")
                            + " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado")
                            + " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia")
                            + " AND FECHAINI <= ( "
                            + "    SELECT FECHAFIN "
                            + "    FROM EVALUACIONEMPLEADO2_TED EE2 "
                            + "    WHERE EE2.CODEVALUACION = EE.CODEVALUACION "
                            + "    AND EE2.CODEMPLEADO = EE.CODEMPLEADO "
                            + "    AND EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionMotivo1.ToString()
                            + " ) ";

                            Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                            Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                            // The text "" is the second argument here, which cannot equal "X".
                            tieneExtraordinariaIni = (Motor.LeerEscalar(MiComando, "").ToString() == "X");
                        }

                        // The sequence falls within the anchor's period, so its contribution is
                        // credited to the anchor sequence's rows.
                        if (tieneExtraordinariaIni)
                        {
                            bool yaExisteExtra = false;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Checks whether a semester row already exists under the anchor
                                // sequence, which decides between insert and update.
                                MiComando.CommandText = "SELECT 'X' "
                                + " FROM EVALTOTALCOMPROMXSEMESTRE_TED ETCS "
                                + " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion")
                                + " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado")
                                + " AND SECUENCIA = "
                                + " (SELECT SECUENCIA "
                                + "    FROM EVALUACIONEMPLEADO2_TED EEM "
                                + "    WHERE EEM.CODEVALUACION = ETCS.CODEVALUACION "
                                + "    AND EEM.CODEMPLEADO = ETCS.CODEMPLEADO "
                                + "    AND EEM.CODEVALUACIONMOTIVO = " + dCodEvaluacionMotivo1.ToString()
                                + " ) ";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                yaExisteExtra = (Motor.LeerEscalar(MiComando, "").ToString() == "X");
                            }

                            if (!yaExisteExtra)
                            {
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // First contribution: one row per commitment, stored under the
                                    // anchor sequence's number, with ROUND(SUM(Calificacion *
                                    // share), 2). A commitment graded 80 in a sequence with share
                                    // 0.5 gives 40.00.
                                    MiComando.CommandText = "INSERT INTO EVALTOTALCOMPROMXSEMESTRE_TED " +
                                        " SELECT EEC.CodEvaluacion, EEC.CodEmpleado, " +
                                        " ( " +
                                        "   SELECT SECUENCIA " +
                                        "    FROM EVALUACIONEMPLEADO2_TED EEM " +
                                        "    WHERE EEM.CODEVALUACION = EEC.CODEVALUACION " +
                                        "    AND EEM.CODEMPLEADO = EEC.CODEMPLEADO " +
                                        "    AND EEM.CODEVALUACIONMOTIVO = " + dCodEvaluacionMotivo1.ToString() +
                                        " ) AS SECUENCIA," +
                                        " EEC.CodCompromiso, " +
                                        " EEC.CodCompromisoTipo, ROUND( " +
                                        "   SUM( " +
                                        "     EEC.CALIFICACION * ( " +
                                        "       SELECT PORCENTAJEDIASEVALUADOS " +
                                        "       FROM EvalPorcentDiasEvaluados_TED EPDE " +
                                        "       WHERE EPDE.CODEVALUACION = EEC.CODEVALUACION " +
                                        "       AND EPDE.CodEmpleado = EEC.CodEmpleado " +
                                        "       AND EPDE.Secuencia = EEC.Secuencia " +
                                        "     ) " +
                                        "   ), 2 " +
                                        " ) AS TOTALCOMPROMISOXSEMESTRE From EvalEmpleadoCompromiso_TED EEC " +
                                        " INNER JOIN EVALUACIONEMPLEADO2_TED EE ON EE.CODEVALUACION = EEC.CodEvaluacion " +
                                        " AND EE.CODEMPLEADO = EEC.CodEmpleado " +
                                        " AND EE.SECUENCIA = EEC.SECUENCIA " +
                                        " WHERE EEC.CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                        " AND EEC.CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                        " AND EEC.SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                        " AND EE.FECHAINI <= ( " +
                                        "    SELECT FECHAFIN " +
                                        "    FROM EVALUACIONEMPLEADO2_TED EE2 " +
                                        "    WHERE EE2.CODEVALUACION = EEC.CODEVALUACION " +
                                        "    AND EE2.CODEMPLEADO = EEC.CODEMPLEADO " +
                                        "    AND EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionMotivo1.ToString() +
                                        " ) " +
                                        " GROUP BY EEC.CodEvaluacion, EEC.CodEmpleado, EEC.CodCompromiso, EEC.CodCompromisoTipo";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    // The count is the number of commitment rows inserted.
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                            else
                            {
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Later contributions: adds this sequence's SUM(Calificacion *
                                    // share) for each commitment to the existing total and rounds
                                    // the result to 2 places, so an existing 45.00 plus 80 * 0.5
                                    // gives 85.00. The rows updated are those stored under the
                                    // anchor sequence's number.
                                    MiComando.CommandText = "UPDATE EVALTOTALCOMPROMXSEMESTRE_TED ET " +
                                        " SET ET.TOTALCOMPROMISOXSEMESTRE = " +
                                        " ( " +
                                        "  ROUND( ET.TOTALCOMPROMISOXSEMESTRE + " +
                                        "   ( " +
                                        "     SELECT CON.RESULTADO " +
                                        "     FROM EVALTOTALCOMPROMXSEMESTRE_TED ET2, " +
                                        "     ( " +
                                        "       SELECT " +
                                        "         SUM " +
                                        "         ( " +
                                        "           EEC.CALIFICACION * " +
                                        "           ( " +
                                        "             SELECT PORCENTAJEDIASEVALUADOS " +
                                        "             FROM EvalPorcentDiasEvaluados_TED EPDE " +
                                        "             WHERE EPDE.CODEVALUACION = EEC.CODEVALUACION " +
                                        "             AND EPDE.CodEmpleado = EEC.CodEmpleado " +
                                        "             AND EPDE.Secuencia = EEC.Secuencia " +
                                        "          ) " +
                                        "         ) " +
                                        "       AS RESULTADO, " +
                                        "       EEC.CODCOMPROMISO " +
                                        "       From EvalEmpleadoCompromiso_TED EEC " +
                                        "       INNER JOIN EVALUACIONEMPLEADO2_TED EE ON EE.CODEVALUACION = EEC.CodEvaluacion " +
                                        "         AND EE.CODEMPLEADO = EEC.CodEmpleado " +
                                        "         AND EE.SECUENCIA = EEC.SECUENCIA " +
                                        "       WHERE EEC.CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                        "      AND EEC.CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                        "      AND EEC.SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                        "      AND EE.FECHAINI <= " +
                                        "       ( " +
                                        "         SELECT FECHAFIN " +
                                        "         FROM EVALUACIONEMPLEADO2_TED EE2 " +
                                        "         WHERE EE2.CODEVALUACION = EEC.CODEVALUACION " +
                                        "         AND EE2.CODEMPLEADO = EEC.CODEMPLEADO " +
                                        "         AND EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionMotivo1.ToString() +
                                        "      ) " +
                                        "       GROUP BY EEC.CodEvaluacion, EEC.CodEmpleado, EEC.CodCompromiso " +
                                        "     ) CON " +
                                        "     WHERE CON.CODCOMPROMISO = ET2.CODCOMPROMISO " +
                                        "     AND ET.CODCOMPROMISO = ET2.CODCOMPROMISO " +
                                        "   ), 2) " +
                                        " ) " +
                                        " WHERE ET.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        " AND ET.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        " AND SECUENCIA = " +
                                        " (SELECT SECUENCIA " +
                                        "   FROM EVALUACIONEMPLEADO2_TED EEM " +
                                        "   WHERE EEM.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        "  AND EEM.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        "  AND EEM.CODEVALUACIONMOTIVO = " + dCodEvaluacionMotivo1.ToString() +
                                        " )";
                                    // CodEvaluacion, CodEmpleado and Secuencia are all bound;
                                    // Secuencia is used only inside the contribution subquery.
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                        }
                        else
                        {
                            // The sequence starts after the anchor's FECHAFIN, or no anchor
                            // matched. The contribution is credited to the sequence with the
                            // configuration 6088 motive.
                            bool tieneOrdinaria = false;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                MiComando.CommandText = "SELECT 'X' "
                                + " FROM EVALTOTALCOMPROMXSEMESTRE_TED ETCS "
                                + " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion")
                                + " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado")
                                + " AND SECUENCIA = "
                                + " (SELECT SECUENCIA "
                                + "    FROM EVALUACIONEMPLEADO2_TED EEM "
                                + "    WHERE EEM.CODEVALUACION = ETCS.CODEVALUACION "
                                + "    AND EEM.CODEMPLEADO = ETCS.CODEMPLEADO "
                                + "    AND EEM.CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() + " ) ";

                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                tieneOrdinaria = (Motor.LeerEscalar(MiComando, "").ToString() == "X");
                            }
                            // No row yet under the 6088-motive sequence means an insert; otherwise
                            // an update.
                            if (!tieneOrdinaria)
                            {
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Inserts only when this sequence starts after the FECHAFIN of
                                    // the 6113-motive sequence and on or before the FECHAFIN of
                                    // the 6088-motive sequence. Outside that window the filter
                                    // leaves no rows and 0 is returned. Rows are stored under the
                                    // 6088-motive sequence's number.
                                    MiComando.CommandText = "INSERT INTO EVALTOTALCOMPROMXSEMESTRE_TED " +
                                    " SELECT EEC.CodEvaluacion, EEC.CodEmpleado, " +
                                        " ( " +
                                        "   SELECT SECUENCIA " +
                                        "    FROM EVALUACIONEMPLEADO2_TED EEM " +
                                        "    WHERE EEM.CODEVALUACION = EEC.CODEVALUACION " +
                                        "    AND EEM.CODEMPLEADO = EEC.CODEMPLEADO " +
                                        "    AND EEM.CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                        " ) AS SECUENCIA," +
                                    " EEC.CodCompromiso, " +
                                    " EEC.CodCompromisoTipo, ROUND( " +
                                    "   SUM( " +
                                    "     EEC.CALIFICACION * ( " +
                                    "       SELECT PORCENTAJEDIASEVALUADOS " +
                                    "       FROM EvalPorcentDiasEvaluados_TED EPDE " +
                                    "       WHERE EPDE.CODEVALUACION = EEC.CODEVALUACION " +
                                    "       AND EPDE.CodEmpleado = EEC.CodEmpleado " +
                                    "       AND EPDE.Secuencia = EEC.Secuencia " +
                                    "     ) " +
                                    "   ), 2 " +
                                    " ) AS TOTALCOMPROMISOXSEMESTRE From EvalEmpleadoCompromiso_TED EEC " +
                                    " INNER JOIN EVALUACIONEMPLEADO2_TED EE ON EE.CODEVALUACION = EEC.CodEvaluacion " +
                                    " AND EE.CODEMPLEADO = EEC.CodEmpleado " +
                                    " AND EE.SECUENCIA = EEC.SECUENCIA " +
                                    " WHERE EEC.CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    " AND EEC.CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    " AND EEC.SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                    " AND (EE.FECHAINI <= ( " +
                                    "    SELECT FECHAFIN " +
                                    "    FROM EVALUACIONEMPLEADO2_TED EE2 " +
                                    "    WHERE EE2.CODEVALUACION = EEC.CODEVALUACION " +
                                    "    AND EE2.CODEMPLEADO = EEC.CODEMPLEADO " +
                                    "    AND EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                    " ) " +
                                    " AND EE.FECHAINI > ( " +
                                    "    SELECT FECHAFIN " +
                                    "    FROM EVALUACIONEMPLEADO2_TED EE2 " +
                                    "    WHERE EE2.CODEVALUACION = EEC.CODEVALUACION " +
                                    "    AND EE2.CODEMPLEADO = EEC.CODEMPLEADO " +
                                    "    AND EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionInicial.ToString() +
                                    " )) " +
                                    " GROUP BY EEC.CodEvaluacion, EEC.CodEmpleado, EEC.CodCompromiso, EEC.CodCompromisoTipo";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                            else
                            {
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Adds this sequence's contribution, filtered by the same date
                                    // window, to the existing totals. The rows updated are those
                                    // under the sequence whose motive equals
                                    // dCodEvaluacionInicial.
                                    MiComando.CommandText = "UPDATE EVALTOTALCOMPROMXSEMESTRE_TED ET " +
                                    " SET ET.TOTALCOMPROMISOXSEMESTRE = " +
                                    " ( " +
                                    "  ROUND (ET.TOTALCOMPROMISOXSEMESTRE + " +
                                    "   ( " +
                                    "     SELECT CON.RESULTADO " +
                                    "     FROM EVALTOTALCOMPROMXSEMESTRE_TED ET2, " +
                                    "     ( " +
                                    "       SELECT " +
                                    "         SUM " +
                                    "         ( " +
                                    "           EEC.CALIFICACION * " +
                                    "           ( " +
                                    "             SELECT PORCENTAJEDIASEVALUADOS " +
                                    "             FROM EvalPorcentDiasEvaluados_TED EPDE " +
                                    "             WHERE EPDE.CODEVALUACION = EEC.CODEVALUACION " +
                                    "             AND EPDE.CodEmpleado = EEC.CodEmpleado " +
                                    "             AND EPDE.Secuencia = EEC.Secuencia " +
                                    "          ) " +
                                    "         ) " +
                                    "      AS RESULTADO, " +
                                    "       EEC.CODCOMPROMISO " +
                                    "       From EvalEmpleadoCompromiso_TED EEC " +
                                    "       INNER JOIN EVALUACIONEMPLEADO2_TED EE ON EE.CODEVALUACION = EEC.CodEvaluacion " +
                                    "         AND EE.CODEMPLEADO = EEC.CodEmpleado " +
                                    "         AND EE.SECUENCIA = EEC.SECUENCIA " +
                                    "       WHERE EEC.CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "      AND EEC.CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "      AND EEC.SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                    "      AND (EE.FECHAINI <= " +
                                    "       ( " +
                                    "         SELECT FECHAFIN" +
                                    "         FROM EVALUACIONEMPLEADO2_TED EE2" +
                                    "         WHERE EE2.CODEVALUACION = EEC.CODEVALUACION" +
                                    "         AND EE2.CODEMPLEADO = EEC.CODEMPLEADO" +
                                    "         AND EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                    "       )" +
                                    "        AND EE.FECHAINI > " +
                                    "       ( " +
                                    "         SELECT FECHAFIN" +
                                    "         FROM EVALUACIONEMPLEADO2_TED EE2" +
                                    "         WHERE EE2.CODEVALUACION = EEC.CODEVALUACION" +
                                    "         AND EE2.CODEMPLEADO = EEC.CODEMPLEADO" +
                                    "         AND EE2.CODEVALUACIONMOTIVO = " + dCodEvaluacionInicial.ToString() +
                                    "       ) )" +
                                    "       GROUP BY EEC.CodEvaluacion, EEC.CodEmpleado, EEC.CodCompromiso " +
                                    "     ) CON " +
                                    "     WHERE CON.CODCOMPROMISO = ET2.CODCOMPROMISO" +
                                    "     AND ET.CODCOMPROMISO = ET2.CODCOMPROMISO" +
                                    "   ), 2 )" +
                                    " )" +
                                    " WHERE ET.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND ET.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    " AND SECUENCIA = " +
                                    " (SELECT SECUENCIA" +
                                    "   FROM EVALUACIONEMPLEADO2_TED EEM" +
                                    "   WHERE EEM.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "  AND EEM.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "  AND EEM.CODEVALUACIONMOTIVO = " + dCodEvaluacionInicial.ToString() +
                                    " )";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    // The update's count is returned as CantInsertados.
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }
        /// <summary>
        /// Fills EvalTotalPorTipoCompromiso_TED with one total per commitment type, summed from
        /// EvalTotalCompromisoXDias_TED over a group of sequences, plus TOTALXSEMESTRE, which is
        /// that sum halved (or 0 in one insert). Without either flag, the group depends on this
        /// sequence's motive. With a flag, the method either inserts first totals or adds this
        /// sequence's totals onto existing rows of an earlier sequence. It must run after
        /// InsertarTotalCompromisoXDias.
        /// </summary>
        public int InsertarTotalPorTipoCompromiso(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados = 0;
            try
            {
                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    // Evaluation-level flags plus the sequence-level EstaDentroDeExtraordinaria
                    // check. EstaDentroDePeriodoInferiorAUnAnno is read only inside the flagged
                    // branch.
                    bool tieneExtraordinaria = evaEmpBD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);
                    bool tieneInferiorAUnAnno = evaEmpBD.TieneEvaluacionPeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado);
                    bool dentroDeExtraordinaria = evaEmpBD.EstaDentroDeExtraordinaria(dCodEvaluacion, dCodEmpleado, dSecuencia);
                    // Configuration 6090 is text spliced into IN(...) clauses, so it has to be a
                    // list of motive codes in SQL form. The subqueries that use it are scalar, so
                    // the list together with the date condition must match a single sequence.
                    string dCodEvaluacionesAnteriores = Motor.LeerConfiguracion(6090, "");
                    // Configuration keys 6089 and 6115 feed the flagged branch; 6113, 6088 and
                    // 6114 (dCodEvalMotivo1 to 3) feed the unflagged one.
                    decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6089, "0").ToString());
                    decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6115, "0").ToString());
                    decimal dCodCompTipoWorkFlow = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
                    decimal dCodCompTipoDesempeno = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));
                    decimal dCodEvalMotivo1 = decimal.Parse(Motor.LeerConfiguracion(6113, "0"));
                    decimal dCodEvalMotivo2 = decimal.Parse(Motor.LeerConfiguracion(6088, "0").ToString());
                    decimal dCodEvalMotivo3 = decimal.Parse(Motor.LeerConfiguracion(6114, "0").ToString());

                    if ((!tieneExtraordinaria) && (!tieneInferiorAUnAnno))
                    {
                        // dEvaluacionMotivoAUsar is the sequence's own motive when it equals
                        // dCodEvalMotivo1 or dCodEvalMotivo3, and 0 otherwise.
                        decimal dCodEvaluacionMotivo = evaEmpBD.ObtenerCodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        decimal dEvaluacionMotivoAUsar = 0;
                        if (dCodEvaluacionMotivo == dCodEvalMotivo1)
                        {
                            dEvaluacionMotivoAUsar = dCodEvalMotivo1;
                        }
                        else if (dCodEvaluacionMotivo == dCodEvalMotivo3)
                        {
                            dEvaluacionMotivoAUsar = dCodEvalMotivo3;
                        }

                        if ((dCodEvaluacionMotivo == dCodEvalMotivo1) || (dCodEvaluacionMotivo == dCodEvalMotivo3))
                        {
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Sums the type totals over every sequence starting on or before
                                // the FECHAFIN of the sequence with the chosen motive, storing
                                // that motive and that sequence's number on each row. Totals of 45
                                // and 40 for one type give TOTEVALPORTIPOCOMPROMISO 85 and
                                // TOTALXSEMESTRE 42.5.
                                MiComando.CommandText = "INSERT INTO EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " SELECT EE.CODEVALUACION, " +
                                    "        EE.CODEMPLEADO, " +
                                    "         CODCOMPROMISOTIPO, " +
                                    "         SUM(TOTALCOMPROMISOXDIASEVALUADOS) AS TOTEVALPORTIPOCOMPROMISO, " +
                                    "        (SELECT CODEVALUACIONMOTIVO FROM evaluacionempleado2_ted " +
                                    "           WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "          AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "          AND CODEVALUACIONMOTIVO IN(" + dEvaluacionMotivoAUsar.ToString() + ")) AS CODEVALUACIONMOTIVO, " +
                                    "        (SELECT SECUENCIA FROM evaluacionempleado2_ted " +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO IN(" + dEvaluacionMotivoAUsar.ToString() + ")) AS SECUENCIA, " +
                                    "      SUM(TOTALCOMPROMISOXDIASEVALUADOS) / 2 AS TOTALXSEMESTRE " +
                                    " FROM EVALTOTALCOMPROMISOXDIAS_TED ETCD " +
                                    " INNER JOIN EVALUACIONEMPLEADO2_TED EE ON EE.CODEVALUACION = ETCD.CodEvaluacion " +
                                    " AND EE.CODEMPLEADO = ETCD.CodEmpleado " +
                                    " AND EE.SECUENCIA = ETCD.SECUENCIA" +
                                    " WHERE ETCD.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND ETCD.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                     " AND ETCD.secuencia in( SELECT EE2.SECUENCIA " +
                                     " FROM EVALUACIONEMPLEADO2_TED EE2 " +
                                     " WHERE EE2.CODEMPLEADO = ETCD.CODEMPLEADO " +
                                     " AND ETCD.CODEVALUACION = EE2.CODEVALUACION " +
                                     " AND(" +
                                    "     EE2.FECHAINI <= ( " +
                                    "          SELECT FECHAFIN" +
                                    "          FROM EVALUACIONEMPLEADO2_TED EE22" +
                                    "          WHERE EE22.CODEVALUACION = ETCD.CODEVALUACION" +
                                    "          AND EE22.CODEMPLEADO = ETCD.CODEMPLEADO" +
                                    "          AND EE22.SECUENCIA = (" +
                                    "              SELECT SECUENCIA" +
                                    "              FROM EVALUACIONEMPLEADO2_TED EEM" +
                                    "              WHERE EEM.CODEVALUACION = ETCD.CODEVALUACION" +
                                    "              AND EEM.CODEMPLEADO = ETCD.CODEMPLEADO" +
                                    "              AND EEM.CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                    "         )" +
                                    "        )" +
                                    "    )" +
                                    " )" +
                                    " GROUP BY CODCOMPROMISOTIPO, EE.CODEVALUACION, EE.CODEMPLEADO";

                                // Only the evaluation and the employee are bound; this statement
                                // has no Secuencia placeholder.
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                        else if (dCodEvaluacionMotivo == dCodEvalMotivo2)
                        {
                            // For the dCodEvalMotivo2 motive (configuration 6088), the group is
                            // the sequences starting after the FECHAFIN of the sequence whose
                            // motive equals 2 in the SQL text. The stored motive and sequence are
                            // those of the dCodEvalMotivo2 sequence. Any other motive inserts
                            // nothing and returns 0.
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                MiComando.CommandText = "INSERT INTO EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " SELECT EE.CODEVALUACION, " +
                                    "        EE.CODEMPLEADO, " +
                                    "         CODCOMPROMISOTIPO, " +
                                    "         SUM(TOTALCOMPROMISOXDIASEVALUADOS) AS TOTEVALPORTIPOCOMPROMISO, " +
                                    "        (SELECT CODEVALUACIONMOTIVO FROM evaluacionempleado2_ted " +
                                    "           WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "          AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "          AND CODEVALUACIONMOTIVO IN(" + dCodEvalMotivo2.ToString() + ")) AS CODEVALUACIONMOTIVO, " +
                                    "        (SELECT SECUENCIA FROM evaluacionempleado2_ted " +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO IN(" + dCodEvalMotivo2.ToString() + ")) AS SECUENCIA, " +
                                    "      SUM(TOTALCOMPROMISOXDIASEVALUADOS) / 2 AS TOTALXSEMESTRE " +
                                    " FROM EVALTOTALCOMPROMISOXDIAS_TED ETCD " +
                                    " INNER JOIN EVALUACIONEMPLEADO2_TED EE ON EE.CODEVALUACION = ETCD.CodEvaluacion " +
                                    " AND EE.CODEMPLEADO = ETCD.CodEmpleado " +
                                    " AND EE.SECUENCIA = ETCD.SECUENCIA" +
                                    " WHERE ETCD.CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND ETCD.CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                     " AND ETCD.secuencia in( SELECT EE2.SECUENCIA " +
                                     " FROM EVALUACIONEMPLEADO2_TED EE2 " +
                                     " WHERE EE2.CODEMPLEADO = ETCD.CODEMPLEADO " +
                                     " AND ETCD.CODEVALUACION = EE2.CODEVALUACION " +
                                     " AND(" +
                                    "     EE2.FECHAINI > ( " +
                                    "          SELECT FECHAFIN" +
                                    "          FROM EVALUACIONEMPLEADO2_TED EE22" +
                                    "          WHERE EE22.CODEVALUACION = ETCD.CODEVALUACION" +
                                    "          AND EE22.CODEMPLEADO = ETCD.CODEMPLEADO" +
                                    "          AND EE22.SECUENCIA = (" +
                                    "              SELECT SECUENCIA" +
                                    "              FROM EVALUACIONEMPLEADO2_TED EEM" +
                                    "              WHERE EEM.CODEVALUACION = ETCD.CODEVALUACION" +
                                    "              AND EEM.CODEMPLEADO = ETCD.CODEMPLEADO" +
                                    "              AND EEM.CODEVALUACIONMOTIVO = " + 2 +
                                    "         )" +
                                    "        )" +
                                    "    )" +
                                    " )" +
                                    " GROUP BY CODCOMPROMISOTIPO, EE.CODEVALUACION, EE.CODEMPLEADO";

                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                    }
                    else
                    {
                        // Sequence-level check for the shorter period, read only in the flagged
                        // branch.
                        bool dentroDeInferiorAUnAnno = evaEmpBD.EstaDentroDePeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado, dSecuencia);

                        if (dentroDeExtraordinaria || dentroDeInferiorAUnAnno)
                        {
                            // Anchor motive: configuration 6089 when inside the extraordinary
                            // case, 6115 when only inside the shorter period.
                            decimal dEvaluacionMotivoAUsar = decimal.Parse("0");
                            if (dentroDeExtraordinaria) dEvaluacionMotivoAUsar = dCodEvaluacionOrdinaria;
                            else if (dentroDeInferiorAUnAnno) dEvaluacionMotivoAUsar = dCodEvaluacionExtraordinaria;
                            if (dentroDeExtraordinaria)
                            {
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Inside the extraordinary case, the type totals of sequences
                                    // starting before the anchor's fechaini are deleted first so
                                    // the insert below rebuilds them. The delete's count is not
                                    // kept.
                                    MiComando.CommandText = "DELETE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                     " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                     " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                     " AND SECUENCIA IN(" +
                                     "           SELECT secuencia FROM evaluacionempleado2_ted" +
                                     "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                     "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                     "          AND FECHAINI < (" +
                                     "               SELECT fechaini FROM evaluacionempleado2_ted" +
                                     "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                     "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                     "              AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                     "          )" +
                                     "       ) ";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                            decimal dCantInsertadaEnExtraordinariaOInferior;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Counts the type totals already stored under the earlier
                                // sequence, the one with a 6090-list motive starting on or before
                                // the anchor's fechaini. Zero means the totals still have to be
                                // inserted; otherwise this sequence's totals are added to them.
                                MiComando.CommandText = "SELECT Count(*) FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    " AND SECUENCIA = " +
                                    " (SELECT SECUENCIA " +
                                    "  FROM evaluacionempleado2_ted " +
                                    "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "  AND FECHAINI <= ( " +
                                    "      SELECT fechaini " +
                                    "      FROM evaluacionempleado2_ted " +
                                    "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                    "  )" +
                                    ")";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                dCantInsertadaEnExtraordinariaOInferior = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());
                            }

                            if (dCantInsertadaEnExtraordinariaOInferior == 0)
                            {
                                if (dentroDeExtraordinaria)
                                {
                                    //este es para los WorkFlow
                                    using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                    {
                                        // Extraordinary case, first pass, dCodCompTipoWorkFlow:
                                        // the SUM of that type's totals over every sequence of the
                                        // employee in the evaluation. It is stored under the
                                        // earlier sequence's motive and number, with half the sum
                                        // as TOTALXSEMESTRE.
                                        MiComando.CommandText = "INSERT INTO EVALTOTALPORTIPOCOMPROMISO_TED " +
                                         " SELECT CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, SUM(TOTALCOMPROMISOXDIASEVALUADOS)AS TOTEVALPORTIPOCOMPROMISO, " +
                                         " (SELECT CODEVALUACIONMOTIVO " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                         "  AND FECHAINI <= ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "  )" +
                                         " ) AS CODEVALUACIONMOTIVO, " +
                                         " (SELECT SECUENCIA " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                         "  AND FECHAINI <= ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "  )" +
                                         " )" +
                                         " AS SECUENCIA, " +
                                         " SUM(TOTALCOMPROMISOXDIASEVALUADOS)/2 AS TOTALXSEMESTRE " +
                                         " FROM EVALTOTALCOMPROMISOXDIAS_TED " +
                                         " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                          " AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                         " GROUP BY CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO ";
                                        Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                        Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                        // This count is overwritten by the desempeño insert that
                                        // follows.
                                        CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                    }
                                    //Este es para desempeno
                                    using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                    {
                                        // Same insert for dCodCompTipoDesempeno, except that
                                        // TOTEVALPORTIPOCOMPROMISO is the AVG of the per-sequence
                                        // totals while TOTALXSEMESTRE stays SUM / 2. Totals of 45
                                        // and 55 store 50 in both columns.
                                        MiComando.CommandText = "INSERT INTO EVALTOTALPORTIPOCOMPROMISO_TED " +
                                         " SELECT CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, AVG(TOTALCOMPROMISOXDIASEVALUADOS)AS TOTEVALPORTIPOCOMPROMISO, " +
                                         " (SELECT CODEVALUACIONMOTIVO " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                         "  AND FECHAINI <= ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "  )" +
                                         " ) AS CODEVALUACIONMOTIVO, " +
                                         " (SELECT SECUENCIA " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                         "  AND FECHAINI <= ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "  )" +
                                         " )" +
                                         " AS SECUENCIA, " +
                                         " SUM(TOTALCOMPROMISOXDIASEVALUADOS)/2 AS TOTALXSEMESTRE " +
                                         " FROM EVALTOTALCOMPROMISOXDIAS_TED " +
                                         " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                          " AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                         " GROUP BY CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO ";
                                        Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                        Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                        CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                    }
                                }
                                else
                                {
                                    using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                    {
                                        // Shorter-period case, first pass: one SUM row per type
                                        // over all stored totals, without the type filter used in
                                        // the extraordinary case.
                                        MiComando.CommandText = "INSERT INTO EVALTOTALPORTIPOCOMPROMISO_TED " +
                                         " SELECT CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, SUM(TOTALCOMPROMISOXDIASEVALUADOS)AS TOTEVALPORTIPOCOMPROMISO, " +
                                         " (SELECT CODEVALUACIONMOTIVO " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                         "  AND FECHAINI <= ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "  )" +
                                         " ) AS CODEVALUACIONMOTIVO, " +
                                         " (SELECT SECUENCIA " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                         "  AND FECHAINI <= ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "  )" +
                                         " )" +
                                         " AS SECUENCIA, " +
                                         " SUM(TOTALCOMPROMISOXDIASEVALUADOS)/2 AS TOTALXSEMESTRE " +
                                         " FROM EVALTOTALCOMPROMISOXDIAS_TED " +
                                         " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         " GROUP BY CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO ";
                                        Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                        Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                        CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                    }
                                }
                            }
                            else
                            {
                                // Rows already exist, so the earlier sequence's number is looked
                                // up; the updated rows are moved to it.
                                decimal dSecuencia1 = 0;
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    MiComando.CommandText = "SELECT SECUENCIA " +
                                        " FROM EVALUACIONEMPLEADO2_TED " +
                                        " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                        " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                        " AND CODEVALUACIONMOTIVO = " +
                                        " (SELECT CODEVALUACIONMOTIVO " +
                                        "  FROM evaluacionempleado2_ted " +
                                        "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                        "  AND FECHAINI <= ( " +
                                        "      SELECT fechaini " +
                                        "      FROM evaluacionempleado2_ted " +
                                        "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        "      AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                        "  )" +
                                        ")";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    // The scalar query's result is parsed as decimal. LeerEscalar
                                    // receives 0 as its second argument.
                                    dSecuencia1 = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());
                                }
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Workflow row of the earlier motive: SECUENCIA becomes
                                    // dSecuencia1 and TOTEVALPORTIPOCOMPROMISO becomes this
                                    // sequence's workflow total plus the stored value, so 30 plus
                                    // 85 gives 115. The stored value comes from a subquery on the
                                    // same table, so it is the value before this update.
                                    // TOTALXSEMESTRE is left unchanged.
                                    MiComando.CommandText = "UPDATE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " SET SECUENCIA = " + dSecuencia1.ToString() + ", " +
                                    " TOTEVALPORTIPOCOMPROMISO = " +
                                    " (" +
                                    "       SELECT  SUM(TOTALCOMPROMISOXDIASEVALUADOS)" +
                                    "       FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                                    "       WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "      AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "      AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                    "      AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                    "      )" +
                                    "       +" +
                                    "       (SELECT TOTEVALPORTIPOCOMPROMISO " +
                                    "        FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    "        WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "       AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                    "       AND CODEVALUACIONMOTIVO = " +
                                    "       (" +
                                    "           SELECT CODEVALUACIONMOTIVO" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "          AND FECHAINI <= (" +
                                    "               SELECT fechaini" +
                                    "               FROM evaluacionempleado2_ted" +
                                    "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "              AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                    "          )" +
                                    "        )" +
                                    "       )" +
                                    "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    " AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                    " AND CODEVALUACIONMOTIVO = " +
                                    " (" +
                                    "       SELECT CODEVALUACIONMOTIVO" +
                                    "       FROM evaluacionempleado2_ted" +
                                    "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "     AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                    "       AND FECHAINI <= (" +
                                    "           SELECT fechaini" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                    "      )  ) ";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    // The workflow update's count is not kept.
                                    Motor.EjecutarNoQuery(MiComando);
                                }
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Same update for dCodCompTipoDesempeno. Its count becomes the
                                    // method's return value.
                                    MiComando.CommandText = "UPDATE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " SET SECUENCIA = " + dSecuencia1.ToString() + ", " +
                                    " TOTEVALPORTIPOCOMPROMISO = " +
                                    " (" +
                                    "       SELECT  SUM(TOTALCOMPROMISOXDIASEVALUADOS)" +
                                    "       FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                                    "       WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "      AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "      AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                    "      AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                    "      )" +
                                    "       +" +
                                    "       (SELECT TOTEVALPORTIPOCOMPROMISO " +
                                    "        FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    "        WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "       AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                    "       AND CODEVALUACIONMOTIVO = " +
                                    "       (" +
                                    "           SELECT CODEVALUACIONMOTIVO" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "          AND FECHAINI <= (" +
                                    "               SELECT fechaini" +
                                    "               FROM evaluacionempleado2_ted" +
                                    "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "              AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                    "          )" +
                                    "        )" +
                                    "       )" +
                                    "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    " AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                    " AND CODEVALUACIONMOTIVO =" +
                                    " (" +
                                    "       SELECT CODEVALUACIONMOTIVO" +
                                    "       FROM evaluacionempleado2_ted" +
                                    "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "     AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "       AND FECHAINI <= (" +
                                    "           SELECT fechaini" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                    "      )  ) ";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                        }
                        else
                        {

                            decimal dCantInsertadaEnDia060;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Outside both periods: counts the totals stored under the
                                // sequence with a 6090-list motive that starts after the fechaini
                                // of the configuration 6089 sequence.
                                MiComando.CommandText = "SELECT Count(*) FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    " AND SECUENCIA = " +
                                    " (SELECT SECUENCIA " +
                                    "  FROM evaluacionempleado2_ted " +
                                    "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "  AND FECHAINI > ( " +
                                    "      SELECT fechaini " +
                                    "      FROM evaluacionempleado2_ted " +
                                    "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "      AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                    "  )" +
                                    ")";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                dCantInsertadaEnDia060 = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());
                            }
                            if (dCantInsertadaEnDia060 == 0)
                            {
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // First pass for a later sequence: one row per type with this
                                    // sequence's own total from EvalTotalCompromisoXDias_TED and
                                    // TOTALXSEMESTRE fixed at 0, stored under the later sequence's
                                    // motive and number.
                                    MiComando.CommandText = "INSERT INTO EVALTOTALPORTIPOCOMPROMISO_TED " +
                                         " SELECT CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, SUM(TOTALCOMPROMISOXDIASEVALUADOS)AS TOTEVALPORTIPOCOMPROMISO, " +
                                         " (SELECT CODEVALUACIONMOTIVO " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                         "  AND FECHAINI > ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                         "  )" +
                                         " ) AS CODEVALUACIONMOTIVO, " +
                                         " (SELECT SECUENCIA " +
                                         "  FROM evaluacionempleado2_ted " +
                                         "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                         "  AND FECHAINI > ( " +
                                         "      SELECT fechaini " +
                                         "      FROM evaluacionempleado2_ted " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "      AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                         "  )" +
                                         " ) AS SECUENCIA, " +
                                         " 0 AS TOTALXSEMESTRE " +
                                         " FROM EVALTOTALCOMPROMISOXDIAS_TED " +
                                         " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                         " GROUP BY CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, " +
                                         " CODEVALUACIONMOTIVO, SECUENCIA ";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);

                                }
                            }
                            else
                            {
                                // Rows already exist: find the later sequence's number, then add
                                // this sequence's totals onto the workflow row and the desempeño
                                // row in turn, moving both to that number.
                                decimal dSecuencia1 = 0;
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    MiComando.CommandText = "SELECT SECUENCIA " +
                                        " FROM EVALUACIONEMPLEADO2_TED " +
                                        " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                        " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                        " AND CODEVALUACIONMOTIVO = " +
                                        " (SELECT CODEVALUACIONMOTIVO " +
                                        "  FROM evaluacionempleado2_ted " +
                                        "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        "  AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                        "  AND FECHAINI > ( " +
                                        "      SELECT fechaini " +
                                        "      FROM evaluacionempleado2_ted " +
                                        "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        "      AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        "      AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                        "  )" +
                                        ")";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    dSecuencia1 = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());
                                }
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Same arithmetic as the in-period workflow update, anchored
                                    // after the 6089 sequence's fechaini instead of on or before
                                    // the anchor's.
                                    MiComando.CommandText = "UPDATE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " SET SECUENCIA = " + dSecuencia1.ToString() + ", " +
                                    " TOTEVALPORTIPOCOMPROMISO = " +
                                    " (" +
                                    "       SELECT  SUM(TOTALCOMPROMISOXDIASEVALUADOS)" +
                                    "       FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                                    "       WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "      AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "      AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                    "      AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                    "      )" +
                                    "       +" +
                                    "       (SELECT TOTEVALPORTIPOCOMPROMISO " +
                                    "        FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    "        WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "       AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                    "       AND CODEVALUACIONMOTIVO = " +
                                    "       (" +
                                    "           SELECT CODEVALUACIONMOTIVO" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "          AND FECHAINI > (" +
                                    "               SELECT fechaini" +
                                    "               FROM evaluacionempleado2_ted" +
                                    "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "              AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                    "          )" +
                                    "        )" +
                                    "       )" +
                                    "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    " AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                    " AND CODEVALUACIONMOTIVO = " +
                                    " (" +
                                    "       SELECT CODEVALUACIONMOTIVO" +
                                    "       FROM evaluacionempleado2_ted" +
                                    "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "     AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                    "       AND FECHAINI > (" +
                                    "           SELECT fechaini" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                    "      )  ) ";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    Motor.EjecutarNoQuery(MiComando);
                                }
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Desempeño counterpart; its count is what the method returns.
                                    MiComando.CommandText = "UPDATE EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    " SET SECUENCIA = " + dSecuencia1.ToString() + ", " +
                                    " TOTEVALPORTIPOCOMPROMISO = " +
                                    " (" +
                                    "       SELECT  SUM(TOTALCOMPROMISOXDIASEVALUADOS)" +
                                    "       FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                                    "       WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "      AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "      AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                    "      AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                    "      )" +
                                    "       +" +
                                    "       (SELECT TOTEVALPORTIPOCOMPROMISO " +
                                    "        FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                    "        WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "       AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "       AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                    "       AND CODEVALUACIONMOTIVO = " +
                                    "       (" +
                                    "           SELECT CODEVALUACIONMOTIVO" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "          AND FECHAINI > (" +
                                    "               SELECT fechaini" +
                                    "               FROM evaluacionempleado2_ted" +
                                    "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "              AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                    "          )" +
                                    "        )" +
                                    "       )" +
                                    "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    " AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                    " AND CODEVALUACIONMOTIVO =" +
                                    " (" +
                                    "       SELECT CODEVALUACIONMOTIVO" +
                                    "       FROM evaluacionempleado2_ted" +
                                    "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "     AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                    "       AND FECHAINI > (" +
                                    "           SELECT fechaini" +
                                    "           FROM evaluacionempleado2_ted" +
                                    "          WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    "         AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                    "      )  ) ";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }

            return CantInsertados;
        }
        /// <summary>
        /// Collapses EvalTotalPorTipoCompromiso_TED into EvalTotalCalificaXTipoComp_TED, one row
        /// per commitment type, only when neither evaluation-level flag is set. For the
        /// configuration 6088 motive it sums TOTALXSEMESTRE, so halves of 42.5 and 45 give 87.5.
        /// For the 6114 motive it sums TOTEVALPORTIPOCOMPROMISO. Other motives, and the flagged
        /// case, insert nothing and return 0.
        /// </summary>
        public int InsertarEvalTotalCalificaXTipoComp(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados = 0;
            try
            {
                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    string dCodEvaluacionesAnteriores = Motor.LeerConfiguracion(6090, "");
                    bool tieneExtraordinaria = evaEmpBD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);
                    bool tieneInferiorAUnAnno = evaEmpBD.TieneEvaluacionPeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado);
                    if ((!tieneExtraordinaria) && (!tieneInferiorAUnAnno))
                    {
                        decimal dCodEvaluacionMotivo = evaEmpBD.ObtenerCodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6088, "0"));
                        decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6114, "0"));
                        if (dCodEvaluacionMotivo == dCodEvaluacionOrdinaria)
                        {
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // SECUENCIA and CODEVALUACIONMOTIVO come from the sequence whose
                                // motive is in the 6090 list. Those subqueries are scalar, so the
                                // list must match one sequence of the employee.
                                MiComando.CommandText = "INSERT INTO EVALTOTALCALIFICAXTIPOCOMP_TED " +
                                " SELECT CODEVALUACION, CODEMPLEADO, " +
                                " (SELECT SECUENCIA " +
                                "  FROM evaluacionempleado2_ted " +
                                "  WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "   AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "   AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                ") AS SECUENCIA,  " +
                                " (SELECT CODEVALUACIONMOTIVO " +
                                "  FROM evaluacionempleado2_ted " +
                                "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "   AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "   AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                ") AS CODEVALUACIONMOTIVO, " +
                                " CODCOMPROMISOTIPO, " +
                                " SUM(TOTALXSEMESTRE) AS TOTALCALIFICAXTIPOCOMPROMISO " +
                                " FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " GROUP BY CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                        else if (dCodEvaluacionMotivo == dCodEvaluacionExtraordinaria)
                        {
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Same shape as the 6088 branch, but summing the full totals
                                // rather than the halved semester values.
                                MiComando.CommandText = "INSERT INTO EVALTOTALCALIFICAXTIPOCOMP_TED " +
                                " SELECT CODEVALUACION, CODEMPLEADO, " +
                                " (SELECT SECUENCIA " +
                                "  FROM evaluacionempleado2_ted " +
                                "  WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "   AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "   AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                ") AS SECUENCIA,  " +
                                " (SELECT CODEVALUACIONMOTIVO " +
                                "  FROM evaluacionempleado2_ted " +
                                "  WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "   AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "   AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ")" +
                                ") AS CODEVALUACIONMOTIVO, " +
                                " CODCOMPROMISOTIPO, " +
                                " SUM(TOTEVALPORTIPOCOMPROMISO) AS TOTALCALIFICAXTIPOCOMPROMISO " +
                                " FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " GROUP BY CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }

                        }
                    }
                }
            }
            catch (Exception Ex)
            {

                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }
        /// <summary>
        /// Turns the workflow type's total into a weighted percentage in
        /// EvalPorcentPorTipoComprom_TED: total * LIMITESUPERIOR / 100, with LIMITESUPERIOR taken
        /// from CALIFICACIONLIMITE4_TED for a motive, dCodCompTipoWorkFlow and attribute type 6112.
        /// A total of 87.5 with a limit of 40 gives 35. The flags decide which total and which
        /// motive are used.
        /// </summary>
        public int InsertarPorcentajePorTipoCompromiso(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados = 0;
            try
            {
                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    decimal dCodCompTipoWorkFlow = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
                    decimal dCodAtribTipoTecnico = decimal.Parse(Motor.LeerConfiguracion(6112, "0"));
                    bool tieneExtraordinaria = evaEmpBD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);
                    bool tieneInferiorAUnAnno = evaEmpBD.TieneEvaluacionPeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado);
                    if ((!tieneExtraordinaria) && (!tieneInferiorAUnAnno))
                    {
                        decimal dCodEvaluacionMotivo = evaEmpBD.ObtenerCodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6088, "0"));
                        decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6114, "0"));
                        if ((dCodEvaluacionMotivo == dCodEvaluacionOrdinaria) || (dCodEvaluacionMotivo == dCodEvaluacionExtraordinaria))
                        {
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Unflagged case for the 6088 or 6114 motives: the total comes
                                // from EvalTotalCalificaXTipoComp_TED for this sequence. The
                                // limit's motive is that of the employee's row with TIPO = 'N',
                                // which must be a single row.
                                MiComando.CommandText = "INSERT INTO EVALPORCENTPORTIPOCOMPROM_TED " +
                                    " SELECT CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, " +
                                    " (TOTALCALIFICAXTIPOCOMPROMISO " +
                                    " * " +
                                    "(SELECT LIMITESUPERIOR " +
                                    "   FROM CALIFICACIONLIMITE4_TED " +
                                    "   WHERE CODEVALUACIONMOTIVO = ( " +
                                    "       SELECT CODEVALUACIONMOTIVO " +
                                    "         FROM EVALUACIONEMPLEADO2_TED " +
                                    "         WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                    "        AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                    "        AND TIPO = 'N' " +
                                    "    ) " +
                                    "    AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                    "   AND CODATRIBUTOTIPO = " + dCodAtribTipoTecnico + ")" +
                                    " )/ 100 AS PORCENTPORTIPOCOMPROM, SECUENCIA, CODEVALUACIONMOTIVO" +
                                    " FROM EVALTOTALCALIFICAXTIPOCOMP_TED " +
                                    " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                    " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                    " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                    " AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow;
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                    }
                    else
                    {
                        bool dentroDeExtraordinaria = evaEmpBD.EstaDentroDeExtraordinaria(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        bool dentroDeInferiorAUnAnno = evaEmpBD.EstaDentroDePeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        string dCodEvaluacionesAnteriores = Motor.LeerConfiguracion(6090, "");
                        // In this branch the motive codes come from configuration 6089 and 6115,
                        // not from the 6088 and 6114 used above.
                        decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6089, "0").ToString());
                        decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6115, "0").ToString());
                        if (dentroDeExtraordinaria || dentroDeInferiorAUnAnno)
                        {
                            decimal dEvaluacionMotivoAUsar = decimal.Parse("0");
                            if (dentroDeExtraordinaria) dEvaluacionMotivoAUsar = dCodEvaluacionOrdinaria;
                            else if (dentroDeInferiorAUnAnno) dEvaluacionMotivoAUsar = dCodEvaluacionExtraordinaria;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Inside a period, all existing percentages of the employee in the
                                // evaluation are deleted before reinserting, so the table holds
                                // only this run's rows. The delete's count is not kept.
                                MiComando.CommandText = "DELETE EVALPORCENTPORTIPOCOMPROM_TED " +
                                " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado");
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                Motor.EjecutarNoQuery(MiComando);
                            }
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Reinserts from EvalTotalCompromisoXDias_TED for every sequence
                                // starting on or before the anchor's fechaini, one row per
                                // sequence. The limit's motive is the earlier sequence's motive
                                // from the 6090 list.
                                MiComando.CommandText = "INSERT INTO EVALPORCENTPORTIPOCOMPROM_TED " +
                                " SELECT CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, " +
                                " ( " +
                                "  TOTALCOMPROMISOXDIASEVALUADOS " +
                                " * ( " +
                                "       SELECT LIMITESUPERIOR " +
                                "       FROM CALIFICACIONLIMITE4_TED " +
                                "       WHERE CODEVALUACIONMOTIVO = ( " +
                                "           SELECT CODEVALUACIONMOTIVO FROM evaluacionempleado2_ted " +
                                "           WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "          AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                "           AND FECHAINI <= ( " +
                                "               SELECT fechaini " +
                                "               FROM evaluacionempleado2_ted " +
                                "              WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "             AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "             AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                "          ) " +
                                "       ) " +
                                "       AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                "      AND CODATRIBUTOTIPO = " + dCodAtribTipoTecnico +
                                "  ) " +
                                "  )/ 100 AS PORCENTPORTIPOCOMPROM, " +
                                " SECUENCIA, CODEVALUACIONMOTIVO" +
                                " FROM EVALTOTALCOMPROMISOXDIAS_TED " +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                " AND SECUENCIA IN ( " +
                                "    SELECT SECUENCIA FROM evaluacionempleado2_ted " +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI <= ( " +
                                "               SELECT fechaini " +
                                "               FROM evaluacionempleado2_ted " +
                                "              WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "             AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "             AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() + " " +
                                "          ) " +
                                " ) ";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                        else
                        {
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Outside the period, only this sequence's row is inserted. The
                                // limit is keyed by the 6090-list motive whose sequence starts
                                // after the 6089 sequence's fechaini.
                                MiComando.CommandText = "INSERT INTO EVALPORCENTPORTIPOCOMPROM_TED " +
                                " SELECT CODEVALUACION, CODEMPLEADO, CODCOMPROMISOTIPO, " +
                                " ( " +
                                "  TOTALCOMPROMISOXDIASEVALUADOS " +
                                " * ( " +
                                "       SELECT LIMITESUPERIOR " +
                                "       FROM CALIFICACIONLIMITE4_TED " +
                                "       WHERE CODEVALUACIONMOTIVO = ( " +
                                "           SELECT CODEVALUACIONMOTIVO FROM evaluacionempleado2_ted " +
                                "           WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "          AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") " +
                                "           AND FECHAINI > ( " +
                                "               SELECT fechaini " +
                                "               FROM evaluacionempleado2_ted " +
                                "              WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "             AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "             AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() +
                                "          ) " +
                                "       ) " +
                                "       AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                "       AND CODATRIBUTOTIPO = " + dCodAtribTipoTecnico +
                                "  ) " +
                                "  )/ 100 AS PORCENTPORTIPOCOMPROM, " +
                                " SECUENCIA, CODEVALUACIONMOTIVO" +
                                " FROM EVALTOTALCOMPROMISOXDIAS_TED " +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                                " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia");
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                    }

                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }
        /// <summary>
        /// Writes the employee's overall grade into CALIFICACIONEMPLEADO_TED, only when called for
        /// the sequence tied to the configuration 6090 list; calls for any other sequence insert
        /// nothing and return 0. The grade adds the workflow percentage from
        /// EvalPorcentPorTipoComprom_TED and the dCodCompTipoDesempeno total, plus in most branches
        /// a control-interno grade. The percentage and total steps must have run first.
        /// </summary>
        public int InsertarCalificacionEmpleado(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados = 0;
            try
            {
                // Configuration 6088 selects whose control-interno grade is added, both in the
                // unflagged branch and in the later-sequence branch.
                decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6088, "0").ToString());
                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    string dCodEvaluacionesAnteriores = Motor.LeerConfiguracion(6090, "");
                    decimal dCodCompTipoDesempeno = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));
                    bool tieneExtraordinaria = evaEmpBD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);
                    bool tieneInferiorAUnAnno = evaEmpBD.TieneEvaluacionPeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado);
                    if (!tieneExtraordinaria && !tieneInferiorAUnAnno)
                    {
                        decimal dSecuencia1 = 0;
                        using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                        {
                            // Looks up the number of the sequence with a 6090-list motive; the
                            // insert runs only when dSecuencia equals it.
                            MiComando.CommandText = "SELECT SECUENCIA FROM evaluacionempleado2_ted "
                            + " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion")
                            + " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado")
                            + " AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") ";
                            Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                            dSecuencia1 = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());
                        }

                        if (dSecuencia == dSecuencia1)
                        {
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Percentage 35 plus desempeño total 45 plus a control-interno
                                // grade of 8 gives 88. The CASE adds 0 when the 6088-motive
                                // sequence has no non-NULL control-interno value, so a missing
                                // grade does not turn the sum into NULL. The percentage subquery
                                // is scalar, so the table must hold one row for the employee in
                                // the evaluation.
                                MiComando.CommandText = "INSERT INTO CALIFICACIONEMPLEADO_TED " +
                                 " SELECT CODEVALUACION, CODEMPLEADO, " +
                                 " ( " +
                                 "   (" +
                                 "       SELECT PORCENTPORTIPOCOMPROM " +
                                 "   FROM EVALPORCENTPORTIPOCOMPROM_TED " +
                                 "   WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                 "   AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                 "  ) " +
                                 "  + " +
                                 "  (SELECT TOTALCALIFICAXTIPOCOMPROMISO" +
                                 "  FROM EVALTOTALCALIFICAXTIPOCOMP_TED" +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "    AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "   AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                "  )" +
                                "  + " +
                                "  CASE(SELECT COUNT(CALIFICACIONCONTROLINTERNO)" +
                                "   FROM EVALUACIONEMPLEADO2_TED" +
                                "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "   AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "   AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() + ")" +
                                "   WHEN 0" +
                                "   THEN 0" +
                                "   ELSE" +
                                "   (SELECT CALIFICACIONCONTROLINTERNO" +
                                "     FROM EVALUACIONEMPLEADO2_TED" +
                                "    WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "    AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "    AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() + ")" +
                                "   END" +
                                "  ) AS CALIFICACIONEMPLEADO, CODEVALUACIONMOTIVO, SECUENCIA" +
                                 " FROM EVALUACIONEMPLEADO2_TED " +
                                 " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                 " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                 " GROUP BY CODEVALUACION, CODEMPLEADO, CODEVALUACIONMOTIVO, SECUENCIA ";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                    }
                    else
                    {
                        bool dentroDeInferiorAUnAnno = evaEmpBD.EstaDentroDePeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        bool dentroDeExtraordinaria = evaEmpBD.EstaDentroDeExtraordinaria(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        decimal dCodEvaluacionOrdinariaNew = decimal.Parse(Motor.LeerConfiguracion(6089, "0").ToString());
                        decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6115, "0").ToString());
                        if (dentroDeExtraordinaria || dentroDeInferiorAUnAnno)
                        {
                            decimal dEvaluacionMotivoAUsar = decimal.Parse("0");
                            // Anchor motive: configuration 6089 when inside the extraordinary
                            // case, 6115 when only inside the shorter period.
                            if (dentroDeExtraordinaria) dEvaluacionMotivoAUsar = dCodEvaluacionOrdinariaNew;
                            else if (dentroDeInferiorAUnAnno) dEvaluacionMotivoAUsar = dCodEvaluacionExtraordinaria;
                            decimal dSecuencia1 = 0;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Earlier sequence: a 6090-list motive starting on or before the
                                // anchor's fechaini.
                                MiComando.CommandText = "SELECT SECUENCIA FROM evaluacionempleado2_ted "
                                    + " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion")
                                    + " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado")
                                    + " AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") "
                                    + " AND FECHAINI <= ( "
                                    + "    SELECT fechaini "
                                    + "    FROM evaluacionempleado2_ted "
                                    + "    WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion")
                                    + "    AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado")
                                    + "    AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString()
                                    + "    )";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                dSecuencia1 = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());
                            }
                            if (dSecuencia == dSecuencia1)
                            {
                                if (dentroDeInferiorAUnAnno)
                                {
                                    using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                    {
                                        // Shorter period: sums every percentage of the sequences
                                        // on or before the anchor's fechaini, adds the stored
                                        // desempeño total for those sequences, and adds the
                                        // anchor-motive sequence's control-interno grade when it
                                        // has one.
                                        MiComando.CommandText = "INSERT INTO CALIFICACIONEMPLEADO_TED " +
                                         " SELECT CODEVALUACION, CODEMPLEADO, " +
                                         " ( " +
                                         "   (" +
                                         "       SELECT SUM(PORCENTPORTIPOCOMPROM) " +
                                         "       FROM EVALPORCENTPORTIPOCOMPROM_TED " +
                                         "      WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                         "      AND SECUENCIA IN( " +
                                         "          SELECT secuencia " +
                                         "          FROM evaluacionempleado2_ted" +
                                         "         WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "         AND FECHAINI <= ( " +
                                         "              SELECT fechaini " +
                                         "              FROM evaluacionempleado2_ted " +
                                         "              WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "              AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "          ) " +
                                         "      ) " +
                                         "  ) " +
                                         "  + " +
                                         "  ( " +
                                         "      SELECT TOTEVALPORTIPOCOMPROMISO " +
                                         "      FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "     AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                         "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "     AND SECUENCIA IN( " +
                                         "         SELECT secuencia FROM evaluacionempleado2_ted " +
                                         "         WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "        AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "        AND FECHAINI <= ( " +
                                         "             SELECT fechaini " +
                                         "             FROM evaluacionempleado2_ted " +
                                         "             WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "             AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "             AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "         ) " +
                                         "     ) " +
                                         " ) " +
                                         "  + " +
                                         "  (" +
                                        "   CASE(SELECT COUNT(CALIFICACIONCONTROLINTERNO)" +
                                        "    FROM EVALUACIONEMPLEADO2_TED" +
                                        "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        "  AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        " AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() + ")" +
                                        "   WHEN 0" +
                                        "   THEN 0" +
                                        "  ELSE " +
                                        "   (SELECT CALIFICACIONCONTROLINTERNO" +
                                        "     FROM EVALUACIONEMPLEADO2_TED" +
                                        "    WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        "    AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        "    AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() + ")" +
                                        "   END" +
                                        "  )" +
                                        " ) AS CALIFICACIONEMPLEADO, CODEVALUACIONMOTIVO, SECUENCIA" +
                                        " FROM EVALUACIONEMPLEADO2_TED " +
                                        " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                        " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                       " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                        " GROUP BY CODEVALUACION, CODEMPLEADO,CODEVALUACIONMOTIVO, SECUENCIA";
                                        Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                        Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                        Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                        CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                    }
                                }
                                else
                                {
                                    using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                    {
                                        // Extraordinary case: the same two parts without a
                                        // control-interno term.
                                        MiComando.CommandText = "INSERT INTO CALIFICACIONEMPLEADO_TED " +
                                         " SELECT CODEVALUACION, CODEMPLEADO, " +
                                         " ( " +
                                         "   (" +
                                         "       SELECT SUM(PORCENTPORTIPOCOMPROM) " +
                                         "       FROM EVALPORCENTPORTIPOCOMPROM_TED " +
                                         "      WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                         "      AND SECUENCIA IN( " +
                                         "          SELECT secuencia " +
                                         "          FROM evaluacionempleado2_ted" +
                                         "         WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "         AND FECHAINI <= ( " +
                                         "              SELECT fechaini " +
                                         "              FROM evaluacionempleado2_ted " +
                                         "              WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "              AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "          ) " +
                                         "      ) " +
                                         "  ) " +
                                         "  + " +
                                         "  ( " +
                                         "      SELECT TOTEVALPORTIPOCOMPROMISO " +
                                         "      FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "     AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                         "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "     AND SECUENCIA IN( " +
                                         "         SELECT secuencia FROM evaluacionempleado2_ted " +
                                         "         WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "        AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "        AND FECHAINI <= ( " +
                                         "             SELECT fechaini " +
                                         "             FROM evaluacionempleado2_ted " +
                                         "             WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "             AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "             AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                         "         ) " +
                                         "     ) " +
                                         " ) " +
                                         " ) AS CALIFICACIONEMPLEADO, CODEVALUACIONMOTIVO, SECUENCIA" +
                                         " FROM EVALUACIONEMPLEADO2_TED " +
                                         " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                         " GROUP BY CODEVALUACION, CODEMPLEADO,CODEVALUACIONMOTIVO, SECUENCIA";
                                        Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                        Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                        Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                        CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                    }
                                }
                            }
                        }
                        else
                        {
                            decimal dSecuencia1 = 0;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Outside both periods: uses the 6090-list sequence that starts
                                // after the 6089 sequence.
                                MiComando.CommandText = "SELECT SECUENCIA FROM evaluacionempleado2_ted "
                                    + " WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion")
                                    + " AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado")
                                    + " AND CODEVALUACIONMOTIVO IN(" + dCodEvaluacionesAnteriores + ") "
                                    + " AND FECHAINI > ( "
                                    + "    SELECT fechaini "
                                    + "    FROM evaluacionempleado2_ted "
                                    + "    WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion")
                                    + "    AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado")
                                    + "    AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinariaNew.ToString()
                                    + "    )";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                dSecuencia1 = decimal.Parse(Motor.LeerEscalar(MiComando, 0).ToString());
                            }
                            if (dSecuencia == dSecuencia1)
                            {
                                using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                                {
                                    // Sums the percentages and the desempeño total over sequences
                                    // starting after the 6089 sequence's fechaini, then adds the
                                    // control-interno grade of the 6088-motive sequence.
                                    MiComando.CommandText = "INSERT INTO CALIFICACIONEMPLEADO_TED " +
                                     " SELECT CODEVALUACION, CODEMPLEADO, " +
                                     " ( " +
                                     "   (" +
                                     "       SELECT SUM(PORCENTPORTIPOCOMPROM) " +
                                     "       FROM EVALPORCENTPORTIPOCOMPROM_TED " +
                                         "      WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                         "      AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                         "      AND SECUENCIA IN( " +
                                         "          SELECT secuencia " +
                                         "          FROM evaluacionempleado2_ted" +
                                         "         WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "         AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "         AND FECHAINI > ( " +
                                         "              SELECT fechaini " +
                                         "              FROM evaluacionempleado2_ted " +
                                         "              WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "              AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinariaNew.ToString() +
                                         "          ) " +
                                         "      ) " +
                                         "  ) " +
                                         "  + " +
                                         "  ( " +
                                         "      SELECT TOTEVALPORTIPOCOMPROMISO " +
                                         "      FROM EVALTOTALPORTIPOCOMPROMISO_TED " +
                                         "      WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "     AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                                         "     AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "     AND SECUENCIA IN( " +
                                         "         SELECT secuencia FROM evaluacionempleado2_ted " +
                                         "         WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "        AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "        AND FECHAINI > ( " +
                                         "             SELECT fechaini " +
                                         "             FROM evaluacionempleado2_ted " +
                                         "             WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "             AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "             AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinariaNew.ToString() +
                                         "         ) " +
                                         "     ) " +
                                         " ) " +
                                         "  + " +
                                         "  CASE(SELECT COUNT(CALIFICACIONCONTROLINTERNO)" +
                                         "   FROM EVALUACIONEMPLEADO2_TED" +
                                         "   WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "   AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "   AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() + ")" +
                                         "   WHEN 0" +
                                         "   THEN 0" +
                                         "   ELSE" +
                                         "   (SELECT CALIFICACIONCONTROLINTERNO" +
                                         "     FROM EVALUACIONEMPLEADO2_TED" +
                                         "    WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         "    AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                         "    AND CODEVALUACIONMOTIVO = " + dCodEvaluacionOrdinaria.ToString() + ")" +
                                         "   END" +
                                         "  ) AS CALIFICACIONEMPLEADO, CODEVALUACIONMOTIVO, SECUENCIA" +
                                         " FROM EVALUACIONEMPLEADO2_TED " +
                                         " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                         " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                        " AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                                         " GROUP BY CODEVALUACION, CODEMPLEADO,CODEVALUACIONMOTIVO, SECUENCIA";
                                    Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                    Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                    Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                                    CantInsertados = Motor.EjecutarNoQuery(MiComando);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }
        /// <summary>
        /// Sets CALIFICACIONFINAL in EVALUACIONEMPLEADO2_TED from the type totals in
        /// EvalTotalCompromisoXDias_TED. Without either flag, the sequence gets the sum of its type
        /// totals, so a workflow 52 plus a desempeño 45 gives 97. With a flag, the two type totals
        /// are added explicitly, and earlier sequences are refreshed when this sequence lies inside
        /// a period. Returns the count of the last update run, or 0 on error.
        /// </summary>
        public int UpdateEvaluacionEmpleado(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
        {
            int CantInsertados = 0;
            try
            {
                using (EvaluacionEmpleado2BD evaEmpBD = new EvaluacionEmpleado2BD(Motor))
                {
                    bool tieneExtraordinaria = evaEmpBD.TieneEvaluacionExtraordinaria(dCodEvaluacion, dCodEmpleado);
                    bool tieneInferiorAUnAnno = evaEmpBD.TieneEvaluacionPeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado);
                    if ((!tieneExtraordinaria) && (!tieneInferiorAUnAnno))
                    {
                        using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                        {
                            // A sequence with no total rows gets NULL, because SUM over no rows is
                            // NULL.
                            MiComando.CommandText = "UPDATE EVALUACIONEMPLEADO2_TED " +
                            " SET CALIFICACIONFINAL = " +
                            " (" +
                            "  (" +
                            "   SELECT SUM(TOTALCOMPROMISOXDIASEVALUADOS)" +
                            "    FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                            "    WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                            "   AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                            "   AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                            "   )" +
                            "  )" +
                            " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                            " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                            " AND SECUENCIA = " + Motor.NombreParam("Secuencia");
                            Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                            Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                            CantInsertados = Motor.EjecutarNoQuery(MiComando);
                        }
                    }
                    else
                    {
                        decimal dCodEvaluacionOrdinaria = decimal.Parse(Motor.LeerConfiguracion(6089, "0").ToString());
                        decimal dCodCompTipoDesempeno = decimal.Parse(Motor.LeerConfiguracion(6111, "0"));
                        decimal dCodCompTipoWorkFlow = decimal.Parse(Motor.LeerConfiguracion(6110, "0"));
                        using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                        {
                            // Adds the workflow row and the desempeño row separately. Each
                            // subquery is scalar, and if one type has no row, the addition yields
                            // NULL under SQL arithmetic.
                            MiComando.CommandText = "UPDATE EVALUACIONEMPLEADO2_TED " +
                            " SET CALIFICACIONFINAL = " +
                            " (" +
                            "  (" +
                            "   SELECT TOTALCOMPROMISOXDIASEVALUADOS" +
                            "    FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                            "    WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                            "   AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                            "   AND SECUENCIA = " + Motor.CrearParam(MiComando, "Secuencia") +
                            "   AND CODCOMPROMISOTIPO = " + dCodCompTipoWorkFlow +
                            "   )" +
                            "   +" +
                            "   (" +
                            "    SELECT TOTALCOMPROMISOXDIASEVALUADOS" +
                            "    FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                            "    WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                            "   AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                            "   AND SECUENCIA = " + Motor.NombreParam("Secuencia") +
                            "   AND CODCOMPROMISOTIPO = " + dCodCompTipoDesempeno +
                            "   )" +
                            "  )" +
                            " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                            " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                            " AND SECUENCIA = " + Motor.NombreParam("Secuencia");
                            Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                            Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                            Motor.ValorParam(MiComando, "Secuencia", dSecuencia);
                            CantInsertados = Motor.EjecutarNoQuery(MiComando);
                        }

                        // The sequence-level checks run after the current sequence is updated;
                        // they only decide whether earlier sequences are refreshed too.
                        bool dentroDeExtraordinaria = evaEmpBD.EstaDentroDeExtraordinaria(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        bool dentroDeInferiorAUnAnno = evaEmpBD.EstaDentroDePeriodoInferiorAUnAnno(dCodEvaluacion, dCodEmpleado, dSecuencia);
                        decimal dCodEvaluacionExtraordinaria = decimal.Parse(Motor.LeerConfiguracion(6115, "0").ToString());
                        if (dentroDeExtraordinaria || dentroDeInferiorAUnAnno)
                        {
                            decimal dEvaluacionMotivoAUsar = decimal.Parse("0");
                            if (dentroDeExtraordinaria) dEvaluacionMotivoAUsar = dCodEvaluacionOrdinaria;
                            else if (dentroDeInferiorAUnAnno) dEvaluacionMotivoAUsar = dCodEvaluacionExtraordinaria;
                            using (IDbCommand MiComando = Motor.CrearCommand(cnBD))
                            {
                                // Each sequence starting before the anchor's fechaini gets the sum
                                // of its own type totals through the correlation on EE.SECUENCIA.
                                // Only the evaluation and the employee are bound.
                                MiComando.CommandText = "UPDATE EVALUACIONEMPLEADO2_TED EE " +
                                " SET CALIFICACIONFINAL = " +
                                " (" +
                                "  (" +
                                "   SELECT SUM(TOTALCOMPROMISOXDIASEVALUADOS)" +
                                "    FROM EVALTOTALCOMPROMISOXDIAS_TED" +
                                "    WHERE CODEVALUACION = " + Motor.CrearParam(MiComando, "CodEvaluacion") +
                                "   AND CODEMPLEADO = " + Motor.CrearParam(MiComando, "CodEmpleado") +
                                "   AND SECUENCIA = EE.SECUENCIA" +
                                "   )" +
                                "  )" +
                                " WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                " AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                " AND SECUENCIA IN( " +
                                "           SELECT secuencia FROM evaluacionempleado2_ted " +
                                "           WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "          AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "          AND FECHAINI < ( " +
                                "               SELECT fechaini FROM evaluacionempleado2_ted " +
                                "               WHERE CODEVALUACION = " + Motor.NombreParam("CodEvaluacion") +
                                "              AND CODEMPLEADO = " + Motor.NombreParam("CodEmpleado") +
                                "              AND CODEVALUACIONMOTIVO = " + dEvaluacionMotivoAUsar.ToString() +
                                "          ) " +
                                "       ) ";
                                Motor.ValorParam(MiComando, "CodEvaluacion", dCodEvaluacion);
                                Motor.ValorParam(MiComando, "CodEmpleado", dCodEmpleado);
                                // This count overwrites the current sequence update's count.
                                CantInsertados = Motor.EjecutarNoQuery(MiComando);
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                CantInsertados = 0;
            }
            return CantInsertados;
        }
        /// <summary>
        /// Writes CalificacionControlInterno for one sequence, the value that
        /// GetCalificacionControlInterno and InsertarCalificacionEmpleado read. The UPDATE runs
        /// through Motor.LeerEscalar with "0" as the second argument rather than EjecutarNoQuery,
        /// and the method returns nothing. Exceptions are not caught.
        /// </summary>
        public void ActualizarCalControlInterno(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCalControlInterno)
        {
            using (IDbCommand miComando = Motor.CrearCommand(cnBD))
            {
                miComando.CommandText = " UPDATE EvaluacionEmpleado2_TED SET " +
                     " CalificacionControlInterno = " + Motor.CrearParam(miComando, "CalificacionControlInterno") +
                     " Where " +
                     " CodEvaluacion = " + Motor.CrearParam(miComando, "CodEvaluacion") +
                     " and CodEmpleado = " + Motor.CrearParam(miComando, "CodEmpleado") +
                     " and Secuencia = " + Motor.CrearParam(miComando, "Secuencia") + "";

                Motor.ValorParam(miComando, "CalificacionControlInterno", dCalControlInterno);
                Motor.ValorParam(miComando, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(miComando, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(miComando, "Secuencia", dSecuencia);
                // The scalar result of the update is discarded.
                Motor.LeerEscalar(miComando, "0");
            }
        }
        /// <summary>
        /// Counts the employee's sequences in the evaluation whose Estado is 'C'; three such rows
        /// give 3. Both keys are parameters, and exceptions are not caught.
        /// </summary>
        public decimal EvaluacionesCalificadas(decimal dCodEvaluacion, decimal dCodEmpleado)
        {
            using (IDbCommand miComando = Motor.CrearCommand(cnBD))
            {
                miComando.CommandText = "Select Count(*) from EvaluacionEmpleado2_TED" +
                                            " Where CodEvaluacion=" + Motor.CrearParam(miComando, "CodEvaluacion") +
                                            " And CodEmpleado=" + Motor.CrearParam(miComando, "CodEmpleado") + " and Estado = 'C'";
                Motor.ValorParam(miComando, "CodEvaluacion", dCodEvaluacion);
                Motor.ValorParam(miComando, "CodEmpleado", dCodEmpleado);
                // The count is parsed as decimal; LeerEscalar receives 0 as its second argument.
                decimal numeroEvaluacionesCalificadas = decimal.Parse(Motor.LeerEscalar(miComando, 0).ToString());

                return numeroEvaluacionesCalificadas;
            }
        }

        /// <summary>
        /// The finalizer body is empty; releasing the connection and commands happens through
        /// Dispose.
        /// </summary>
        ~EvalEmpleadoCompromisoBD() { }
    }
}
