/*
 * Reads and writes diagnostic-evaluation rows (DIAGNOSTICOEVALUACION_TSS, its answers in
 * DIAGNOSTICORESPUESTA_TSS) and EvaluacionValoracionRiesgo_TSO rows through parameterized commands
 * built by Motor. Every command field is created in the constructor on one shared connection, and
 * each method reuses one of them: it clears the parameters, rebuilds the text with CrearParam
 * placeholders, executes it and then writes an Auditoria trail entry. Most methods first call
 * Seguridad.Permiso. Seleccionar fills the typed DataSet that DataSource exposes.
 * InsertarVerificar runs two updates in a fixed order to move an evaluation into a new state.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
    public class EvaluacionEstandaresBD : BaseBD
    {


		/// <summary>
		/// Typed DataSet that Seleccionar fills and DataSource reads back; released in Dispose.
		/// </summary>
		private EvaluacionEstandaresDs dsEvaluacionEstandares;
		/// <summary>
		/// One connection shared by every command field, so all statements of this class go through
		/// the same connection object.
		/// </summary>
		private IDbConnection cnBD;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcSel;
		private IDbCommand dcDel;
		/// <summary>
		/// Built on dcSel, so whatever text and parameters Seleccionar puts on dcSel are what this
		/// adapter runs.
		/// </summary>
		private IDbDataAdapter daDatos;
        public DataSet dsFiltro;
        /// <summary>
        /// Used only by InsertarVerificar for the state 3 to state 5 update that must run before
        /// dcUpdverificacion.
        /// </summary>
        private IDbCommand dcUpdverificacionHistorico;
        private IDbCommand dcUpdverificacion;
        public EvaluacionEstandaresBD(Motor motor): base(motor)
		{
			dsEvaluacionEstandares = new EvaluacionEstandaresDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
            dcUpdverificacion = Motor.CrearCommand(cnBD);
            dcUpdverificacionHistorico = Motor.CrearCommand(cnBD);
        }

        /// <summary>
        /// Inserts one evaluation header with four parameterized values and writes an audit entry;
        /// no Seguridad permission check runs here.
        /// </summary>
        public void InsertarDiagnostico(object oCODEVALUACION, DateTime oFECHAGESTION ,object oNIT, object oUSUARIO, object oFECHAVIGENCIA)
		{
            // dcIns is shared with the other inserts and with ActualizarDiagnostico, so leftover
            // parameters are cleared before CrearParam is handed the command for each value.
            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO DIAGNOSTICOEVALUACION_TSS (CODEVALUACION, FECHAGESTION, NIT,USUARIO) VALUES (" + Motor.CrearParam(dcIns, "CODEVALUACION", oCODEVALUACION) + ", " + Motor.CrearParam(dcIns, "FECHAGESTION", oFECHAGESTION) + ", " + Motor.CrearParam(dcIns, "NIT", oNIT) + ", " + Motor.CrearParam(dcIns, "USUARIO", oUSUARIO) + ") ";
            Motor.EjecutarNoQuery(dcIns);

            // The audit text is formatted after the insert has executed, so a null oCODEVALUACION,
            // oNIT or oUSUARIO throws here with the row already written.
            string Objeto = String.Format(" CODEVALUACION={0} FECHAGESTION={1} NIT={2}  USUARIO{3}", oCODEVALUACION.ToString(), oFECHAGESTION, oNIT.ToString(), oUSUARIO.ToString());
            Motor.Auditoria.Pista("SO", "DIAGNOSTICOEVALUACION_TSS", "I", Objeto);
        }

        /// <summary>
        /// Rewrites FECHAGESTION, NIT and USUARIO of the row whose CODEVALUACION matches, with no
        /// Seguridad check before it.
        /// </summary>
        public void ActualizarDiagnostico(object oCODEVALUACION, DateTime oFECHAGESTION, object oNIT, object oUSUARIO)
        {
            dcIns.Parameters.Clear();
            dcIns.CommandText = "UPDATE DIAGNOSTICOEVALUACION_TSS SET FECHAGESTION = " + Motor.CrearParam(dcIns, "FECHAGESTION", oFECHAGESTION) + ", NIT = " + Motor.CrearParam(dcIns, "NIT", oNIT) + ", USUARIO = " + Motor.CrearParam(dcIns, "USUARIO", oUSUARIO) + " WHERE CODEVALUACION = " + Motor.CrearParam(dcIns, "CODEVALUACION", oCODEVALUACION);
            Motor.EjecutarNoQuery(dcIns);

            string Objeto = String.Format(" CODEVALUACION={0} FECHAGESTION={1} NIT={2}  USUARIO{3}", oCODEVALUACION.ToString(), oFECHAGESTION, oNIT.ToString(), oUSUARIO.ToString());
            Motor.Auditoria.Pista("SO", "DIAGNOSTICOEVALUACION_TSS", "I", Objeto);
        }


        /// <summary>
        /// Stores one answer row after the EvaluacionValoracionRiesgo insert permission check;
        /// EvaluacionEstandaresDetalleBD.InsertarItem sends the same statement.
        /// </summary>
        public void InsertarItem(object oCODRESPUESTA, object oCODITEM, object oCODUSUARIO, object oCODEVALUACION, object oVALORRESPUESTA, object oOBSERVACION, object oSOPORTE)
        {
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "I");
            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO DIAGNOSTICORESPUESTA_TSS (CODRESPUESTA, CODITEM,CODUSUARIO,CODEVALUACION,VALORRESPUESTA,OBSERVACION,SOPORTE) VALUES (" + Motor.CrearParam(dcIns, "CODRESPUESTA", oCODRESPUESTA) + "," + Motor.CrearParam(dcIns, "CODITEM", oCODITEM) + "," + Motor.CrearParam(dcIns, "CODUSUARIO", oCODUSUARIO) + ", " + Motor.CrearParam(dcIns, "CODEVALUACION", oCODEVALUACION) + ", " + Motor.CrearParam(dcIns, "VALORRESPUESTA", oVALORRESPUESTA) + ", " + Motor.CrearParam(dcIns, "OBSERVACION", oOBSERVACION) + ", " + Motor.CrearParam(dcIns, "SOPORTE", oSOPORTE) + ") ";
            Motor.EjecutarNoQuery(dcIns);
            string Objeto = String.Format(" CODITEM={0} CODUSUARIO={1}  CODEVALUACION{2} CODEVALUACION{3}", oCODITEM.ToString(), oCODUSUARIO.ToString(), oCODEVALUACION.ToString(), oVALORRESPUESTA.ToString());
            Motor.Auditoria.Pista("SO", "DIAGNOSTICORESPUESTA_TSS", "I", Objeto);
        }


        /// <summary>
        /// Returns a new command on the shared connection that the caller owns, not one of the
        /// fields. An empty oNit leaves its text as CrearCommand produced it; any other value
        /// appends AND plus the NIT condition that DividirParaLike builds, which is also given dc.
        /// A null oNit throws at ToString.
        /// </summary>
        public IDbCommand CargarFiltro(object oNit)
        {
            IDbCommand dc = Motor.CrearCommand(cnBD);
            {
                if (oNit.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(oNit.ToString(), "NIT", dc);
                return dc;
            }
        }


        /// <summary>
        /// Loads the evaluation whose CODEVALUACION matches into the DataSet table
        /// DiagnosticoEvaluacion_tss; replacing dcSel's text is enough because daDatos was built on
        /// dcSel.
        /// </summary>
        public void Seleccionar(object codEvaluacion)
		{
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "S");
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT CODEVALUACION, FECHAGESTION, NIT, FECHAVIGENCIA FROM DiagnosticoEvaluacion_tss WHERE " + "CODEVALUACION = " + Motor.CrearParam(dcSel, "CODEVALUACION", codEvaluacion);
            Motor.CargarDatos(dsEvaluacionEstandares, daDatos, "DiagnosticoEvaluacion_tss");
            string Objeto = String.Format(" CODEVALUACION={0}", codEvaluacion.ToString());
            Motor.Auditoria.Pista("SO", "DiagnosticoEvaluacion_tss", "S", Objeto);
        }

        /// <summary>
        /// Adds a row tying a risk valuation code to its deficiency, exposure and consequence level
        /// codes.
        /// </summary>
        public void Insertar(decimal codValoracionRiesgo, decimal codNivelDeficiencia, decimal codNivelExposicion, decimal codNivelConsecuencia)
		{
			Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "I");
			dcIns.Parameters.Clear();
			dcIns.CommandText = "INSERT INTO EvaluacionValoracionRiesgo_TSO " + "(codvaloracionriesgo, codniveldeficiencia, codnivelexposicion, codnivelconsecuencia) " +
				"VALUES (" + Motor.CrearParam(dcIns, "CodValoracionRiesgo", codValoracionRiesgo) + ", " + Motor.CrearParam(dcIns, "CodNivelDeficiencia", codNivelDeficiencia) + ", " + Motor.CrearParam(dcIns, "CodNivelExposicion", codNivelExposicion) + ", " + Motor.CrearParam(dcIns, "CodNivelConsecuencia", codNivelConsecuencia) + ")";
			Motor.EjecutarNoQuery(dcIns);
			string Objeto = String.Format(" CodValoracionRiesgo={0} CodNivelDeficiencia={1} CodNivelExposicion={2} CodNivelConsecuencia{3}", codValoracionRiesgo.ToString(), codNivelDeficiencia, codNivelExposicion.ToString(), codNivelConsecuencia.ToString());
			Motor.Auditoria.Pista("SO", "EvaluacionValoracionRiesgo", "I", Objeto);
		}


		/// <summary>
		/// Changes the three level codes of the row keyed by codValoracionRiesgo, using dcUpd
		/// rather than the shared insert command.
		/// </summary>
		public void Actualizar(decimal codValoracionRiesgo, decimal codNivelDeficiencia, decimal codNivelExposicion, decimal codNivelConsecuencia)
		{
			Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "U");
			dcUpd.Parameters.Clear();
			dcUpd.CommandText = "UPDATE EvaluacionValoracionRiesgo_TSO SET " + "codniveldeficiencia = " + Motor.CrearParam(dcUpd, "CodNivelDeficiencia", codNivelDeficiencia) + ", " + " codnivelexposicion = " + Motor.CrearParam(dcUpd, "CodNivelExposicion", codNivelExposicion) + ", " + " codnivelconsecuencia = " + Motor.CrearParam(dcUpd, "CodNivelConsecuencia", codNivelConsecuencia) + " " + "WHERE codvaloracionriesgo = " + Motor.CrearParam(dcUpd, "CodValoracionRiesgo", codValoracionRiesgo);
			Motor.EjecutarNoQuery(dcUpd);
			string Objeto = String.Format(" CodValoracionRiesgo={0} CodNivelDeficiencia={1} CodNivelExposicion={2} CodNivelConsecuencia{3}", codValoracionRiesgo.ToString(), codNivelDeficiencia.ToString(), codNivelExposicion.ToString(), codNivelConsecuencia.ToString());
			Motor.Auditoria.Pista("SO", "EvaluacionValoracionRiesgo", "U", Objeto);
		}


        /// <summary>
        /// Deletes an evaluation's answers before the evaluation row itself, so no
        /// DIAGNOSTICORESPUESTA_TSS row is left referring to a removed CODEVALUACION.
        /// </summary>
        public void Eliminar(decimal CodEvaluacion)
        {
            Motor.Seguridad.Permiso("DIAGNOSTICOEVALUACION_TSS", "D");
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM diagnosticorespuesta_tss WHERE CODEVALUACION = " + Motor.CrearParam(dcDel, "CODEVALUACION", CodEvaluacion);
            Motor.EjecutarNoQuery(dcDel);
            // Cleared again because the second statement reuses the CODEVALUACION parameter name
            // on the same command.
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM diagnosticoevaluacion_tss WHERE " + "CODEVALUACION = " + Motor.CrearParam(dcDel, "CODEVALUACION", CodEvaluacion);
            Motor.EjecutarNoQuery(dcDel);
            string Objeto = String.Format(" DIAGNOSTICOEVALUACION_TSS={0}", CodEvaluacion.ToString());
            Motor.Auditoria.Pista("SO", "DIAGNOSTICOEVALUACION_TSS", "D", Objeto);
        }


        /// <summary>
        /// DataTableCollection falls back to a case-insensitive name match when no table differs
        /// only by case, so this finds the table Seleccionar filled as DiagnosticoEvaluacion_tss.
        /// </summary>
        public DataTable DataSource
		{
			get { return dsEvaluacionEstandares.Tables["DiagnosticoEvaluacion_TSS"]; }
		}


		/// <summary>
		/// Releases the DataSet, connection and the four basic commands only when disposing is
		/// true, but nulls those fields in both cases before handing on to BaseBD.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				dsEvaluacionEstandares.Dispose();
				cnBD.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcSel.Dispose();
				dcDel.Dispose();
			}
			dsEvaluacionEstandares = null;
			cnBD = null;
			dcIns = null;
			dcUpd = null;
			dcSel = null;
			dcDel = null;

			base.Dispose(disposing);
		}
        /// <summary>
        /// Records a verification on one evaluation: ESTADO, today's date as FECHAVERIFICA, the
        /// verifying user and FECHAVIGENCIA, after first retiring the same NIT's earlier state-3
        /// evaluations when the new state is 3.
        /// </summary>
        public void InsertarVerificar(string oCodVerificar, object oUsuario, string oEstado, object oFechaVigencia)
        {
            object pFecha;
            // Formatting to yyyy-MM-dd and converting back drops the time of day, so a call at
            // 14:35 stores today's date at 00:00.
            pFecha = System.DateTime.Now.ToString("yyyy-MM-dd");

            Motor.Seguridad.Permiso("DIAGNOSTICOEVALUACION_TSS ", "U");
            // Must run before the main update, or this evaluation, once set to 3, would match and
            // be moved to 5. Example: the NIT has evaluation A in state 3 and B is verified with
            // state 3; A becomes 5, then B becomes 3.
            if (oEstado == "3")
            {
                dcUpdverificacionHistorico.Parameters.Clear();
                dcUpdverificacionHistorico.CommandText = "UPDATE DIAGNOSTICOEVALUACION_TSS SET ESTADO = 5  WHERE  ESTADO = 3 AND NIT IN (SELECT NIT FROM DIAGNOSTICOEVALUACION_TSS WHERE CODEVALUACION =" + Motor.CrearParam(dcUpdverificacionHistorico, "CODEVALUACION", oCodVerificar) + ")";
                Motor.EjecutarNoQuery(dcUpdverificacionHistorico);
            }
            dcUpdverificacion.Parameters.Clear();
            // Convert.ToDateTime returns DateTime.MinValue for a null oFechaVigencia and throws on
            // text it cannot parse; the user is bound under the name CODUSUARIO for column
            // USUARIOVERIFICA.
            dcUpdverificacion.CommandText = "UPDATE DIAGNOSTICOEVALUACION_TSS SET ESTADO =" + Motor.CrearParam(dcUpdverificacion, "ESTADO", oEstado) + ",FECHAVERIFICA =" + Motor.CrearParam(dcUpdverificacion, "FECHAVERIFICA", (DateTime)Convert.ToDateTime(pFecha)) + ",USUARIOVERIFICA =" + Motor.CrearParam(dcUpdverificacion, "CODUSUARIO", oUsuario) + ",FECHAVIGENCIA =" + Motor.CrearParam(dcUpdverificacion, "FECHAVIGENCIA", (DateTime)Convert.ToDateTime(oFechaVigencia)) + " WHERE  CODEVALUACION =" + Motor.CrearParam(dcUpdverificacion, "CODEVALUACION", oCodVerificar);

            Motor.EjecutarNoQuery(dcUpdverificacion);

            string Objeto = String.Format("ESTADO ={0}, CODUSUARIO={1}, CODEVALUACION={2}", oEstado.ToString(), oUsuario.ToString(), oCodVerificar.ToString());
            Motor.Auditoria.Pista("SO", "DIAGNOSTICOEVALUACION_TSS ", "U", Objeto);
        }
    }
}
