/*
 * Raises the value of one concept's periodic novelties by the ratio between each employment link's
 * current and previous basic salary. IniciarValores must run before Aplicar. It checks the
 * permission, stores the date, schema group and concept code, and creates the process-state
 * record. Aplicar loads the matching rows and updates that record with progress, a final "T" state
 * or an error "E" state. For each row it closes the existing novelty the day before the process
 * date and inserts a new one from that date with the scaled value, committing row by row.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;

namespace EvbeLio.PP.Proceso
{
   public class IncrementosConceptoPrc : BasePrc
    {											
		/// <summary>
		/// These parameter fields are filled by IniciarValores and read by Aplicar. Aplicar relies
		/// on them, including prcProcesoEstado and lCodProcesoEstado, being set first.
		/// </summary>
		private DateTime dtFecha;
		private decimal dEsquemaGrupo;
        private string sCodConcepto;
		/// <summary>
		/// sMensajePrc gets the record total appended in Aplicar. sMensajeAuditoria keeps the
		/// initial text for the audit trail entries.
		/// </summary>
		private string sMensajePrc = "";
		private string sMensajeAuditoria = "";
		private long lCodProcesoEstado;
		private ProcesosDs dsIncremento ;
		private ProcesoEstadoPrc prcProcesoEstado;
	    public IncrementosConceptoPrc(Motor MotorPrc)
            : base(MotorPrc)
        {        
			dsIncremento = new ProcesosDs();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
				dsIncremento.Dispose();
            }
			dsIncremento = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Metodo que inicializa el proceso y crea en la tabla el PPROCESOESTADO  Esta Tabla guarda el estado, mensaje, duracion  de los diferentes procesos.
        /// </summary>
        /// <param name="Fecha"></param>
        /// <param name="CodEsquemaGrupo"></param>
        /// <param name="ConConcepto"></param>
		/// <returns></returns>
        public long IniciarValores(DateTime Fecha, decimal CodEsquemaGrupo,string ConConcepto)
        {									
			// The permission check comes ahead of storing any parameter or creating the
			// process-state record.
			Motor.Seguridad.Permiso("IncrementosSalariales", "E");																										
			dtFecha = Fecha;
			dEsquemaGrupo = CodEsquemaGrupo;
			prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            sCodConcepto = ConConcepto;
			sMensajePrc = string.Format(" Incrementos x Concepto, Fecha:{0} CodConcepto:{1} CodEsquemaGrupo:{2}",
				dtFecha.ToShortDateString(), ConConcepto, CodEsquemaGrupo);
			sMensajeAuditoria  = sMensajePrc;
			// Nuevo creates the process-state entry tagged "IC". Its code is kept for every later
			// EstadoSet call and returned to the caller.
			lCodProcesoEstado = prcProcesoEstado.Nuevo(sMensajePrc, "IC");			
			return lCodProcesoEstado;
        }
        /// <summary>
        /// Metodo que realiza los Incrementos de los conceptos
        /// </summary>
		public void Aplicar() 
        {
			decimal dValorCargo;
            decimal dValorCargoAnterior;
            decimal dIncremento;
            // Optional columns are held as object so that DBNull.Value can be passed for a null
            // column.
            object oValorTotal = DBNull.Value;
            object oValorAcomulado = DBNull.Value;
            object oFechaFin = DBNull.Value;
            object oCodActoAdmin = DBNull.Value;
            object oActoAdminFecha = DBNull.Value;
            object oActoAdminNro = DBNull.Value;
            DateTime dtFechaNovedad;

            try
            {                					
				using (ProcesosBD bd1Prc = new ProcesosBD(Motor))
				{
                    using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(Motor))
                    {

                        Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Inicio " + sMensajeAuditoria);
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando Informacion", 1, false);

                        bd1Prc.CargarIncrementosConcepto(dtFecha, dEsquemaGrupo, sCodConcepto);
                        int iRegAct = 0;
                        int iRegTot = bd1Prc.TablaIncrementoConcepto.Rows.Count;

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Preparando Datos  " + iRegTot.ToString(), 1, false);
                        // A transaction is opened up front only when there are rows. Inside the
                        // loop a new one is opened whenever the previous row's commit has closed
                        // it.
                        if (iRegTot > 0)
                        {
                            Motor.BeginTransaction();
                        }
                        sMensajePrc = sMensajePrc + string.Format(" Total:{0}", iRegTot);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Aplicar " + sMensajePrc, 1, false);
                        foreach (ProcesosDs.IncrementoConceptoRow row in bd1Prc.TablaIncrementoConcepto)
                        {
                            // Each row runs in its own transaction, committed at the end of the
                            // iteration. If a later row fails, only that row is rolled back, and
                            // earlier rows stay committed.
                            if (!Motor.TransaccionActiva)
                                Motor.BeginTransaction();

                            iRegAct++;
                            // The progress percentage uses integer division, so row 3 of 4 gives
                            // 3*100/4 = 75. iRegTot is at least 1 here because the loop only runs
                            // when rows exist.
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " Aplicando Incremento Concepto NumVinculacion: " + row.NumVinculacion.ToString(),
                                iRegAct * 100 / iRegTot, false);

                            // The optional values are reset so that a null column in this row is
                            // not filled with the previous row's value.
                            oFechaFin = DBNull.Value;
                            oValorAcomulado = DBNull.Value;
                            oValorTotal = DBNull.Value;
                            oCodActoAdmin = DBNull.Value;
                            oActoAdminFecha = DBNull.Value;
                            oActoAdminNro = DBNull.Value;

                            if (!row.IsFechaFinNull())
                                oFechaFin = row.FechaFin;
                            if (!row.IsValorAcomuladoNull())
                                oValorAcomulado = row.ValorAcomulado;
                            if (!row.IsValorTotalNull())
                                oValorTotal = row.ValorTotal;
                            if (!row.IsCodActoAdministrativoNull())
                                oCodActoAdmin = row.CodActoAdministrativo;
                            if (!row.IsActoAdministrativoFechaNull())
                                oActoAdminFecha = row.ActoAdministrativoFecha;
                            if (!row.IsActoAdministrativoNumeroNull())
                                oActoAdminNro = row.ActoAdministrativoNumero;

                            // The novelty date is the later of the row's start date and the
                            // process date. A novelty that starts after the process date keeps its
                            // own start.
                            if (row.FechaIni < dtFecha)
                                dtFechaNovedad = dtFecha;
                            else
                                dtFechaNovedad = row.FechaIni;

                            // The factor is the current basic divided by the previous basic at the
                            // novelty date, e.g. 1,050,000 / 1,000,000 = 1.05. A zero previous
                            // basic is rejected before dividing, and a zero current basic also
                            // aborts the run.
                            dValorCargo = bd1Prc.ObtenerBasicoCargoValor(dtFechaNovedad, row.NumVinculacion);
                            dValorCargoAnterior = bd1Prc.ObtenerBasicoAnteriorCargoValor(dtFechaNovedad, row.NumVinculacion);
                            if (dValorCargoAnterior == 0)
                                throw new ApplicationException(string.Format("El Valor del Basico Anterior={0} para NumVinculacion={1} y Fecha {2}", dValorCargoAnterior, row.NumVinculacion,
                                            dtFechaNovedad.ToShortDateString()));
                            if (dValorCargo != 0)
                                dIncremento = dValorCargo / dValorCargoAnterior;
                            else
                                throw new ApplicationException(string.Format(" No existen datos de cargo para NumVinculacion={0} y Fecha {1}", row.NumVinculacion,
                                            dtFechaNovedad.ToShortDateString()));

                            using (var NovPeriodicaPrc = new EvbeLio.CL.Proceso.NovPeriodicaPrc(Motor))
                            {
                                /*Se actualiza la fecha fin de la novedad anterior y se crea la nueva novedad cn el nuevo valor*/
                                NovPeriodicaPrc.Actualizar(row.NumVinculacion, sCodConcepto, row.FechaIni, dtFecha.AddDays(-1),
                                    row.Valor, row.Origen, row.Detorigen, oValorTotal, oValorAcomulado, row.Estado, oCodActoAdmin, oActoAdminFecha, oActoAdminNro,
                                    row.SecuenciaNovPeriodica, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

                                // The new novelty runs from the process date to the old end date,
                                // or stays open if there was none, with state "R". Its value is
                                // rounded to whole units with decimal.Round, whose midpoints go to
                                // the even integer, e.g. 333,333 * 1.05 = 349,999.65 becomes
                                // 350,000.
                                NovPeriodicaPrc.InsertarConMetodoTransaccional(row.NumVinculacion, sCodConcepto, dtFecha, oFechaFin, decimal.Round(row.Valor * dIncremento, 0), row.Origen,
                                    row.Detorigen, oValorTotal, oValorAcomulado, "R", oCodActoAdmin, oActoAdminFecha, oActoAdminNro, DBNull.Value);
                            }
                            Motor.Auditoria.Pista(row.NumVinculacion, "PP", " Incremento x Concepto" , "E", sMensajeAuditoria);
                            if (Motor.TransaccionActiva)
                                Motor.CommitTransaction();
                        }
                        // A final commit closes any transaction still open once the loop ends.
                        if (Motor.TransaccionActiva)
                            Motor.CommitTransaction();

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Incremento Efectuado" +
                            string.Format(" {0} de {1}", iRegTot, iRegAct), 100, false);
                        Motor.Auditoria.Pista("PP", "IncrementosCargo", "E", "Fin " + sMensajeAuditoria);

                    }
                }
			} 
			catch (ApplicationException exc)
            {
                UtilHG.EventoCatch(exc);
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
				prcProcesoEstado.EstadoSet(lCodProcesoEstado,"E", sMensajePrc+". Error:" + exc.Message, 0, false);
            }
			catch(System.Exception exc)
			{
				 UtilHG.EventoCatch(exc);
                 if (Motor.TransaccionActiva)
                      Motor.RollbackTransaction();
				prcProcesoEstado.EstadoSet(lCodProcesoEstado,"E", sMensajePrc+ ". Error:" + exc.ToString(), 0, false);
			}
        }
    }
}
