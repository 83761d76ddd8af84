/*
 * Reads and writes the answer rows of a diagnostic evaluation in DIAGNOSTICORESPUESTA_TSS through
 * parameterized commands that Motor builds on one shared connection. Each method checks a
 * Seguridad permission, clears and refills the parameters of a reused command, executes it and
 * writes an Auditoria trail entry. Seleccionar loads one evaluation's answers into the typed
 * DataSet that DataSource exposes, and Dispose releases the DataSet, connection and commands.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
    public class EvaluacionEstandaresDetalleBD : BaseBD
    {
        private EvaluacionEstandaresDetalleDs dsEvaluacionEstandares;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        /// <summary>
        /// Built on dcSel, so Seleccionar only has to replace dcSel's text and parameters before
        /// CargarDatos runs.
        /// </summary>
        private IDbDataAdapter daDatos;
        public DataSet dsFiltro;
        public EvaluacionEstandaresDetalleBD(Motor motor): base(motor)
		{
			dsEvaluacionEstandares = new EvaluacionEstandaresDetalleDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
		}

        /// <summary>
        /// Inserts one answer with seven parameterized values; the audit text is formatted
        /// afterwards, so a null oCODITEM, oCODUSUARIO, oCODEVALUACION or oVALORRESPUESTA throws
        /// there after the row is written.
        /// </summary>
        public void InsertarItem( object oCODRESPUESTA,  object oCODITEM, object oCODUSUARIO, object oCODEVALUACION, 
                                    object oVALORRESPUESTA, object oOBSERVACION, object oSOPORTE)
        {
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "I");
            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO DIAGNOSTICORESPUESTA_TSS (CODRESPUESTA, CODITEM,CODUSUARIO,CODEVALUACION,VALORRESPUESTA,OBSERVACION,SOPORTE) VALUES ("
                                + Motor.CrearParam(dcIns, "CODRESPUESTA", oCODRESPUESTA) + ","
                                + Motor.CrearParam(dcIns, "CODITEM", oCODITEM) + ","
                                + Motor.CrearParam(dcIns, "CODUSUARIO", oCODUSUARIO) + ", "
                                + Motor.CrearParam(dcIns, "CODEVALUACION", oCODEVALUACION) + ", "
                                + Motor.CrearParam(dcIns, "VALORRESPUESTA", oVALORRESPUESTA) + ", "
                                + Motor.CrearParam(dcIns, "OBSERVACION", oOBSERVACION) + ", "
                                + Motor.CrearParam(dcIns, "SOPORTE", oSOPORTE) + ") ";
            Motor.EjecutarNoQuery(dcIns);
            string Objeto = String.Format(" CODITEM={0} CODUSUARIO={1}  CODEVALUACION{2} CODEVALUACION{3}", oCODITEM.ToString(), oCODUSUARIO.ToString(), oCODEVALUACION.ToString(), oVALORRESPUESTA.ToString());
            Motor.Auditoria.Pista("SO", "DIAGNOSTICORESPUESTA_TSS", "I", Objeto);
        }                                

        /// <summary>
        /// Returns a new command owned by the caller; a non-empty oNit appends AND plus a
        /// DividirParaLike condition on CODEVALUACION, while an empty one leaves the text untouched
        /// and a null one throws.
        /// </summary>
        public IDbCommand CargarFiltro(object oNit)
        {
            IDbCommand dc = Motor.CrearCommand(cnBD);
            {
                if (oNit.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(oNit.ToString(), "CODEVALUACION", dc);
                return dc;
            }
        }


        /// <summary>
        /// Fills the DataSet table DIAGNOSTICORESPUESTA_TSS with the answers whose CODEVALUACION
        /// matches, the same name DataSource reads back.
        /// </summary>
        public void Seleccionar(object codEvaluacion)
		{
            Motor.Seguridad.Permiso("DIAGNOSTICORESPUESTA_TSS", "S");
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT CODITEM, CODUSUARIO, CODEVALUACION, VALORRESPUESTA, OBSERVACION, SOPORTE FROM DIAGNOSTICORESPUESTA_TSS WHERE " + "CODEVALUACION = " + Motor.CrearParam(dcSel, "CODEVALUACION", codEvaluacion);
            Motor.CargarDatos(dsEvaluacionEstandares, daDatos, "DIAGNOSTICORESPUESTA_TSS");
            string Objeto = String.Format(" CODEVALUACION={0}", codEvaluacion.ToString());
            Motor.Auditoria.Pista("SO", "DIAGNOSTICORESPUESTA_TSS", "S", Objeto);
        }


        /// <summary>
        /// Removes the EvaluacionValoracionRiesgo_TSO row keyed by codValoracionRiesgo after the
        /// EvaluacionValoracionRiesgo delete permission check.
        /// </summary>
        public void Eliminar(decimal codValoracionRiesgo)
        {
            Motor.Seguridad.Permiso("EvaluacionValoracionRiesgo", "D");
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM EvaluacionValoracionRiesgo_TSO WHERE codvaloracionriesgo = " + Motor.CrearParam(dcDel, "CodValoracionRiesgo", codValoracionRiesgo);
            Motor.EjecutarNoQuery(dcDel);
            string Objeto = String.Format(" CodValoracionRiesgo={0}", codValoracionRiesgo.ToString());
            Motor.Auditoria.Pista("SO", "EvaluacionValoracionRiesgo", "D", Objeto);
        }


        public DataTable DataSource
		{
			get { return dsEvaluacionEstandares.Tables["DIAGNOSTICORESPUESTA_TSS"]; }
		}


		/// <summary>
		/// Disposes the owned objects only when disposing is true, and nulls the fields either way
		/// before calling BaseBD.Dispose.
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
	}
}
