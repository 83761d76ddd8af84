/*
 * Reads and writes rows of EVALUACIONCONCERTACION_TED through parameterised commands that the
 * constructor builds once on a single connection, so each public method only fills in parameter
 * values and runs one of them. Queries load into one table of the shared dataset that DataSource
 * exposes, while the filter query and the two string builders join the table to
 * EVALUACIONEMPLEADO3_TED on evaluation, employee and sequence, keeping only rows with ESTADO 'A'.
 * Every write method follows the same order: read the current row by code, run the insert or
 * update, then send an audit entry to Motor.Auditoria.Pista. A chain of overloads builds the
 * new-state text for that entry by merging the values passed in with the previous row, and the
 * text is cut to 2000 characters. ESTADO separates the active row ('A') from historic ones ('H'),
 * while ESTADOFLUJO holds the flow code that each update command sets.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Text;
using EVROLIN.HG.BD;
using EvbeLio.ED.Modelo;


namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Acceso a datos para la entidad EVALUACIONCONCERTACION_TED.
    /// Maneja los estados de flujo (BO, CO, AP, DE, RE) y las auditorias.
    /// </summary>
    public class EvaluacionConcertacionBD : BaseBD
    {
        /// <summary>
        /// Dataset that SeleccionarActiva, SeleccionarPorCodigo and SeleccionarFiltro all load into
        /// under the same table name, "EvaluacionConcertacion_TED", so DataSource shows the result
        /// of whichever of them ran.
        /// </summary>
        private EvaluacionConcertacionDS dsEvaluacionConcertacion;

        /// <summary>
        /// One prepared command per statement, all created on cnBD in the constructor. Their
        /// CommandText and parameters are fixed there, and the public methods only assign values
        /// before executing.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcHist;
        private IDbCommand dcSelActiva;
        private IDbCommand dcSelFiltro;
        private IDbCommand dcSelPorCodigo;
        private IDbCommand dcConfirmar;
        private IDbCommand dcAprobar;
        private IDbCommand dcDevolver;
        private IDbCommand dcActualizarBorrador;
        private IDbCommand dcActualizarRadicadoEvaluador;
        private IDbCommand dcActualizarRadicadoEvaluado;
        private IDbCommand dcActualizarRadicadoAdministrador;
        private IDbCommand dcMarcarAcuerdoEvaluador;
        private IDbCommand dcMarcarAcuerdoEvaluado;
        private IDbCommand dcResetAcuerdos;

        /// <summary>
        /// Adapters wrap the filter and by-code selects, so CargarDatos can fill the shared dataset
        /// from them.
        /// </summary>
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daPorCodigo;

        /// <summary>
        /// Adapter over dcSelActiva, used only by SeleccionarActiva.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Single connection shared by every command of this instance, including the throwaway
        /// commands in ValidarEvaluacion and ObtenerConcertacion. Dispose releases it.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Builds every SQL text once. Each Motor.CrearParam call registers a parameter on the
        /// given command and returns the placeholder text spliced into the statement, so names used
        /// later with Motor.ValorParam must match the names given here.
        /// </summary>
        public EvaluacionConcertacionBD(Motor MotorBD) : base(MotorBD)
        {
            dsEvaluacionConcertacion = new EvaluacionConcertacionDS();

            // The connection must exist before any command, because each command is bound to it at
            // creation.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcHist = Motor.CrearCommand(cnBD);
            dcSelActiva = Motor.CrearCommand(cnBD);
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dcSelPorCodigo = Motor.CrearCommand(cnBD);
            dcConfirmar = Motor.CrearCommand(cnBD);
            dcAprobar = Motor.CrearCommand(cnBD);
            dcDevolver = Motor.CrearCommand(cnBD);
            dcActualizarBorrador = Motor.CrearCommand(cnBD);
            dcActualizarRadicadoEvaluador = Motor.CrearCommand(cnBD);
            dcActualizarRadicadoEvaluado = Motor.CrearCommand(cnBD);
            dcActualizarRadicadoAdministrador = Motor.CrearCommand(cnBD);
            dcMarcarAcuerdoEvaluador = Motor.CrearCommand(cnBD);
            dcMarcarAcuerdoEvaluado = Motor.CrearCommand(cnBD);
            dcResetAcuerdos = Motor.CrearCommand(cnBD);

            // Adapters are created from commands whose CommandText is still empty. The text is
            // assigned below, before any method can run a fill.
            this.daDatos = Motor.CrearDataAdapter(dcSelActiva);
            this.daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            this.daPorCodigo = Motor.CrearDataAdapter(dcSelPorCodigo);

            // Lists every column of the table. The values follow the same order, and date columns
            // are typed DbType.Date. InsertarNueva must set a value for every one of these
            // parameters before executing.
            dcIns.CommandText =
                "INSERT INTO EVALUACIONCONCERTACION_TED (CODCONCERTACION, CODEVALUACION, CODEMPLEADO, SECUENCIA, " +
                "ESTADO, ESTADOFLUJO, FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF, " +
                "FECHACONFIRMA, USUARIOCONFIRMA, FECHAAPROBACION, USUARIOAPROBACION, " +
                "FECHADEVUELVE, USUARIODEVUELVE, MOTIVODEVOLUCION, " +
                "RADICADO, RADICADOEVALUADOR, FECHARADICADOEVALUADOR, USUARIORADICADOEVALUADOR, " +
                "RADICADOEVALUADO, FECHARADICADOEVALUADO, USUARIORADICADOEVALUADO, " +
                "ACUERDOEVALUADOR, FECHAACUERDOEVALUADOR, ACUERDOEVALUADO, FECHAACUERDOEVALUADO) " +
                "VALUES (" + Motor.CrearParam(dcIns, "CodConcertacion") + "," +
                Motor.CrearParam(dcIns, "CodEvaluacion") + "," +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                Motor.CrearParam(dcIns, "Secuencia") + "," +
                Motor.CrearParam(dcIns, "Estado") + "," +
                Motor.CrearParam(dcIns, "EstadoFlujo") + "," +
                Motor.CrearParam(dcIns, "FechaCrea", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioCrea") + "," +
                Motor.CrearParam(dcIns, "FechaModif", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioModif") + "," +
                Motor.CrearParam(dcIns, "FechaConfirma", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioConfirma") + "," +
                Motor.CrearParam(dcIns, "FechaAprobacion", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioAprobacion") + "," +
                Motor.CrearParam(dcIns, "FechaDevuelve", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioDevuelve") + "," +
                Motor.CrearParam(dcIns, "MotivoDevolucion") + "," +
                Motor.CrearParam(dcIns, "Radicado") + "," +
                Motor.CrearParam(dcIns, "RadicadoEvaluador") + "," +
                Motor.CrearParam(dcIns, "FechaRadicadoEvaluador", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioRadicadoEvaluador") + "," +
                Motor.CrearParam(dcIns, "RadicadoEvaluado") + "," +
                Motor.CrearParam(dcIns, "FechaRadicadoEvaluado", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioRadicadoEvaluado") + "," +
                Motor.CrearParam(dcIns, "AcuerdoEvaluador") + "," +
                Motor.CrearParam(dcIns, "FechaAcuerdoEvaluador", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "AcuerdoEvaluado") + "," +
                Motor.CrearParam(dcIns, "FechaAcuerdoEvaluado", DbType.Date) + ")";

            // Historizes by code: only ESTADO changes to 'H', and ESTADOFLUJO is left as it was.
            // Both the active select and the filter join require ESTADO 'A', so a historized row
            // drops out of them and another row for the same evaluation, employee and sequence can
            // become the active one.
            dcHist.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ESTADO='H', " +
                "FECHAMODIF=" + Motor.CrearParam(dcHist, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcHist, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcHist, "CodConcertacion");

            // Active-row lookup by natural key. Any row with ESTADO other than 'A' is ignored, so
            // historic rows for the same key are never returned here.
            dcSelActiva.CommandText =
                "SELECT CODCONCERTACION, CODEVALUACION, CODEMPLEADO, SECUENCIA, ESTADO, ESTADOFLUJO, " +
                "FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF, FECHACONFIRMA, USUARIOCONFIRMA, " +
                "FECHAAPROBACION, USUARIOAPROBACION, FECHADEVUELVE, USUARIODEVUELVE, MOTIVODEVOLUCION, " +
                "RADICADO, RADICADOEVALUADOR, FECHARADICADOEVALUADOR, USUARIORADICADOEVALUADOR, " +
                "RADICADOEVALUADO, FECHARADICADOEVALUADO, USUARIORADICADOEVALUADO, " +
                "ACUERDOEVALUADOR, FECHAACUERDOEVALUADOR, ACUERDOEVALUADO, FECHAACUERDOEVALUADO " +
                "FROM EVALUACIONCONCERTACION_TED " +
                "WHERE CODEVALUACION=" + Motor.CrearParam(dcSelActiva, "CodEvaluacion") +
                " AND CODEMPLEADO=" + Motor.CrearParam(dcSelActiva, "CodEmpleado") +
                " AND SECUENCIA=" + Motor.CrearParam(dcSelActiva, "Secuencia") +
                " AND ESTADO='A'";

            // EVALUACIONEMPLEADO3_TED is the driving table, so employees with no active
            // concertation still appear, with null a.* columns. FECHACONCERTACION picks the date
            // matching the flow code: AP gives FECHAAPROBACION, DE gives FECHADEVUELVE, CO gives
            // FECHACONFIRMA, BO gives FECHACREA, RE gives FECHAMODIF, and anything else gives
            // null. Each ":p IS NULL OR ..." pair turns a DBNull parameter into no filter. For
            // EstadoFlujoFiltro, 'SC' keeps only employees without an active row. Any other value
            // needs an exact ESTADOFLUJO match, which excludes unjoined rows because comparing
            // with NULL is never true. NULLS LAST is appended only for non-SqlClient providers,
            // because SQL Server does not accept that syntax and already puts nulls last when
            // sorting in descending order.
            dcSelFiltro.CommandText =
                "SELECT a.CODCONCERTACION, b.CODEVALUACION, b.CODEMPLEADO, b.CODEVALUADOR, b.SECUENCIA, b.FECHAINI, b.FECHAFIN, a.ESTADOFLUJO, " +
                "a.RADICADO, a.RADICADOEVALUADOR, a.RADICADOEVALUADO, a.ACUERDOEVALUADOR, a.ACUERDOEVALUADO, " +
                "CASE " +
                "   WHEN a.ESTADOFLUJO = 'AP' THEN a.FECHAAPROBACION " +
                "   WHEN a.ESTADOFLUJO = 'DE' THEN a.FECHADEVUELVE " +
                "   WHEN a.ESTADOFLUJO = 'CO' THEN a.FECHACONFIRMA " +
                "   WHEN a.ESTADOFLUJO = 'BO' THEN a.FECHACREA " +
                "   WHEN a.ESTADOFLUJO = 'RE' THEN a.FECHAMODIF " +
                "   ELSE NULL END AS FECHACONCERTACION " +
                "FROM EVALUACIONEMPLEADO3_TED b " +
                "LEFT JOIN EVALUACIONCONCERTACION_TED a " +
                "  ON a.CODEVALUACION = b.CODEVALUACION " +
                " AND a.CODEMPLEADO = b.CODEMPLEADO " +
                " AND a.SECUENCIA = b.SECUENCIA " +
                " AND a.ESTADO = 'A' " +
                "WHERE (" + Motor.CrearParam(dcSelFiltro, "CodEvaluacion") + " IS NULL OR b.CODEVALUACION = " + Motor.CrearParam(dcSelFiltro, "CodEvaluacion") + ") " +
                "AND (" + Motor.CrearParam(dcSelFiltro, "CodEmpleado") + " IS NULL OR b.CODEMPLEADO = " + Motor.CrearParam(dcSelFiltro, "CodEmpleado") + ") " +
                "AND (" + Motor.CrearParam(dcSelFiltro, "CodEvaluador") + " IS NULL OR b.CODEVALUADOR = " + Motor.CrearParam(dcSelFiltro, "CodEvaluador") + ") " +
                "AND (" + Motor.CrearParam(dcSelFiltro, "FechaInicioEvaluacion") + " IS NULL OR b.FECHAINI >= " + Motor.CrearParam(dcSelFiltro, "FechaInicioEvaluacion") + ") " +
                "AND (" + Motor.CrearParam(dcSelFiltro, "FechaFinEvaluacion") + " IS NULL OR b.FECHAFIN <= " + Motor.CrearParam(dcSelFiltro, "FechaFinEvaluacion") + ") " +
                "AND (" +
                "      " + Motor.CrearParam(dcSelFiltro, "EstadoFlujoFiltro") + " IS NULL " +
                "      OR (" + Motor.CrearParam(dcSelFiltro, "EstadoFlujoFiltro") + " = 'SC' AND a.CODCONCERTACION IS NULL) " +
                "      OR (" + Motor.CrearParam(dcSelFiltro, "EstadoFlujoFiltro") + " <> 'SC' AND a.ESTADOFLUJO = " + Motor.CrearParam(dcSelFiltro, "EstadoFlujoFiltro") + ") " +
                ") " +
                "ORDER BY FECHACONCERTACION DESC" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "" : " NULLS LAST") + ", b.CODEMPLEADO";

            // Lookup by primary code with no ESTADO condition, so it can return a historic row as
            // well as the active one.
            dcSelPorCodigo.CommandText =
                "SELECT CODCONCERTACION, CODEVALUACION, CODEMPLEADO, SECUENCIA, ESTADO, ESTADOFLUJO, " +
                "FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF, FECHACONFIRMA, USUARIOCONFIRMA, " +
                "FECHAAPROBACION, USUARIOAPROBACION, FECHADEVUELVE, USUARIODEVUELVE, MOTIVODEVOLUCION, " +
                "RADICADO, RADICADOEVALUADOR, FECHARADICADOEVALUADOR, USUARIORADICADOEVALUADOR, " +
                "RADICADOEVALUADO, FECHARADICADOEVALUADO, USUARIORADICADOEVALUADO, " +
                "ACUERDOEVALUADOR, FECHAACUERDOEVALUADOR, ACUERDOEVALUADO, FECHAACUERDOEVALUADO " +
                "FROM EVALUACIONCONCERTACION_TED " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcSelPorCodigo, "CodConcertacion");

            // Confirmation sets flow 'CO' and stamps both the modification and confirmation audit
            // columns. The WHERE uses only the code, so it applies whatever the current flow or
            // ESTADO is.
            dcConfirmar.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ESTADOFLUJO='CO', " +
                "FECHAMODIF=" + Motor.CrearParam(dcConfirmar, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcConfirmar, "UsuarioModif") + ", " +
                "FECHACONFIRMA=" + Motor.CrearParam(dcConfirmar, "FechaConfirma", DbType.Date) + ", " +
                "USUARIOCONFIRMA=" + Motor.CrearParam(dcConfirmar, "UsuarioConfirma") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcConfirmar, "CodConcertacion");

            // Approval sets flow 'AP' with its own date and user. No condition on the current flow
            // is applied in SQL.
            dcAprobar.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ESTADOFLUJO='AP', " +
                "FECHAMODIF=" + Motor.CrearParam(dcAprobar, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcAprobar, "UsuarioModif") + ", " +
                "FECHAAPROBACION=" + Motor.CrearParam(dcAprobar, "FechaAprobacion", DbType.Date) + ", " +
                "USUARIOAPROBACION=" + Motor.CrearParam(dcAprobar, "UsuarioAprobacion") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcAprobar, "CodConcertacion");

            // Return to editing sets flow 'DE' and records who returned it and why. It also resets
            // both consents to 'N', and clears the evaluator and evaluated filing numbers and
            // their dates. The general RADICADO and the USUARIORADICADO* columns are left
            // untouched.
            dcDevolver.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ESTADOFLUJO='DE', " +
                "FECHAMODIF=" + Motor.CrearParam(dcDevolver, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcDevolver, "UsuarioModif") + ", " +
                "FECHADEVUELVE=" + Motor.CrearParam(dcDevolver, "FechaDevuelve", DbType.Date) + ", " +
                "USUARIODEVUELVE=" + Motor.CrearParam(dcDevolver, "UsuarioDevuelve") + ", " +
                "MOTIVODEVOLUCION=" + Motor.CrearParam(dcDevolver, "MotivoDevolucion") + ", " +
                "ACUERDOEVALUADOR='N', FECHAACUERDOEVALUADOR=NULL, ACUERDOEVALUADO='N', FECHAACUERDOEVALUADO=NULL, " +
                "RADICADOEVALUADOR=NULL, FECHARADICADOEVALUADOR=NULL, RADICADOEVALUADO=NULL, FECHARADICADOEVALUADO=NULL " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcDevolver, "CodConcertacion");

            // The target flow code is a parameter and is not checked here, so any text the caller
            // passes is written to ESTADOFLUJO.
            dcActualizarBorrador.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ESTADOFLUJO=" + Motor.CrearParam(dcActualizarBorrador, "EstadoFlujo") + ", " +
                "FECHAMODIF=" + Motor.CrearParam(dcActualizarBorrador, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcActualizarBorrador, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcActualizarBorrador, "CodConcertacion");

            // Writes the same number to the general RADICADO and to RADICADOEVALUADOR, because
            // ActualizarRadicadoEvaluador assigns one value to both parameters.
            dcActualizarRadicadoEvaluador.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET RADICADO=" + Motor.CrearParam(dcActualizarRadicadoEvaluador, "Radicado") + ", " +
                "RADICADOEVALUADOR=" + Motor.CrearParam(dcActualizarRadicadoEvaluador, "RadicadoEvaluador") + ", " +
                "FECHARADICADOEVALUADOR=" + Motor.CrearParam(dcActualizarRadicadoEvaluador, "FechaRadicadoEvaluador", DbType.Date) + ", " +
                "USUARIORADICADOEVALUADOR=" + Motor.CrearParam(dcActualizarRadicadoEvaluador, "UsuarioRadicadoEvaluador") + ", " +
                "FECHAMODIF=" + Motor.CrearParam(dcActualizarRadicadoEvaluador, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcActualizarRadicadoEvaluador, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcActualizarRadicadoEvaluador, "CodConcertacion");

            // Mirror of the evaluator command for the evaluated side: the general RADICADO is
            // overwritten along with RADICADOEVALUADO.
            dcActualizarRadicadoEvaluado.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET RADICADO=" + Motor.CrearParam(dcActualizarRadicadoEvaluado, "Radicado") + ", " +
                "RADICADOEVALUADO=" + Motor.CrearParam(dcActualizarRadicadoEvaluado, "RadicadoEvaluado") + ", " +
                "FECHARADICADOEVALUADO=" + Motor.CrearParam(dcActualizarRadicadoEvaluado, "FechaRadicadoEvaluado", DbType.Date) + ", " +
                "USUARIORADICADOEVALUADO=" + Motor.CrearParam(dcActualizarRadicadoEvaluado, "UsuarioRadicadoEvaluado") + ", " +
                "FECHAMODIF=" + Motor.CrearParam(dcActualizarRadicadoEvaluado, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcActualizarRadicadoEvaluado, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcActualizarRadicadoEvaluado, "CodConcertacion");

            // Changes only the general RADICADO plus the modification stamp. The per-party filing
            // columns stay as they were.
            dcActualizarRadicadoAdministrador.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET RADICADO=" + Motor.CrearParam(dcActualizarRadicadoAdministrador, "Radicado") + ", " +
                "FECHAMODIF=" + Motor.CrearParam(dcActualizarRadicadoAdministrador, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcActualizarRadicadoAdministrador, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcActualizarRadicadoAdministrador, "CodConcertacion");

            // Sets the evaluator consent to 'S' with its own date. The flow code is not touched.
            dcMarcarAcuerdoEvaluador.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ACUERDOEVALUADOR='S', " +
                "FECHAACUERDOEVALUADOR=" + Motor.CrearParam(dcMarcarAcuerdoEvaluador, "FechaAcuerdoEvaluador", DbType.Date) + ", " +
                "FECHAMODIF=" + Motor.CrearParam(dcMarcarAcuerdoEvaluador, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcMarcarAcuerdoEvaluador, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcMarcarAcuerdoEvaluador, "CodConcertacion");

            // Evaluated-side counterpart of dcMarcarAcuerdoEvaluador, affecting only the
            // ACUERDOEVALUADO pair.
            dcMarcarAcuerdoEvaluado.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ACUERDOEVALUADO='S', " +
                "FECHAACUERDOEVALUADO=" + Motor.CrearParam(dcMarcarAcuerdoEvaluado, "FechaAcuerdoEvaluado", DbType.Date) + ", " +
                "FECHAMODIF=" + Motor.CrearParam(dcMarcarAcuerdoEvaluado, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcMarcarAcuerdoEvaluado, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcMarcarAcuerdoEvaluado, "CodConcertacion");

            // Clears both consents at once, using the same reset that dcDevolver does, but without
            // changing flow, return data or filing numbers.
            dcResetAcuerdos.CommandText =
                "UPDATE EVALUACIONCONCERTACION_TED SET ACUERDOEVALUADOR='N', FECHAACUERDOEVALUADOR=NULL, " +
                "ACUERDOEVALUADO='N', FECHAACUERDOEVALUADO=NULL, " +
                "FECHAMODIF=" + Motor.CrearParam(dcResetAcuerdos, "FechaModif", DbType.Date) + ", " +
                "USUARIOMODIF=" + Motor.CrearParam(dcResetAcuerdos, "UsuarioModif") + " " +
                "WHERE CODCONCERTACION=" + Motor.CrearParam(dcResetAcuerdos, "CodConcertacion");
        }

        /// <summary>
        /// Standard dispose pattern: managed objects are released only when disposing is true, and
        /// the fields are nulled in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The connection is disposed before the commands that reference it.
                if (cnBD != null) cnBD.Dispose();
                if (dsEvaluacionConcertacion != null) dsEvaluacionConcertacion.Dispose();
                if (dcIns != null) dcIns.Dispose();
                if (dcHist != null) dcHist.Dispose();
                if (dcSelActiva != null) dcSelActiva.Dispose();
                if (dcSelFiltro != null) dcSelFiltro.Dispose();
                if (dcSelPorCodigo != null) dcSelPorCodigo.Dispose();
                if (dcConfirmar != null) dcConfirmar.Dispose();
                if (dcAprobar != null) dcAprobar.Dispose();
                if (dcDevolver != null) dcDevolver.Dispose();
                if (dcActualizarBorrador != null) dcActualizarBorrador.Dispose();
                if (dcActualizarRadicadoEvaluador != null) dcActualizarRadicadoEvaluador.Dispose();
                if (dcActualizarRadicadoEvaluado != null) dcActualizarRadicadoEvaluado.Dispose();
                if (dcActualizarRadicadoAdministrador != null) dcActualizarRadicadoAdministrador.Dispose();
                if (dcMarcarAcuerdoEvaluador != null) dcMarcarAcuerdoEvaluador.Dispose();
                if (dcMarcarAcuerdoEvaluado != null) dcMarcarAcuerdoEvaluado.Dispose();
                if (dcResetAcuerdos != null) dcResetAcuerdos.Dispose();
            }
            // Nulling the fields means any later method call fails with a null reference rather
            // than touching a disposed object.
            cnBD = null;
            dsEvaluacionConcertacion = null;
            dcIns = null;
            dcHist = null;
            dcSelActiva = null;
            dcSelFiltro = null;
            dcSelPorCodigo = null;
            dcConfirmar = null;
            dcAprobar = null;
            dcDevolver = null;
            dcActualizarBorrador = null;
            dcActualizarRadicadoEvaluador = null;
            dcActualizarRadicadoEvaluado = null;
            dcActualizarRadicadoAdministrador = null;
            dcMarcarAcuerdoEvaluador = null;
            dcMarcarAcuerdoEvaluado = null;
            dcResetAcuerdos = null;
            // Base cleanup runs last, after this class has released its own resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tabla en memoria con la concertacion seleccionada/modificada.
        /// </summary>
        public DataTable DataSource
        {
            // Looked up by name on every access, so it reflects the most recent load into the
            // dataset.
            get { return dsEvaluacionConcertacion.Tables["EvaluacionConcertacion_TED"]; }
        }

        /// <summary>
        /// Carga la concertacion registrada (estado 'A') para una evaluacion, empleado y secuencia.
        /// </summary>
        public void SeleccionarActiva(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // These three values form the natural key matched against CODEVALUACION, CODEMPLEADO
            // and SECUENCIA together with ESTADO 'A'.
            Motor.ValorParam(dcSelActiva, "CodEvaluacion", codEvaluacion);
            Motor.ValorParam(dcSelActiva, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcSelActiva, "Secuencia", secuencia);
            // Fills through daDatos, which wraps dcSelActiva with the values just set.
            Motor.CargarDatos(dsEvaluacionConcertacion, daDatos, "EvaluacionConcertacion_TED");
        }

        /// <summary>
        /// Carga la concertacion por su codigo.
        /// </summary>
        public void SeleccionarPorCodigo(decimal codConcertacion)
        {
            // Only the code is bound. The result may be a historic row, since this select has no
            // ESTADO filter.
            Motor.ValorParam(dcSelPorCodigo, "CodConcertacion", codConcertacion);
            // Loads into the same table name as the other selects, replacing what DataSource had
            // shown.
            Motor.CargarDatos(dsEvaluacionConcertacion, daPorCodigo, "EvaluacionConcertacion_TED");
        }

        /// <summary>
        /// Obtiene el WHERE base para el filtro de concertacion cruzando con EVALUACIONEMPLEADO3_TED.
        /// Aplica los filtros de evaluacion, empleado, evaluador, rango de fechas y estado del flujo.
        /// La tabla base es EVALUACIONEMPLEADO3_TED; se hace LEFT JOIN con la concertacion activa, de modo que
        /// la concertacion puede no existir aun y se mapea el estado 'SC' al filtro correspondiente.
        /// </summary>
        public string GenerarSqlWhereFiltroConcertacion(
            Nullable<decimal> codEvaluacion,
            Nullable<decimal> codEmpleado,
            Nullable<decimal> codEvaluador,
            string estadoFlujo,
            Nullable<DateTime> fechaInicioEvaluacion,
            Nullable<DateTime> fechaFinEvaluacion)
        {
            // Builds a fragment of " AND ..." clauses for the alias X that
            // ObtenerVistaUsuarioFiltroConcertacion defines. With no filter it returns an empty
            // string, so the caller can append it after an existing WHERE condition. Values are
            // written into the text rather than bound as parameters. For example, codEvaluacion 5
            // and codEvaluador 12 give " AND X.CODEVALUACION = 5 AND X.CODEVALUADOR = 12".
            StringBuilder sb = new StringBuilder();

            // Filtros sobre EVALUACIONEMPLEADO3_TED (X.*)
            if (codEvaluacion.HasValue) sb.Append(" AND X.CODEVALUACION = " + codEvaluacion.Value.ToString());
            // Numeric codes are written with decimal.ToString(), so they follow the current
            // culture's number format.
            if (codEmpleado.HasValue) sb.Append(" AND X.CODEMPLEADO = " + codEmpleado.Value.ToString());
            if (codEvaluador.HasValue) sb.Append(" AND X.CODEVALUADOR = " + codEvaluador.Value.ToString());

            // Date bounds are written as "yyyy-MM-dd HH:mm:ss" text and converted on the server
            // with the provider's own function. SQL Server gets CONVERT style 120 and other
            // providers get TO_DATE with the matching mask.
            if (fechaInicioEvaluacion.HasValue)
            {
                // The provider comes from Motor.Certificado.ProveedorBD, the same switch that
                // decides NULLS LAST in the constructor.
                if (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient))
                    sb.Append(" AND X.FECHAINI >= CONVERT(DATETIME, '" + fechaInicioEvaluacion.Value.ToString("yyyy-MM-dd HH:mm:ss") + "', 120)");
                else
                    sb.Append(" AND X.FECHAINI >= TO_DATE('" + fechaInicioEvaluacion.Value.ToString("yyyy-MM-dd HH:mm:ss") + "', 'YYYY-MM-DD HH24:MI:SS')");
            }

            // The upper bound is inclusive (<=) against FECHAFIN, matching the bound used in the
            // parameterised filter query.
            if (fechaFinEvaluacion.HasValue)
            {
                if (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient))
                    sb.Append(" AND X.FECHAFIN <= CONVERT(DATETIME, '" + fechaFinEvaluacion.Value.ToString("yyyy-MM-dd HH:mm:ss") + "', 120)");
                else
                    sb.Append(" AND X.FECHAFIN <= TO_DATE('" + fechaFinEvaluacion.Value.ToString("yyyy-MM-dd HH:mm:ss") + "', 'YYYY-MM-DD HH24:MI:SS')");
            }

            // Filtro de estado del flujo ('SC' = sin concertacion registrada: CODCONCERTACION IS NULL)
            if (!string.IsNullOrWhiteSpace(estadoFlujo))
            {
                // The state code is trimmed and upper-cased with the invariant culture before
                // comparison, so " sc " is treated as "SC".
                estadoFlujo = estadoFlujo.Trim().ToUpperInvariant();
                // 'SC' has no stored row: it selects records where the left join found no active
                // concertation. Any other code is compared with X.ESTADOFLUJO, with single quotes
                // doubled to keep the literal intact.
                if (estadoFlujo == "SC")
                    sb.Append(" AND X.CODCONCERTACION IS NULL");
                else
                    sb.Append(" AND X.ESTADOFLUJO = '" + estadoFlujo.Replace("'", "''") + "'");
            }

            // Empty when every argument is null or blank.
            return sb.ToString();
        }

        /// <summary>
        /// Obtiene la expresion de vista (subquery) existente para usar en ObtenerVistaUsuarioFiltro.
        /// </summary>
        public string ObtenerVistaUsuarioFiltroConcertacion()
        {
            // Returns the joined query as a parenthesised derived table aliased X, for callers
            // that wrap it in their own SELECT and append GenerarSqlWhereFiltroConcertacion. The
            // join and FECHACONCERTACION match dcSelFiltro, except that ESTADOFLUJO is returned as
            // a word (APROBADA, DEVUELTA, CONCERTADA, INICIADA, RECHAZADA) and unknown codes
            // become null.
            return "(SELECT     a.CODCONCERTACION, " +
                "    b.CODEVALUACION, " +
                "    b.CODEMPLEADO, " +
                "    b.CODEVALUADOR, " +
                "    b.SECUENCIA, " +
                "    b.FECHAINI, " +
                "    b.FECHAFIN, " +
                "    CASE " +
                "       WHEN a.ESTADOFLUJO = 'AP' THEN 'APROBADA' " +
                "       WHEN a.ESTADOFLUJO = 'DE' THEN 'DEVUELTA' " +
                "       WHEN a.ESTADOFLUJO = 'CO' THEN 'CONCERTADA' " +
                "       WHEN a.ESTADOFLUJO = 'BO' THEN 'INICIADA' " +
                "       WHEN a.ESTADOFLUJO = 'RE' THEN 'RECHAZADA' " +
                "       ELSE NULL " +
                "    END AS ESTADOFLUJO, " +
                "    a.RADICADO, " +
                "    a.RADICADOEVALUADOR, " +
                "    a.RADICADOEVALUADO, " +
                "    a.ACUERDOEVALUADOR, " +
                "    a.ACUERDOEVALUADO, " +
                "    CASE " +
                "       WHEN a.ESTADOFLUJO = 'AP' THEN a.FECHAAPROBACION " +
                "       WHEN a.ESTADOFLUJO = 'DE' THEN a.FECHADEVUELVE " +
                "       WHEN a.ESTADOFLUJO = 'CO' THEN a.FECHACONFIRMA " +
                "       WHEN a.ESTADOFLUJO = 'BO' THEN a.FECHACREA " +
                "       WHEN a.ESTADOFLUJO = 'RE' THEN a.FECHAMODIF " +
                "       ELSE NULL " +
                "    END AS FECHACONCERTACION " +
                "FROM EVALUACIONEMPLEADO3_TED b " +
                "LEFT JOIN EVALUACIONCONCERTACION_TED a " +
                "    ON a.CODEVALUACION = b.CODEVALUACION " +
                "   AND a.CODEMPLEADO = b.CODEMPLEADO " +
                "   AND a.SECUENCIA = b.SECUENCIA " +
                "   AND a.ESTADO = 'A') X";
        }

        /// <summary>
        /// Consulta la concertacion filtrada por llaves y estado del flujo.
        /// </summary>
        public void SeleccionarFiltro(
            Nullable<decimal> codEvaluacion,
            Nullable<decimal> codEmpleado,
            Nullable<decimal> codEvaluador,
            string estadoFlujo,
            Nullable<DateTime> fechaInicioEvaluacion,
            Nullable<DateTime> fechaFinEvaluacion)
        {
            // Each null filter is sent as DBNull, which the matching ":p IS NULL" test in the SQL
            // turns into no filter at all.
            Motor.ValorParam(dcSelFiltro, "CodEvaluacion", codEvaluacion.HasValue ? (object)codEvaluacion.Value : DBNull.Value);
            Motor.ValorParam(dcSelFiltro, "CodEmpleado", codEmpleado.HasValue ? (object)codEmpleado.Value : DBNull.Value);
            Motor.ValorParam(dcSelFiltro, "CodEvaluador", codEvaluador.HasValue ? (object)codEvaluador.Value : DBNull.Value);
            // A blank or whitespace-only state is sent as DBNull. Other values go as given,
            // without the trimming and upper-casing that GenerarSqlWhereFiltroConcertacion
            // applies.
            Motor.ValorParam(dcSelFiltro, "EstadoFlujoFiltro", !string.IsNullOrWhiteSpace(estadoFlujo) ? (object)estadoFlujo : DBNull.Value);
            Motor.ValorParam(dcSelFiltro, "FechaInicioEvaluacion", fechaInicioEvaluacion.HasValue ? (object)fechaInicioEvaluacion.Value : DBNull.Value);
            Motor.ValorParam(dcSelFiltro, "FechaFinEvaluacion", fechaFinEvaluacion.HasValue ? (object)fechaFinEvaluacion.Value : DBNull.Value);

            // The result carries columns that the other selects lack (CODEVALUADOR, FECHAINI,
            // FECHAFIN, FECHACONCERTACION) but goes under the same table name.
            Motor.CargarDatos(dsEvaluacionConcertacion, daFiltro, "EvaluacionConcertacion_TED");
        }

        /// <summary>
        /// Inserta un nuevo registro en la entidad.
        /// </summary>
        public decimal InsertarNueva(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string usuarioCrea)
        {
            // The new primary code is taken from Motor.SecuenciaCodigo for this table and column
            // before the insert, and is the method's return value.
            decimal codConcertacion = Motor.SecuenciaCodigo("EVALUACIONCONCERTACION_TED", "CODCONCERTACION");
            // One timestamp serves as both the stored FECHACREA and the value written to the audit
            // text, so both show the same instant.
            DateTime fechaAhora = DateTime.Now;

            // Every parameter of dcIns is assigned because the command was built with all of them.
            // Columns with no value yet get DBNull explicitly.
            Motor.ValorParam(dcIns, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcIns, "CodEvaluacion", codEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcIns, "Secuencia", secuencia);
            // A new row always starts active ('A') in flow 'BO' with both consents 'N'. No
            // existing active row for the same key is looked up or changed here.
            Motor.ValorParam(dcIns, "Estado", "A");
            Motor.ValorParam(dcIns, "EstadoFlujo", "BO");
            Motor.ValorParam(dcIns, "FechaCrea", fechaAhora);
            Motor.ValorParam(dcIns, "UsuarioCrea", usuarioCrea);
            Motor.ValorParam(dcIns, "FechaModif", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioModif", DBNull.Value);
            Motor.ValorParam(dcIns, "FechaConfirma", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioConfirma", DBNull.Value);
            Motor.ValorParam(dcIns, "FechaAprobacion", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioAprobacion", DBNull.Value);
            Motor.ValorParam(dcIns, "FechaDevuelve", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioDevuelve", DBNull.Value);
            Motor.ValorParam(dcIns, "MotivoDevolucion", DBNull.Value);
            Motor.ValorParam(dcIns, "Radicado", DBNull.Value);
            Motor.ValorParam(dcIns, "RadicadoEvaluador", DBNull.Value);
            Motor.ValorParam(dcIns, "FechaRadicadoEvaluador", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioRadicadoEvaluador", DBNull.Value);
            Motor.ValorParam(dcIns, "RadicadoEvaluado", DBNull.Value);
            Motor.ValorParam(dcIns, "FechaRadicadoEvaluado", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioRadicadoEvaluado", DBNull.Value);
            Motor.ValorParam(dcIns, "AcuerdoEvaluador", "N");
            Motor.ValorParam(dcIns, "FechaAcuerdoEvaluador", DBNull.Value);
            Motor.ValorParam(dcIns, "AcuerdoEvaluado", "N");
            Motor.ValorParam(dcIns, "FechaAcuerdoEvaluado", DBNull.Value);
            // The row is written before the audit entry, so a failed insert raises an exception
            // here and no trail entry is recorded.
            Motor.EjecutarNoQuery(dcIns);

            // The audit text is built from the values just inserted, through the 22-argument
            // overload, so the per-party filing fields show as empty.
            string sDescPista = FormatearDetalleNuevo(codConcertacion, codEvaluacion, codEmpleado, secuencia, "A", "BO", fechaAhora, usuarioCrea,
                null, null, null, null, null, null, null, null, null, null, "N", null, "N", null);
            // Cuts the text to at most 2000 characters before passing it to the audit call.
            sDescPista = LimitarLongitud(sDescPista);
            // Action code "I" with no previous-state text, because there was no earlier row.
            Motor.Auditoria.Pista(codConcertacion, "ED", "EvaluacionConcertacion", "I", sDescPista);

            // Callers need this code for every other method here, since they all address the row
            // by CODCONCERTACION.
            return codConcertacion;
        }

        /// <summary>
        /// Actualiza el estado de flujo a "en edicion" (BO) o "rechazada" (RE) con auditoria.
        /// </summary>
        public void ActualizarEstadoBorrador(decimal codConcertacion, string estadoFlujo, string usuarioModif)
        {
            // The previous row must be read before the update. Reading it afterwards would return
            // the new values, and the trail would show no difference.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            // Nothing checks that the code exists. If it does not, the update affects no rows and
            // the audit still runs, with an empty new-state text and a "not found" previous-state
            // text.
            Motor.ValorParam(dcActualizarBorrador, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcActualizarBorrador, "EstadoFlujo", estadoFlujo);
            Motor.ValorParam(dcActualizarBorrador, "FechaModif", fechaAhora);
            Motor.ValorParam(dcActualizarBorrador, "UsuarioModif", usuarioModif);
            // Runs the prepared update. Only ESTADOFLUJO and the modification stamp change.
            Motor.EjecutarNoQuery(dcActualizarBorrador);

            // The new-state text overrides only the flow and modification stamp. Every other field
            // falls back to the previous row, because the 16-argument overload treats null as
            // "keep the row's value".
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion",
                drAnterior, FormatearDetalleNuevoDesdeDataRow(drAnterior, estadoFlujo, fechaAhora, usuarioModif,
                null, null, null, null, null, null, null, null, null, null, null, null));
        }

        /// <summary>
        /// Confirma la concertacion (pasa a estado CO).
        /// </summary>
        public void Confirmar(decimal codConcertacion, string usuario)
        {
            // Same read, write, audit order as the other updates, so the trail can show the row
            // before confirmation.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcConfirmar, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcConfirmar, "FechaModif", fechaAhora);
            Motor.ValorParam(dcConfirmar, "UsuarioModif", usuario);
            Motor.ValorParam(dcConfirmar, "FechaConfirma", fechaAhora);
            Motor.ValorParam(dcConfirmar, "UsuarioConfirma", usuario);
            // FECHAMODIF and FECHACONFIRMA receive the same instant, and the same user is recorded
            // in both user columns.
            Motor.EjecutarNoQuery(dcConfirmar);

            // The confirmation date and user are passed explicitly so the audit text shows them.
            // Everything else comes from the row read before the update.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion",
                drAnterior, FormatearDetalleNuevoDesdeDataRow(drAnterior, "CO", fechaAhora, usuario, fechaAhora, usuario,
                null, null, null, null, null, null, null, null, null, null));
        }

        /// <summary>
        /// Aprueba la concertacion por RRHH (estado de flujo final AP).
        /// </summary>
        public void Aprobar(decimal codConcertacion, string usuarioRRHH)
        {
            // Reads the row first so the approval entry can show the earlier flow state.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcAprobar, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcAprobar, "FechaModif", fechaAhora);
            Motor.ValorParam(dcAprobar, "UsuarioModif", usuarioRRHH);
            Motor.ValorParam(dcAprobar, "FechaAprobacion", fechaAhora);
            Motor.ValorParam(dcAprobar, "UsuarioAprobacion", usuarioRRHH);
            Motor.EjecutarNoQuery(dcAprobar);

            // The approval date and user occupy the seventh and eighth positions of the overload.
            // The confirmation pair is left null, so the earlier confirmation is kept from the
            // row.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion",
                drAnterior, FormatearDetalleNuevoDesdeDataRow(drAnterior, "AP", fechaAhora, usuarioRRHH, null, null, fechaAhora, usuarioRRHH,
                null, null, null, null, null, null, null, null));
        }

        /// <summary>
        /// Devuelve la concertacion a edicion (estado DE), reiniciando acuerdos y radicados de las partes.
        /// </summary>
        public void Devolver(decimal codConcertacion, string usuarioRRHH, string motivo)
        {
            // Reads the row before the update, which clears consent and filing columns that the
            // trail must show as they were.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcDevolver, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcDevolver, "FechaModif", fechaAhora);
            Motor.ValorParam(dcDevolver, "UsuarioModif", usuarioRRHH);
            Motor.ValorParam(dcDevolver, "FechaDevuelve", fechaAhora);
            Motor.ValorParam(dcDevolver, "UsuarioDevuelve", usuarioRRHH);
            Motor.ValorParam(dcDevolver, "MotivoDevolucion", motivo);
            // One statement writes the return data and clears consents and per-party filings
            // together.
            Motor.EjecutarNoQuery(dcDevolver);

            // Passing null to the overload means "keep the previous value", so it cannot express
            // that a column was cleared. CopiarConNulos therefore builds a copy with the cleared
            // filing and consent-date columns set to DBNull, and the merge reads them as empty.
            // The consents are overridden to "N", and the return date, user and reason are passed
            // explicitly.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion",
                drAnterior, FormatearDetalleNuevoDesdeDataRow(CopiarConNulos(drAnterior, "RADICADOEVALUADOR", "FECHARADICADOEVALUADOR",
                "RADICADOEVALUADO", "FECHARADICADOEVALUADO", "FECHAACUERDOEVALUADOR", "FECHAACUERDOEVALUADO"),
                "DE", fechaAhora, usuarioRRHH, null, null, null, null,
                fechaAhora, usuarioRRHH, motivo, null, "N", null, "N", null));
        }

        /// <summary>
        /// Marca el registro activo como historico (ESTADO='H') con auditoria.
        /// </summary>
        public void Historizar(decimal codConcertacion, string usuarioModif)
        {
            // The previous row is read before ESTADO changes so the trail keeps the full state.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcHist, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcHist, "FechaModif", fechaAhora);
            Motor.ValorParam(dcHist, "UsuarioModif", usuarioModif);
            // Only ESTADO, FECHAMODIF and USUARIOMODIF change in the database.
            Motor.EjecutarNoQuery(dcHist);

            // Built with the full 28-argument formatter from the previous row, replacing ESTADO
            // with "H" and the modification stamp with the new one. When the code matches no row,
            // only the code and the new state are recorded.
            string sDescPista = drAnterior != null
                ? FormatearDetalleNuevo(
                    ConvertirDecimal(drAnterior, "CODCONCERTACION"),
                    ConvertirDecimal(drAnterior, "CODEVALUACION"),
                    ConvertirDecimal(drAnterior, "CODEMPLEADO"),
                    ConvertirDecimal(drAnterior, "SECUENCIA"),
                    "H",
                    ConvertirTexto(drAnterior, "ESTADOFLUJO"),
                    ConvertirFecha(drAnterior, "FECHACREA"),
                    ConvertirTexto(drAnterior, "USUARIOCREA"),
                    fechaAhora,
                    usuarioModif,
                    ConvertirFecha(drAnterior, "FECHACONFIRMA"),
                    ConvertirTexto(drAnterior, "USUARIOCONFIRMA"),
                    ConvertirFecha(drAnterior, "FECHAAPROBACION"),
                    ConvertirTexto(drAnterior, "USUARIOAPROBACION"),
                    ConvertirFecha(drAnterior, "FECHADEVUELVE"),
                    ConvertirTexto(drAnterior, "USUARIODEVUELVE"),
                    ConvertirTexto(drAnterior, "MOTIVODEVOLUCION"),
                    ConvertirTexto(drAnterior, "RADICADO"),
                    ConvertirTexto(drAnterior, "RADICADOEVALUADOR"),
                    ConvertirFecha(drAnterior, "FECHARADICADOEVALUADOR"),
                    ConvertirTexto(drAnterior, "USUARIORADICADOEVALUADOR"),
                    ConvertirTexto(drAnterior, "RADICADOEVALUADO"),
                    ConvertirFecha(drAnterior, "FECHARADICADOEVALUADO"),
                    ConvertirTexto(drAnterior, "USUARIORADICADOEVALUADO"),
                    ConvertirTexto(drAnterior, "ACUERDOEVALUADOR"),
                    ConvertirFecha(drAnterior, "FECHAACUERDOEVALUADOR"),
                    ConvertirTexto(drAnterior, "ACUERDOEVALUADO"),
                    ConvertirFecha(drAnterior, "FECHAACUERDOEVALUADO"))
                : " CodConcertacion=" + codConcertacion.ToString() + " Estado=H";

            // Previous-state text for the same two cases, with a fixed message when no row was
            // found.
            string sDescAnterior = drAnterior != null
                ? FormatearDetalleAnterior(drAnterior)
                : "No se encontró valor anterior para CodConcertacion=" + codConcertacion.ToString();

            // Both texts are cut to 2000 characters separately.
            sDescPista = LimitarLongitud(sDescPista);
            sDescAnterior = LimitarLongitud(sDescAnterior);
            // Historization is logged with action code "D" and both texts, unlike updates, which
            // use "U" through RegistrarPistaUpdate.
            Motor.Auditoria.Pista(codConcertacion, "ED", "EvaluacionConcertacion", "D", sDescPista, sDescAnterior);
        }

        /// <summary>
        /// Evaluador marca que ya dio acuerdo visual sobre la concertacion.
        /// </summary>
        public void MarcarAcuerdoEvaluador(decimal codConcertacion, string usuario)
        {
            // Reads the row first so the trail shows the consent value before marking.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcMarcarAcuerdoEvaluador, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcMarcarAcuerdoEvaluador, "FechaAcuerdoEvaluador", fechaAhora);
            Motor.ValorParam(dcMarcarAcuerdoEvaluador, "FechaModif", fechaAhora);
            Motor.ValorParam(dcMarcarAcuerdoEvaluador, "UsuarioModif", usuario);
            Motor.EjecutarNoQuery(dcMarcarAcuerdoEvaluador);

            // Flow is passed as null, so the text keeps the row's flow code. The evaluator consent
            // goes in as "S" with the new date, and the evaluated consent falls back to the row.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion", drAnterior,
                FormatearDetalleNuevoDesdeDataRow(drAnterior, null, fechaAhora, usuario, null, null, null, null, null, null,
                null, null, "S", fechaAhora, null, null));
        }

        /// <summary>
        /// Evaluado marca que ya dio acuerdo visual sobre la concertacion.
        /// </summary>
        public void MarcarAcuerdoEvaluado(decimal codConcertacion, string usuario)
        {
            // Reads the row first so the trail shows the evaluated consent before it changes.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcMarcarAcuerdoEvaluado, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcMarcarAcuerdoEvaluado, "FechaAcuerdoEvaluado", fechaAhora);
            Motor.ValorParam(dcMarcarAcuerdoEvaluado, "FechaModif", fechaAhora);
            Motor.ValorParam(dcMarcarAcuerdoEvaluado, "UsuarioModif", usuario);
            Motor.EjecutarNoQuery(dcMarcarAcuerdoEvaluado);

            // Only the last two consent positions are overridden: "S" and the new date for the
            // evaluated side.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion", drAnterior,
                FormatearDetalleNuevoDesdeDataRow(drAnterior, null, fechaAhora, usuario, null, null, null, null, null, null,
                null, null, null, null, "S", fechaAhora));
        }

        /// <summary>
        /// Resetea los acuerdos del evaluador y evaluado a 'N', limpiando las fechas correspondientes.
        /// </summary>
        public void ResetearAcuerdos(decimal codConcertacion, string usuarioModif)
        {
            // Previous row is read before the reset so the trail keeps the consent values being
            // discarded.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcResetAcuerdos, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcResetAcuerdos, "FechaModif", fechaAhora);
            Motor.ValorParam(dcResetAcuerdos, "UsuarioModif", usuarioModif);
            // Writes the reset before the audit entry is recorded.
            Motor.EjecutarNoQuery(dcResetAcuerdos);

            // Both consents are recorded as 'N' and their dates as empty, matching the cleared
            // columns.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion", drAnterior,
                FormatearDetalleNuevoDesdeDataRow(CopiarConNulos(drAnterior, "FECHAACUERDOEVALUADOR", "FECHAACUERDOEVALUADO"),
                null, fechaAhora, usuarioModif, null, null, null, null, null, null,
                null, null, "N", null, "N", null));
        }

        /// <summary>
        /// Actualiza solo el radicado y la fecha de radicado del evaluador en la concertacion.
        /// </summary>
        public void ActualizarRadicadoEvaluador(decimal codConcertacion, string radicado, string usuario)
        {
            // Reads the row first because the general RADICADO is overwritten as well as the
            // evaluator's own number.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcActualizarRadicadoEvaluador, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcActualizarRadicadoEvaluador, "Radicado", radicado);
            // The same number fills both the general and the evaluator filing columns.
            Motor.ValorParam(dcActualizarRadicadoEvaluador, "RadicadoEvaluador", radicado);
            Motor.ValorParam(dcActualizarRadicadoEvaluador, "FechaRadicadoEvaluador", fechaAhora);
            Motor.ValorParam(dcActualizarRadicadoEvaluador, "UsuarioRadicadoEvaluador", usuario);
            Motor.ValorParam(dcActualizarRadicadoEvaluador, "FechaModif", fechaAhora);
            Motor.ValorParam(dcActualizarRadicadoEvaluador, "UsuarioModif", usuario);
            Motor.EjecutarNoQuery(dcActualizarRadicadoEvaluador);

            // Uses the 18-argument overload. Position twelve sets the general radicado, and
            // positions thirteen to fifteen set the evaluator's number, date and user. Consents
            // are always taken from the row in this overload.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion",
                drAnterior, FormatearDetalleNuevoDesdeDataRow(drAnterior, null, fechaAhora, usuario, null, null,
                null, null, null, null, null, radicado, radicado, fechaAhora, usuario, null, null, null));
        }

        /// <summary>
        /// Actualiza solo el radicado y la fecha de radicado del evaluado en la concertacion.
        /// </summary>
        public void ActualizarRadicadoEvaluado(decimal codConcertacion, string radicado, string usuario)
        {
            // Reads the row first; the general RADICADO is overwritten here too.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcActualizarRadicadoEvaluado, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcActualizarRadicadoEvaluado, "Radicado", radicado);
            Motor.ValorParam(dcActualizarRadicadoEvaluado, "RadicadoEvaluado", radicado);
            Motor.ValorParam(dcActualizarRadicadoEvaluado, "FechaRadicadoEvaluado", fechaAhora);
            Motor.ValorParam(dcActualizarRadicadoEvaluado, "UsuarioRadicadoEvaluado", usuario);
            Motor.ValorParam(dcActualizarRadicadoEvaluado, "FechaModif", fechaAhora);
            Motor.ValorParam(dcActualizarRadicadoEvaluado, "UsuarioModif", usuario);
            Motor.EjecutarNoQuery(dcActualizarRadicadoEvaluado);

            // The radicado value appears twice: as the general number in position twelve and as
            // the evaluated number in position sixteen, followed by its date and user.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion",
                drAnterior, FormatearDetalleNuevoDesdeDataRow(drAnterior, null, fechaAhora, usuario, null, null,
                null, null, null, null, null, radicado, null, null, null, radicado, fechaAhora, usuario));
        }

        /// <summary>
        /// Actualiza el radicado general (gestion documental) en la concertacion desde el administrador.
        /// </summary>
        public void ActualizarRadicadoAdministrador(decimal codConcertacion, string radicado, string usuario)
        {
            // Reads the row first so the trail shows the general number that is replaced.
            DataRow drAnterior = ObtenerConcertacion(codConcertacion);
            DateTime fechaAhora = DateTime.Now;

            Motor.ValorParam(dcActualizarRadicadoAdministrador, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcActualizarRadicadoAdministrador, "Radicado", radicado);
            Motor.ValorParam(dcActualizarRadicadoAdministrador, "FechaModif", fechaAhora);
            Motor.ValorParam(dcActualizarRadicadoAdministrador, "UsuarioModif", usuario);
            Motor.EjecutarNoQuery(dcActualizarRadicadoAdministrador);

            // Only the general radicado and the modification stamp are overridden. The per-party
            // numbers come from the row.
            RegistrarPistaUpdate(codConcertacion, "EvaluacionConcertacion",
                drAnterior, FormatearDetalleNuevoDesdeDataRow(drAnterior, null, fechaAhora, usuario, null, null,
                null, null, null, null, null, radicado, null, null, null, null, null, null));
        }

        /// <summary>
        /// Reports whether any concertation row references the evaluation. It returns true when the
        /// first returned CODEVALUACION is neither blank nor "0", so codEvaluacion 0 always yields
        /// false. Any exception is written to the debug output and also yields false.
        /// </summary>
        public bool ValidarEvaluacion(decimal codEvaluacion)
        {
            // A separate command on the shared connection, so the prepared commands and the shared
            // dataset stay untouched.
            IDbCommand dcSel = Motor.CrearCommand(cnBD);

            IDbDataAdapter daSel;
            DataSet dsInt = new DataSet();
            bool bRta = false;

            try
            {
                // Filters on equality with the parameter, so every row returned carries the same
                // code that was passed in.
                dcSel.CommandText =
                    "SELECT CODEVALUACION FROM EVALUACIONCONCERTACION_TED " +
                    "WHERE CODEVALUACION = " + Motor.CrearParam(dcSel, "CodEvaluacion");

                Motor.ValorParam(dcSel, "CodEvaluacion", codEvaluacion);

                daSel = Motor.CrearDataAdapter(dcSel);
                Motor.CargarDatos(dsInt, daSel, "Codigo");

                // Only the first row of the first table is inspected; the number of matches does
                // not matter.
                if (dsInt.Tables.Count > 0 && dsInt.Tables[0].Rows.Count > 0)
                {
                    // The value is compared as text, so a code stored as 0 reads "0" and counts as
                    // no match.
                    string sDato = dsInt.Tables[0].Rows[0][0].ToString();
                    bRta = !string.IsNullOrWhiteSpace(sDato) && sDato != "0";
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown; callers cannot tell a failed query from an absent
                // evaluation.
                Debug.WriteLine(ex.ToString());
                bRta = false;
            }
            return bRta;
        }

        /// <summary>
        /// Fetches the row by code into a private dataset, so the snapshot used for the audit text
        /// never disturbs DataSource. Returns null when no row matches.
        /// </summary>
        private DataRow ObtenerConcertacion(decimal codConcertacion)
        {
            // A local dataset keeps this read apart from the one shared through DataSource.
            DataSet dsInt = new DataSet();
            IDbCommand dcInt = null;
            IDbDataAdapter daInt = null;

            try
            {
                // Selects the same 28 columns that the formatters read by name. A column dropped
                // here would make those DataRow lookups throw.
                dcInt = Motor.CrearCommand(cnBD);
                dcInt.CommandText =
                    "SELECT CODCONCERTACION, CODEVALUACION, CODEMPLEADO, SECUENCIA, ESTADO, ESTADOFLUJO, FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF, FECHACONFIRMA, USUARIOCONFIRMA, FECHAAPROBACION, USUARIOAPROBACION, FECHADEVUELVE, USUARIODEVUELVE, MOTIVODEVOLUCION, RADICADO, RADICADOEVALUADOR, FECHARADICADOEVALUADOR, USUARIORADICADOEVALUADOR, RADICADOEVALUADO, FECHARADICADOEVALUADO, USUARIORADICADOEVALUADO, ACUERDOEVALUADOR, FECHAACUERDOEVALUADOR, ACUERDOEVALUADO, FECHAACUERDOEVALUADO " +
                    "FROM EVALUACIONCONCERTACION_TED WHERE CODCONCERTACION=" + Motor.CrearParam(dcInt, "CodConcertacion");
                daInt = Motor.CrearDataAdapter(dcInt);

                // Binds the code after the adapter is created. The value is read when CargarDatos
                // runs.
                Motor.ValorParam(dcInt, "CodConcertacion", codConcertacion);
                Motor.CargarDatos(dsInt, daInt, "EVALUACIONCONCERTACION_TED");

                // Guards against the table not being created as well as against an empty result.
                if (dsInt.Tables["EVALUACIONCONCERTACION_TED"] != null &&
                    dsInt.Tables["EVALUACIONCONCERTACION_TED"].Rows.Count > 0)
                {
                    return dsInt.Tables["EVALUACIONCONCERTACION_TED"].Rows[0];
                }
                // Null is the "not found" signal that every caller and RegistrarPistaUpdate check.
                return null;
            }
            finally
            {
                // The command and dataset are disposed in finally, so they are released even when
                // the load throws.
                if (dcInt != null) dcInt.Dispose();
                if (dsInt != null) dsInt.Dispose();
            }
        }

        /// <summary>
        /// Records an update ("U") in the trail with the new-state text and the previous-state
        /// text. A null previous row is replaced by a fixed message that quotes the code.
        /// </summary>
        private void RegistrarPistaUpdate(decimal codigo, string entidad, DataRow drAnterior, string sDescPista)
        {
            // The fallback message always names CodConcertacion, whatever entidad holds.
            string sDescAnterior = drAnterior != null
                ? FormatearDetalleAnterior(drAnterior)
                : "No se encontró valor anterior para CodConcertacion=" + codigo.ToString();

            // Each text is cut to 2000 characters on its own before the call.
            sDescPista = LimitarLongitud(sDescPista);
            sDescAnterior = LimitarLongitud(sDescAnterior);
            // Module code "ED" is the same one used for the insert and historization entries.
            Motor.Auditoria.Pista(codigo, "ED", entidad, "U", sDescPista, sDescAnterior);
        }

        /// <summary>
        /// Serialises every column of the row, in the same order as the new-state text, so the two
        /// entries line up field by field.
        /// </summary>
        private string FormatearDetalleAnterior(DataRow dr)
        {
            // Goes straight to the 28-argument formatter, so all filing and consent fields are
            // included. DBNull becomes empty text, 0 for codes or no date.
            return FormatearDetalleNuevo(
                ConvertirDecimal(dr, "CODCONCERTACION"),
                ConvertirDecimal(dr, "CODEVALUACION"),
                ConvertirDecimal(dr, "CODEMPLEADO"),
                ConvertirDecimal(dr, "SECUENCIA"),
                ConvertirTexto(dr, "ESTADO"),
                ConvertirTexto(dr, "ESTADOFLUJO"),
                ConvertirFecha(dr, "FECHACREA"),
                ConvertirTexto(dr, "USUARIOCREA"),
                ConvertirFecha(dr, "FECHAMODIF"),
                ConvertirTexto(dr, "USUARIOMODIF"),
                ConvertirFecha(dr, "FECHACONFIRMA"),
                ConvertirTexto(dr, "USUARIOCONFIRMA"),
                ConvertirFecha(dr, "FECHAAPROBACION"),
                ConvertirTexto(dr, "USUARIOAPROBACION"),
                ConvertirFecha(dr, "FECHADEVUELVE"),
                ConvertirTexto(dr, "USUARIODEVUELVE"),
                ConvertirTexto(dr, "MOTIVODEVOLUCION"),
                ConvertirTexto(dr, "RADICADO"),
                ConvertirTexto(dr, "RADICADOEVALUADOR"),
                ConvertirFecha(dr, "FECHARADICADOEVALUADOR"),
                ConvertirTexto(dr, "USUARIORADICADOEVALUADOR"),
                ConvertirTexto(dr, "RADICADOEVALUADO"),
                ConvertirFecha(dr, "FECHARADICADOEVALUADO"),
                ConvertirTexto(dr, "USUARIORADICADOEVALUADO"),
                ConvertirTexto(dr, "ACUERDOEVALUADOR"),
                ConvertirFecha(dr, "FECHAACUERDOEVALUADOR"),
                ConvertirTexto(dr, "ACUERDOEVALUADO"),
                ConvertirFecha(dr, "FECHAACUERDOEVALUADO"));
        }

        /// <summary>
        /// 16-argument form used by the flow and consent updates. It forwards to the 22-argument
        /// merge with the per-party filing fields null, so those are taken from the previous row
        /// unchanged.
        /// </summary>
        private string FormatearDetalleNuevoDesdeDataRow(DataRow drAnterior, string estadoFlujo,
            DateTime? fechaModif, string usuarioModif, DateTime? fechaConfirma, string usuarioConfirma,
            DateTime? fechaAprobacion, string usuarioAprobacion, DateTime? fechaDevuelve, string usuarioDevuelve,
            string motivoDevolucion, string radicado, string acuerdoEvaluador, DateTime? fechaAcuerdoEvaluador,
            string acuerdoEvaluado, DateTime? fechaAcuerdoEvaluado)
        {
            // The six nulls fill positions thirteen to eighteen: evaluator and evaluated filing
            // number, date and user.
            return FormatearDetalleNuevoDesdeDataRow(drAnterior, estadoFlujo, fechaModif, usuarioModif, fechaConfirma, usuarioConfirma,
                fechaAprobacion, usuarioAprobacion, fechaDevuelve, usuarioDevuelve,
                motivoDevolucion, radicado, null, null, null, null, null, null,
                acuerdoEvaluador, fechaAcuerdoEvaluador, acuerdoEvaluado, fechaAcuerdoEvaluado);
        }

        /// <summary>
        /// 18-argument form used by the radicado updates. It merges the per-party filing fields but
        /// always reads both consents and their dates from the row, so callers cannot change them
        /// through this overload.
        /// </summary>
        private string FormatearDetalleNuevoDesdeDataRow(DataRow drAnterior, string estadoFlujo,
            DateTime? fechaModif, string usuarioModif, DateTime? fechaConfirma, string usuarioConfirma,
            DateTime? fechaAprobacion, string usuarioAprobacion, DateTime? fechaDevuelve, string usuarioDevuelve,
            string motivoDevolucion, string radicado, string radicadoEvaluador, DateTime? fechaRadicadoEvaluador,
            string usuarioRadicadoEvaluador, string radicadoEvaluado, DateTime? fechaRadicadoEvaluado,
            string usuarioRadicadoEvaluado)
        {
            // With no previous row there is nothing to merge, and the new-state text is empty.
            if (drAnterior == null) return string.Empty;

            decimal codConcertacion = ConvertirDecimal(drAnterior, "CODCONCERTACION");
            decimal codEvaluacion = ConvertirDecimal(drAnterior, "CODEVALUACION");
            decimal codEmpleado = ConvertirDecimal(drAnterior, "CODEMPLEADO");
            decimal secuencia = ConvertirDecimal(drAnterior, "SECUENCIA");
            string estado = ConvertirTexto(drAnterior, "ESTADO");
            // Each "??" keeps the row's value when the argument is null. For example, estadoFlujo
            // null with a row in 'CO' records EstadoFlujo=CO.
            string ef = estadoFlujo ?? ConvertirTexto(drAnterior, "ESTADOFLUJO");
            DateTime? fechaCrea = ConvertirFecha(drAnterior, "FECHACREA");
            string usuarioCrea = ConvertirTexto(drAnterior, "USUARIOCREA");
            DateTime? fm = fechaModif ?? ConvertirFecha(drAnterior, "FECHAMODIF");
            string um = usuarioModif ?? ConvertirTexto(drAnterior, "USUARIOMODIF");
            DateTime? fc = fechaConfirma ?? ConvertirFecha(drAnterior, "FECHACONFIRMA");
            string uc = usuarioConfirma ?? ConvertirTexto(drAnterior, "USUARIOCONFIRMA");
            DateTime? fa = fechaAprobacion ?? ConvertirFecha(drAnterior, "FECHAAPROBACION");
            string ua = usuarioAprobacion ?? ConvertirTexto(drAnterior, "USUARIOAPROBACION");
            DateTime? fd = fechaDevuelve ?? ConvertirFecha(drAnterior, "FECHADEVUELVE");
            string ud = usuarioDevuelve ?? ConvertirTexto(drAnterior, "USUARIODEVUELVE");
            string mD = motivoDevolucion ?? ConvertirTexto(drAnterior, "MOTIVODEVOLUCION");
            string rad = radicado ?? ConvertirTexto(drAnterior, "RADICADO");
            string radEval = radicadoEvaluador ?? ConvertirTexto(drAnterior, "RADICADOEVALUADOR");
            DateTime? frEval = fechaRadicadoEvaluador ?? ConvertirFecha(drAnterior, "FECHARADICADOEVALUADOR");
            string urEval = usuarioRadicadoEvaluador ?? ConvertirTexto(drAnterior, "USUARIORADICADOEVALUADOR");
            string radEvaluado = radicadoEvaluado ?? ConvertirTexto(drAnterior, "RADICADOEVALUADO");
            DateTime? frEvaluado = fechaRadicadoEvaluado ?? ConvertirFecha(drAnterior, "FECHARADICADOEVALUADO");
            string urEvaluado = usuarioRadicadoEvaluado ?? ConvertirTexto(drAnterior, "USUARIORADICADOEVALUADO");

            // The last four arguments come straight from the row rather than from parameters.
            return FormatearDetalleNuevo(codConcertacion, codEvaluacion, codEmpleado, secuencia, estado, ef, fechaCrea, usuarioCrea,
                fm, um, fc, uc, fa, ua, fd, ud, mD, rad, radEval, frEval, urEval, radEvaluado, frEvaluado, urEvaluado,
                ConvertirTexto(drAnterior, "ACUERDOEVALUADOR"), ConvertirFecha(drAnterior, "FECHAACUERDOEVALUADOR"),
                ConvertirTexto(drAnterior, "ACUERDOEVALUADO"), ConvertirFecha(drAnterior, "FECHAACUERDOEVALUADO"));
        }

        /// <summary>
        /// 22-argument form used by InsertarNueva. It forwards to the full formatter with the six
        /// per-party filing fields null, so they appear as empty text.
        /// </summary>
        private string FormatearDetalleNuevo(decimal codConcertacion, decimal codEvaluacion, decimal codEmpleado,
            decimal secuencia, string estado, string estadoFlujo, DateTime? fechaCrea, string usuarioCrea,
            DateTime? fechaModif, string usuarioModif, DateTime? fechaConfirma, string usuarioConfirma,
            DateTime? fechaAprobacion, string usuarioAprobacion, DateTime? fechaDevuelve, string usuarioDevuelve,
            string motivoDevolucion, string radicado, string acuerdoEvaluador, DateTime? fechaAcuerdoEvaluador,
            string acuerdoEvaluado, DateTime? fechaAcuerdoEvaluado)
        {
            // The six nulls take positions nineteen to twenty-four, between radicado and
            // acuerdoEvaluador.
            return FormatearDetalleNuevo(codConcertacion, codEvaluacion, codEmpleado, secuencia, estado, estadoFlujo, fechaCrea, usuarioCrea,
                fechaModif, usuarioModif, fechaConfirma, usuarioConfirma, fechaAprobacion, usuarioAprobacion, fechaDevuelve,
                usuarioDevuelve, motivoDevolucion, radicado, null, null, null, null, null, null, acuerdoEvaluador, fechaAcuerdoEvaluador,
                acuerdoEvaluado, fechaAcuerdoEvaluado);
        }

        /// <summary>
        /// Full merge: every argument except the four key codes, ESTADO, FECHACREA and USUARIOCREA
        /// can override the row. A null argument always means "keep the row's value", which is why
        /// callers that clear columns pass a copy from CopiarConNulos.
        /// </summary>
        private string FormatearDetalleNuevoDesdeDataRow(DataRow drAnterior, string estadoFlujo,
            DateTime? fechaModif, string usuarioModif, DateTime? fechaConfirma, string usuarioConfirma,
            DateTime? fechaAprobacion, string usuarioAprobacion, DateTime? fechaDevuelve, string usuarioDevuelve,
            string motivoDevolucion, string radicado, string radicadoEvaluador, DateTime? fechaRadicadoEvaluador,
            string usuarioRadicadoEvaluador, string radicadoEvaluado, DateTime? fechaRadicadoEvaluado,
            string usuarioRadicadoEvaluado, string acuerdoEvaluador, DateTime? fechaAcuerdoEvaluador,
            string acuerdoEvaluado, DateTime? fechaAcuerdoEvaluado)
        {
            // Returns empty text for a missing row, matching the 18-argument merge.
            if (drAnterior == null) return string.Empty;

            decimal codConcertacion = ConvertirDecimal(drAnterior, "CODCONCERTACION");
            decimal codEvaluacion = ConvertirDecimal(drAnterior, "CODEVALUACION");
            decimal codEmpleado = ConvertirDecimal(drAnterior, "CODEMPLEADO");
            decimal secuencia = ConvertirDecimal(drAnterior, "SECUENCIA");
            string estado = ConvertirTexto(drAnterior, "ESTADO");
            // ESTADO is never overridden here, so historization builds its text with the
            // 28-argument formatter directly to record "H".
            string ef = estadoFlujo ?? ConvertirTexto(drAnterior, "ESTADOFLUJO");
            DateTime? fechaCrea = ConvertirFecha(drAnterior, "FECHACREA");
            string usuarioCrea = ConvertirTexto(drAnterior, "USUARIOCREA");
            DateTime? fm = fechaModif ?? ConvertirFecha(drAnterior, "FECHAMODIF");
            string um = usuarioModif ?? ConvertirTexto(drAnterior, "USUARIOMODIF");
            DateTime? fc = fechaConfirma ?? ConvertirFecha(drAnterior, "FECHACONFIRMA");
            string uc = usuarioConfirma ?? ConvertirTexto(drAnterior, "USUARIOCONFIRMA");
            DateTime? fa = fechaAprobacion ?? ConvertirFecha(drAnterior, "FECHAAPROBACION");
            string ua = usuarioAprobacion ?? ConvertirTexto(drAnterior, "USUARIOAPROBACION");
            DateTime? fd = fechaDevuelve ?? ConvertirFecha(drAnterior, "FECHADEVUELVE");
            string ud = usuarioDevuelve ?? ConvertirTexto(drAnterior, "USUARIODEVUELVE");
            string mD = motivoDevolucion ?? ConvertirTexto(drAnterior, "MOTIVODEVOLUCION");
            string rad = radicado ?? ConvertirTexto(drAnterior, "RADICADO");
            string radEval = radicadoEvaluador ?? ConvertirTexto(drAnterior, "RADICADOEVALUADOR");
            DateTime? frEval = fechaRadicadoEvaluador ?? ConvertirFecha(drAnterior, "FECHARADICADOEVALUADOR");
            string urEval = usuarioRadicadoEvaluador ?? ConvertirTexto(drAnterior, "USUARIORADICADOEVALUADOR");
            string radEvaluado = radicadoEvaluado ?? ConvertirTexto(drAnterior, "RADICADOEVALUADO");
            DateTime? frEvaluado = fechaRadicadoEvaluado ?? ConvertirFecha(drAnterior, "FECHARADICADOEVALUADO");
            string urEvaluado = usuarioRadicadoEvaluado ?? ConvertirTexto(drAnterior, "USUARIORADICADOEVALUADO");
            // Consents are merged like the other fields. Devolver and ResetearAcuerdos pass "N"
            // here, and the marking methods pass "S".
            string acEvaluador = acuerdoEvaluador ?? ConvertirTexto(drAnterior, "ACUERDOEVALUADOR");
            DateTime? facEvaluador = fechaAcuerdoEvaluador ?? ConvertirFecha(drAnterior, "FECHAACUERDOEVALUADOR");
            string acEvaluado = acuerdoEvaluado ?? ConvertirTexto(drAnterior, "ACUERDOEVALUADO");
            DateTime? facEvaluado = fechaAcuerdoEvaluado ?? ConvertirFecha(drAnterior, "FECHAACUERDOEVALUADO");

            // Passes all 28 values in the formatter's fixed order.
            return FormatearDetalleNuevo(codConcertacion, codEvaluacion, codEmpleado, secuencia, estado, ef, fechaCrea, usuarioCrea,
                fm, um, fc, uc, fa, ua, fd, ud, mD, rad, radEval, frEval, urEval, radEvaluado, frEvaluado, urEvaluado,
                acEvaluador, facEvaluador, acEvaluado, facEvaluado);
        }

        /// <summary>
        /// Produces one line of " Name=value" pairs in a fixed column order, each starting with a
        /// space. Null text becomes empty, null dates become empty, and decimals print as they are.
        /// For example, the start of a new row reads " CodConcertacion=7 CodEvaluacion=3
        /// CodEmpleado=10 Secuencia=1 Estado=A EstadoFlujo=BO ...".
        /// </summary>
        private string FormatearDetalleNuevo(decimal codConcertacion, decimal codEvaluacion, decimal codEmpleado,
            decimal secuencia, string estado, string estadoFlujo, DateTime? fechaCrea, string usuarioCrea,
            DateTime? fechaModif, string usuarioModif, DateTime? fechaConfirma, string usuarioConfirma,
            DateTime? fechaAprobacion, string usuarioAprobacion, DateTime? fechaDevuelve, string usuarioDevuelve,
            string motivoDevolucion, string radicado, string radicadoEvaluador, DateTime? fechaRadicadoEvaluador,
            string usuarioRadicadoEvaluador, string radicadoEvaluado, DateTime? fechaRadicadoEvaluado,
            string usuarioRadicadoEvaluado, string acuerdoEvaluador, DateTime? fechaAcuerdoEvaluador,
            string acuerdoEvaluado, DateTime? fechaAcuerdoEvaluado)
        {
            // The same order is used for the previous-state and new-state texts, so entries can be
            // compared position by position.
            StringBuilder sb = new StringBuilder();
            sb.Append(" CodConcertacion=").Append(codConcertacion);
            sb.Append(" CodEvaluacion=").Append(codEvaluacion);
            sb.Append(" CodEmpleado=").Append(codEmpleado);
            sb.Append(" Secuencia=").Append(secuencia);
            sb.Append(" Estado=").Append(estado ?? string.Empty);
            sb.Append(" EstadoFlujo=").Append(estadoFlujo ?? string.Empty);
            sb.Append(" FechaCrea=").Append(FormatearFecha(fechaCrea));
            sb.Append(" UsuarioCrea=").Append(usuarioCrea ?? string.Empty);
            sb.Append(" FechaModif=").Append(FormatearFecha(fechaModif));
            sb.Append(" UsuarioModif=").Append(usuarioModif ?? string.Empty);
            sb.Append(" FechaConfirma=").Append(FormatearFecha(fechaConfirma));
            sb.Append(" UsuarioConfirma=").Append(usuarioConfirma ?? string.Empty);
            sb.Append(" FechaAprobacion=").Append(FormatearFecha(fechaAprobacion));
            sb.Append(" UsuarioAprobacion=").Append(usuarioAprobacion ?? string.Empty);
            sb.Append(" FechaDevuelve=").Append(FormatearFecha(fechaDevuelve));
            sb.Append(" UsuarioDevuelve=").Append(usuarioDevuelve ?? string.Empty);
            sb.Append(" MotivoDevolucion=").Append(motivoDevolucion ?? string.Empty);
            sb.Append(" Radicado=").Append(radicado ?? string.Empty);
            sb.Append(" RadicadoEvaluador=").Append(radicadoEvaluador ?? string.Empty);
            sb.Append(" FechaRadicadoEvaluador=").Append(FormatearFecha(fechaRadicadoEvaluador));
            sb.Append(" UsuarioRadicadoEvaluador=").Append(usuarioRadicadoEvaluador ?? string.Empty);
            sb.Append(" RadicadoEvaluado=").Append(radicadoEvaluado ?? string.Empty);
            sb.Append(" FechaRadicadoEvaluado=").Append(FormatearFecha(fechaRadicadoEvaluado));
            sb.Append(" UsuarioRadicadoEvaluado=").Append(usuarioRadicadoEvaluado ?? string.Empty);
            sb.Append(" AcuerdoEvaluador=").Append(acuerdoEvaluador ?? string.Empty);
            sb.Append(" FechaAcuerdoEvaluador=").Append(FormatearFecha(fechaAcuerdoEvaluador));
            sb.Append(" AcuerdoEvaluado=").Append(acuerdoEvaluado ?? string.Empty);
            sb.Append(" FechaAcuerdoEvaluado=").Append(FormatearFecha(fechaAcuerdoEvaluado));
            // The result can exceed 2000 characters with long reasons or numbers; callers cut it
            // with LimitarLongitud.
            return sb.ToString();
        }

        /// <summary>
        /// Truncates to the first max characters, 2000 by default; for example, a 2500-character
        /// text keeps characters 0 to 1999. Null or empty input is returned as is.
        /// </summary>
        private string LimitarLongitud(string texto, int max = 2000)
        {
            // Null stays null here, so callers receive whatever they passed.
            if (string.IsNullOrEmpty(texto)) return texto;
            // Substring cuts at a character count regardless of word or field boundaries.
            return texto.Length > max ? texto.Substring(0, max) : texto;
        }

        /// <summary>
        /// Reads a column as text; a null row or a DBNull value gives an empty string.
        /// </summary>
        private string ConvertirTexto(DataRow dr, string columna)
        {
            // Indexing by name throws if the column is not in the row's table, so the column lists
            // in the selects and here must agree.
            return dr != null && dr[columna] != DBNull.Value && dr[columna] != null ? dr[columna].ToString() : string.Empty;
        }

        /// <summary>
        /// Reads a column as decimal; a null row or DBNull gives 0, which then prints as "0" in the
        /// audit text.
        /// </summary>
        private decimal ConvertirDecimal(DataRow dr, string columna)
        {
            // Convert.ToDecimal accepts any numeric column type that the provider returns.
            return dr != null && dr[columna] != DBNull.Value && dr[columna] != null ? Convert.ToDecimal(dr[columna]) : decimal.Zero;
        }

        /// <summary>
        /// Reads a column as a nullable date; a null row or DBNull gives null, which FormatearFecha
        /// prints as empty text.
        /// </summary>
        private DateTime? ConvertirFecha(DataRow dr, string columna)
        {
            // Convert.ToDateTime is applied to the stored value, so a date column typed as date
            // only yields midnight.
            return dr != null && dr[columna] != DBNull.Value && dr[columna] != null ? Convert.ToDateTime(dr[columna]) : (DateTime?)null;
        }

        /// <summary>
        /// Renders a date for the audit text as day/month/year with 24-hour time, or empty text
        /// when there is no date.
        /// </summary>
        private string FormatearFecha(DateTime? fecha)
        {
            // In .NET custom formats, "/" and ":" are replaced by the current culture's date and
            // time separators.
            return fecha.HasValue ? fecha.Value.ToString("dd/MM/yyyy HH:mm:ss") : string.Empty;
        }

        /// <summary>
        /// Returns a detached copy of the row with the given columns set to DBNull, or null when dr is null.
        /// </summary>
        private DataRow CopiarConNulos(DataRow dr, params string[] columnas)
        {
            // A null row stays null, so the formatters that receive it still return empty text.
            if (dr == null) return null;
            // NewRow gives a detached row with the same schema. The original table's Rows
            // collection is not changed.
            DataRow copia = dr.Table.NewRow();
            // Copies all values at once, in column order.
            copia.ItemArray = dr.ItemArray;
            // Each named column must exist in the table; otherwise assigning by name throws.
            foreach (string columna in columnas) copia[columna] = DBNull.Value;
            return copia;
        }
    }
}
