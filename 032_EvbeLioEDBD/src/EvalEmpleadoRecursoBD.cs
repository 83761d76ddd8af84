/*
 * Reads and writes rows of EvalEmpleadoRecurso_TED, whose key is CodEvaluacion, CodEmpleado,
 * Secuencia and Tipo. The constructor opens nothing itself but creates one connection and prepares
 * parameterized insert, update, delete and select statements once, so each public method only
 * binds values and runs them through Motor. Insertar, Actualizar, Seleccionar and Borrar all
 * follow the same order: build an audit text, call Motor.Seguridad.PermisoEmpleado, bind, execute,
 * then record Motor.Auditoria.Pista with action I, U, S or D. Seleccionar feeds DataSource and
 * CargarFiltro feeds DataSourceFiltro, so each reader must be called after its loader.
 * ValidarFecha separately tests a date against ranges in EVALUACIONEMPLEADO2_TED.
 */
namespace EvbeLio.ED.BD
{
    using System;
    using System.Data;
    using EVROLIN.HG.BD;

    public class EvalEmpleadoRecursoBD : BaseBD
    {
        /// <summary>
        /// Holds the rows that Seleccionar loads into its EvalEmpleadoRecurso_TED table, which
        /// DataSource returns.
        /// </summary>
        private EvalEmpleadoRecursoDs dsEvalEmpleadoRecurso;
        /// <summary>
        /// The 13-column insert used by the shorter Insertar overload; dcIns2 adds FechaDecision
        /// and Motivacion, and dcUpd/dcUpd2 differ in the same way.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcIns2;
        private IDbCommand dcUpd;
        private IDbCommand dcUpd2;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Connection created in the constructor and passed to every command made here, including
        /// the ones built inside CargarFiltro and ValidarFecha.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// These three are rebuilt on each CargarFiltro call; dsFiltro stays null until the first
        /// call, so DataSourceFiltro throws NullReferenceException before then.
        /// </summary>
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        private EvalEmpleadoRecursoFltDs dsFiltro;

        /// <summary>
        /// Prepares every statement once so the public methods only set values. Each
        /// Motor.CrearParam call returns the placeholder text that is spliced into the SQL, and the
        /// same name is filled later by Motor.ValorParam, so renaming a parameter means changing
        /// both the statement here and the matching ValorParam call.
        /// </summary>
        public EvalEmpleadoRecursoBD(Motor MotorBD) : base(MotorBD)
        {
            dsEvalEmpleadoRecurso = new EvalEmpleadoRecursoDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcIns2 = Motor.CrearCommand(cnBD);

            dcUpd = Motor.CrearCommand(cnBD);
            dcUpd2 = Motor.CrearCommand(cnBD);

            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // daDatos wraps dcSel, so Seleccionar fills the dataset with exactly the result of the
            // keyed select below.
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText = "Insert into EvalEmpleadoRecurso_TED(CodEvaluacion,CodEmpleado,Secuencia,Tipo,CodCiudadRadicacion,FechaRadicacion,NumeroRadicacion,Resultado,CodCiudadResultado,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,Decision) values(" + Motor.CrearParam(dcIns,"CodEvaluacion") + "," + Motor.CrearParam(dcIns,"CodEmpleado") + "," + Motor.CrearParam(dcIns,"Secuencia") + "," + Motor.CrearParam(dcIns,"Tipo") + "," + Motor.CrearParam(dcIns,"CodCiudadRadicacion") + "," + Motor.CrearParam(dcIns,"FechaRadicacion") + "," + Motor.CrearParam(dcIns,"NumeroRadicacion") + "," + Motor.CrearParam(dcIns,"Resultado") + "," + Motor.CrearParam(dcIns,"CodCiudadResultado") + "," + Motor.CrearParam(dcIns,"CodActoAdministrativo") + "," + Motor.CrearParam(dcIns,"FechaActoAdministrativo") + "," + Motor.CrearParam(dcIns,"NumeroActoAdministrativo") + "," + Motor.CrearParam(dcIns,"Decision") + ")";
            // Same columns as dcIns plus FechaDecision and Motivacion; here FechaDecision is
            // created with DbType.Date.
            dcIns2.CommandText = "Insert into EvalEmpleadoRecurso_TED(CodEvaluacion,CodEmpleado,Secuencia,Tipo,CodCiudadRadicacion,FechaRadicacion,NumeroRadicacion,Resultado,CodCiudadResultado,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,Decision,FechaDecision,Motivacion) values(" + Motor.CrearParam(dcIns2,"CodEvaluacion") + "," + Motor.CrearParam(dcIns2,"CodEmpleado") + "," + Motor.CrearParam(dcIns2,"Secuencia") + "," + Motor.CrearParam(dcIns2,"Tipo") + "," + Motor.CrearParam(dcIns2,"CodCiudadRadicacion") + "," + Motor.CrearParam(dcIns2,"FechaRadicacion") + "," + Motor.CrearParam(dcIns2,"NumeroRadicacion") + "," + Motor.CrearParam(dcIns2,"Resultado") + "," + Motor.CrearParam(dcIns2,"CodCiudadResultado") + "," + Motor.CrearParam(dcIns2,"CodActoAdministrativo") + "," + Motor.CrearParam(dcIns2,"FechaActoAdministrativo") + "," + Motor.CrearParam(dcIns2,"NumeroActoAdministrativo") + "," + Motor.CrearParam(dcIns2,"Decision") + "," + Motor.CrearParam(dcIns2,"FechaDecision",DbType.Date,0) + "," + Motor.CrearParam(dcIns2,"Motivacion") + ")";

            // Sets the nine non-key columns of the short layout; the four key columns appear only
            // in the where clause, so an update never changes a key and FechaDecision and
            // Motivacion keep their stored values.
            dcUpd.CommandText = "Update EvalEmpleadoRecurso_TED set CodCiudadRadicacion=" + Motor.CrearParam(dcUpd,"CodCiudadRadicacion") + ",FechaRadicacion=" + Motor.CrearParam(dcUpd,"FechaRadicacion") + ",NumeroRadicacion=" + Motor.CrearParam(dcUpd,"NumeroRadicacion") + ",Resultado=" + Motor.CrearParam(dcUpd,"Resultado") + ",CodCiudadResultado=" + Motor.CrearParam(dcUpd,"CodCiudadResultado") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd,"CodActoAdministrativo") + ",FechaActoAdministrativo=" + Motor.CrearParam(dcUpd,"FechaActoAdministrativo") + ",NumeroActoAdministrativo=" + Motor.CrearParam(dcUpd,"NumeroActoAdministrativo") + ",Decision=" + Motor.CrearParam(dcUpd,"Decision") + " where CodEvaluacion=" + Motor.CrearParam(dcUpd,"CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcUpd,"CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcUpd,"Secuencia") + " And Tipo=" + Motor.CrearParam(dcUpd,"Tipo");
            // Like dcUpd but also overwrites FechaDecision and Motivacion with whatever the caller
            // binds.
            dcUpd2.CommandText = "Update EvalEmpleadoRecurso_TED set CodCiudadRadicacion=" + Motor.CrearParam(dcUpd2,"CodCiudadRadicacion") + ",FechaRadicacion=" + Motor.CrearParam(dcUpd2,"FechaRadicacion") + ",NumeroRadicacion=" + Motor.CrearParam(dcUpd2,"NumeroRadicacion") + ",Resultado=" + Motor.CrearParam(dcUpd2,"Resultado") + ",CodCiudadResultado=" + Motor.CrearParam(dcUpd2,"CodCiudadResultado") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd2,"CodActoAdministrativo") + ",FechaActoAdministrativo=" + Motor.CrearParam(dcUpd2,"FechaActoAdministrativo") + ",NumeroActoAdministrativo=" + Motor.CrearParam(dcUpd2,"NumeroActoAdministrativo") + ",Decision=" + Motor.CrearParam(dcUpd2,"Decision") + ",FechaDecision=" + Motor.CrearParam(dcUpd2,"FechaDecision") + ",Motivacion=" + Motor.CrearParam(dcUpd2,"Motivacion") + " where CodEvaluacion=" + Motor.CrearParam(dcUpd2,"CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcUpd2,"CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcUpd2,"Secuencia") + " And Tipo=" + Motor.CrearParam(dcUpd2,"Tipo");

            // Matches on the full four-part key, so at most the row or rows with that exact key
            // are removed.
            dcDel.CommandText = "Delete from EvalEmpleadoRecurso_TED  where CodEvaluacion=" + Motor.CrearParam(dcDel,"CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcDel,"CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcDel,"Secuencia") + " And Tipo=" + Motor.CrearParam(dcDel,"Tipo");

            // Returns all fifteen columns, including FechaDecision and Motivacion, whichever
            // insert overload wrote the row.
            dcSel.CommandText = "Select CodEvaluacion,CodEmpleado,Secuencia,Tipo,CodCiudadRadicacion,FechaRadicacion,NumeroRadicacion,Resultado,CodCiudadResultado,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,Decision,FechaDecision,Motivacion from EvalEmpleadoRecurso_TED  where CodEvaluacion=" + Motor.CrearParam(dcSel,"CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcSel,"CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcSel,"Secuencia") + " And Tipo=" + Motor.CrearParam(dcSel,"Tipo");
        }

        /// <summary>
        /// When disposing, releases the connection, the dataset and the six prepared commands; the
        /// references are set to null in both cases and the base Dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsEvalEmpleadoRecurso.Dispose();
                dcIns.Dispose();
                dcIns2.Dispose();
                dcUpd.Dispose();
                dcUpd2.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsEvalEmpleadoRecurso = null;
            dcIns = null;
            dcIns2 = null;
            dcUpd = null;
            dcUpd2 = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts a row without FechaDecision or Motivacion, so those columns take whatever the
        /// table gives omitted columns.
        /// </summary>
        public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo, decimal CodCiudadRadicacion, DateTime FechaRadicacion, string NumeroRadicacion, string Resultado, object CodCiudadResultado, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, string Decision)
        {
            // ToString is called on every argument, so a null string or object throws
            // NullReferenceException here, before the permission check or any database work;
            // DBNull.Value gives an empty text instead.
            string psDetalles = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString() + " CodCiudadRadicacion=" + CodCiudadRadicacion.ToString() + " FechaRadicacion=" + FechaRadicacion.ToString() + " NumeroRadicacion=" + NumeroRadicacion.ToString() + " Resultado=" + Resultado.ToString() + " CodCiudadResultado=" + CodCiudadResultado.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " FechaActoAdministrativo=" + FechaActoAdministrativo.ToString() + " NumeroActoAdministrativo=" + NumeroActoAdministrativo.ToString() + " Decision=" + Decision.ToString();
            // The permission check on CodEmpleado comes before any binding, so if it throws
            // nothing is written or audited.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Secuencia", Secuencia);
            Motor.ValorParam(dcIns, "Tipo", Tipo);
            Motor.ValorParam(dcIns, "CodCiudadRadicacion", CodCiudadRadicacion);
            Motor.ValorParam(dcIns, "FechaRadicacion", FechaRadicacion);
            Motor.ValorParam(dcIns, "NumeroRadicacion", NumeroRadicacion);
            Motor.ValorParam(dcIns, "Resultado", Resultado);
            Motor.ValorParam(dcIns, "CodCiudadResultado", CodCiudadResultado);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcIns, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcIns, "Decision", Decision);
            // All thirteen values must be bound before this call, because the command keeps
            // whatever values the previous call left in its parameters.
            Motor.EjecutarNoQuery(dcIns);
            // Runs after EjecutarNoQuery returns, so it is not reached if the statement throws;
            // CodEvaluacion is the audit key with action I.
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoRecurso", "I", psDetalles);
        }

        /// <summary>
        /// Same flow as the shorter Insertar, but uses dcIns2 to also store FechaDecision and
        /// Motivacion.
        /// </summary>
        public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo, decimal CodCiudadRadicacion, DateTime FechaRadicacion, string NumeroRadicacion, string Resultado, object CodCiudadResultado, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, string Decision, object FechaDecision, string Motivacion)
        {
            // Same null rule as the shorter overload, now including FechaDecision and Motivacion.
            string psDetalles = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString() + " CodCiudadRadicacion=" + CodCiudadRadicacion.ToString() + " FechaRadicacion=" + FechaRadicacion.ToString() + " NumeroRadicacion=" + NumeroRadicacion.ToString() + " Resultado=" + Resultado.ToString() + " CodCiudadResultado=" + CodCiudadResultado.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " FechaActoAdministrativo=" + FechaActoAdministrativo.ToString() + " NumeroActoAdministrativo=" + NumeroActoAdministrativo.ToString() + " Decision=" + Decision.ToString() + "FechaDecision=" + FechaDecision.ToString() + "Motivacion=" + Motivacion.ToString();
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns2, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns2, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns2, "Secuencia", Secuencia);
            Motor.ValorParam(dcIns2, "Tipo", Tipo);
            Motor.ValorParam(dcIns2, "CodCiudadRadicacion", CodCiudadRadicacion);
            Motor.ValorParam(dcIns2, "FechaRadicacion", FechaRadicacion);
            Motor.ValorParam(dcIns2, "NumeroRadicacion", NumeroRadicacion);
            Motor.ValorParam(dcIns2, "Resultado", Resultado);
            Motor.ValorParam(dcIns2, "CodCiudadResultado", CodCiudadResultado);
            Motor.ValorParam(dcIns2, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns2, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcIns2, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcIns2, "Decision", Decision);
            Motor.ValorParam(dcIns2, "FechaDecision", FechaDecision);
            Motor.ValorParam(dcIns2, "Motivacion", Motivacion);
            // Executes the fifteen-column insert only after all fifteen parameters are bound.
            Motor.EjecutarNoQuery(dcIns2);
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoRecurso", "I", psDetalles);
        }

        /// <summary>
        /// Overwrites the nine non-key columns of the row matching the four key values and leaves
        /// FechaDecision and Motivacion untouched; audited with action U.
        /// </summary>
        public void Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo, decimal CodCiudadRadicacion, DateTime FechaRadicacion, string NumeroRadicacion, string Resultado, object CodCiudadResultado, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, string Decision)
        {
            string psDetalles = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString() + " CodCiudadRadicacion=" + CodCiudadRadicacion.ToString() + " FechaRadicacion=" + FechaRadicacion.ToString() + " NumeroRadicacion=" + NumeroRadicacion.ToString() + " Resultado=" + Resultado.ToString() + " CodCiudadResultado=" + CodCiudadResultado.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " FechaActoAdministrativo=" + FechaActoAdministrativo.ToString() + " NumeroActoAdministrativo=" + NumeroActoAdministrativo.ToString() + " Decision=" + Decision.ToString();
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpd, "Tipo", Tipo);
            Motor.ValorParam(dcUpd, "CodCiudadRadicacion", CodCiudadRadicacion);
            Motor.ValorParam(dcUpd, "FechaRadicacion", FechaRadicacion);
            Motor.ValorParam(dcUpd, "NumeroRadicacion", NumeroRadicacion);
            Motor.ValorParam(dcUpd, "Resultado", Resultado);
            Motor.ValorParam(dcUpd, "CodCiudadResultado", CodCiudadResultado);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcUpd, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcUpd, "Decision", Decision);
            // If no row has the given key, the where clause matches nothing and no row changes.
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoRecurso", "U", psDetalles);
        }

        /// <summary>
        /// Like the shorter Actualizar but through dcUpd2, so FechaDecision and Motivacion are
        /// overwritten too.
        /// </summary>
        public void Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo, decimal CodCiudadRadicacion, DateTime FechaRadicacion, string NumeroRadicacion, string Resultado, object CodCiudadResultado, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, string Decision, object FechaDecision, string Motivacion)
        {
            string psDetalles = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString() + " CodCiudadRadicacion=" + CodCiudadRadicacion.ToString() + " FechaRadicacion=" + FechaRadicacion.ToString() + " NumeroRadicacion=" + NumeroRadicacion.ToString() + " Resultado=" + Resultado.ToString() + " CodCiudadResultado=" + CodCiudadResultado.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " FechaActoAdministrativo=" + FechaActoAdministrativo.ToString() + " NumeroActoAdministrativo=" + NumeroActoAdministrativo.ToString() + " Decision=" + Decision.ToString() + "FechaDecision=" + FechaDecision.ToString() + "Motivacion=" + Motivacion.ToString();
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd2, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd2, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd2, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpd2, "Tipo", Tipo);
            Motor.ValorParam(dcUpd2, "CodCiudadRadicacion", CodCiudadRadicacion);
            Motor.ValorParam(dcUpd2, "FechaRadicacion", FechaRadicacion);
            Motor.ValorParam(dcUpd2, "NumeroRadicacion", NumeroRadicacion);
            Motor.ValorParam(dcUpd2, "Resultado", Resultado);
            Motor.ValorParam(dcUpd2, "CodCiudadResultado", CodCiudadResultado);
            Motor.ValorParam(dcUpd2, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd2, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcUpd2, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcUpd2, "Decision", Decision);
            Motor.ValorParam(dcUpd2, "FechaDecision", FechaDecision);
            Motor.ValorParam(dcUpd2, "Motivacion", Motivacion);
            Motor.EjecutarNoQuery(dcUpd2);
            // Audited only after EjecutarNoQuery returns, with action U as in the shorter
            // overload.
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoRecurso", "U", psDetalles);
        }

        /// <summary>
        /// Loads the row with the given key into dsEvalEmpleadoRecurso through daDatos; read the
        /// result from DataSource afterwards. Audited with action S.
        /// </summary>
        public void Seleccionar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo)
        {
            string psDetalles = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString();
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "Secuencia", Secuencia);
            Motor.ValorParam(dcSel, "Tipo", Tipo);
            // Fills the EvalEmpleadoRecurso_TED table, the same name DataSource reads.
            Motor.CargarDatos(dsEvalEmpleadoRecurso, daDatos, "EvalEmpleadoRecurso_TED");
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoRecurso", "S", psDetalles);
        }

        /// <summary>
        /// Deletes by the full key and audits with action D after the statement returns.
        /// </summary>
        public void Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo)
        {
            string psDetalles = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString();
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Secuencia", Secuencia);
            Motor.ValorParam(dcDel, "Tipo", Tipo);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoRecurso", "D", psDetalles);
        }

        /// <summary>
        /// Returns the table filled by Seleccionar, so it reflects the last key loaded.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return dsEvalEmpleadoRecurso.Tables["EvalEmpleadoRecurso_TED"];
            }
        }

        /// <summary>
        /// Lists rows joined to Ciudad_TH for the city name, building the SQL as literal text
        /// through Motor.Sql.Numero instead of parameters; each call makes a new command, dataset
        /// and adapter.
        /// </summary>
        public void CargarFiltro(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string lsSql;
            string lsFiltro = "";
            // Starts as " and " because the base query already ends in a where clause with the
            // join condition.
            string lsY = " and ";

            // The comma join keeps only rows whose CodCiudadRadicacion has a matching CodCiudad in
            // Ciudad_TH, and exposes that city under CiudadRadicacion.
            lsSql = "Select CodEvaluacion,CodEmpleado,Secuencia,Tipo,Ciudad CiudadRadicacion,FechaRadicacion,NumeroRadicacion,Resultado From EvalEmpleadoRecurso_TED, Ciudad_TH Where CodCiudadRadicacion=CodCiudad";
            // A decimal's ToString never returns an empty string, so this test and the two below
            // always pass and all three conditions are always appended.
            if (CodEvaluacion.ToString() != "")
            {
                // With all three appended the text reads: the join condition, then " and
                // CodEvaluacion=", " And CodEmpleado=", " And Secuencia=", each followed by the
                // Motor.Sql.Numero text of the value.
                lsFiltro = lsFiltro + lsY + "CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
                lsY = " And ";
            }
            if (CodEmpleado.ToString() != "")
            {
                lsFiltro = lsFiltro + lsY + "CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());
                lsY = " And ";
            }
            if (Secuencia.ToString() != "")
            {
                lsFiltro = lsFiltro + lsY + "Secuencia=" + Motor.Sql.Numero(Secuencia.ToString());
                lsY = " And ";
            }
            // New objects on every call replace the references left by the previous call.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvalEmpleadoRecursoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = lsSql + lsFiltro;
            // Loads into the Filtro table, the name DataSourceFiltro reads.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            // The command and dataset are disposed right after loading, but dsFiltro still holds
            // the dataset for DataSourceFiltro.
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Returns the Filtro table from the last CargarFiltro call.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
        /// <summary>
        /// Metodo utilizado para validar las fechas del seguimiento y que se encuentren el rango de la evaluacion
        /// </summary>
        public bool ValidarFecha(decimal CodEvaluacion, decimal CodEmpleado, DateTime FechaSeguimiento)
        {
            // Holds the scalar read below; the method returns true only when it is nonzero.
            decimal lnRegistros;
            // This local dcSel hides the field of the same name; the using block disposes only
            // this temporary command.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // BETWEEN includes both ends, so a FechaSeguimiento equal to FECHAINI or FECHAFIN
                // counts as inside. The parameter named FechaIni carries FechaSeguimiento.
                dcSel.CommandText = "SELECT 1 FROM EVALUACIONEMPLEADO2_TED" +
                                    " WHERE CODEVALUACION=" + Motor.CrearParam(dcSel, "CodEvaluacion", CodEvaluacion) +
                                    " AND CODEMPLEADO=" + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado) +
                                    " AND " + Motor.CrearParam(dcSel, "FechaIni", FechaSeguimiento) + " BETWEEN FECHAINI AND FECHAFIN";

                // SELECT 1 yields 1 when at least one range for this evaluation and employee
                // contains the date; "0" is passed to LeerEscalar and the result is converted to
                // decimal.
                lnRegistros = System.Convert.ToDecimal(Motor.LeerEscalar(dcSel, "0"));
            }
            // A decimal's ToString is never empty, so only the zero test decides. Example: a
            // matching range reads 1, which is not 0, so the method returns true; a read of 0
            // returns false.
            if (lnRegistros == 0 || lnRegistros.ToString() == "")
            { 
                return false; 
            }
            else 
            { 
                return true; 
            }

        }
    }
}
