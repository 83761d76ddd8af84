/*
 * For a frequency code and end date, loads the projected vinculación rows through FrecuenciaBD
 * and, for each row, calls VinculacionDetBD to update the state of the current and previous detail
 * records and then the projected type. Each row runs in its own transaction, with a start and an
 * end audit track written on either side of the updates. CargarFiltro only hands back the filter
 * command built by FrecuenciaBD for the caller to run.
 */
using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.PP.BD;
using System.Data;


namespace EvbeLio.CL.Proceso
{
    public class FrecuenciaPrc : BasePrc
    {
        #region Constructor

        public FrecuenciaPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
        }

        #endregion Constructor

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Métodos

        public void ActualizarRegProyectados(decimal CodFrecuencia, DateTime FechaFinFrecuencia)
        {
            try
            {
                string Accion;

                using (FrecuenciaBD bd = new FrecuenciaBD(Motor))
                {
                    bd.CargarRegProyectados(CodFrecuencia, FechaFinFrecuencia);
                    FrecuenciaDs.VinculacionDetProyectadosDataTable tt = (FrecuenciaDs.VinculacionDetProyectadosDataTable)bd.DataSourceProyectados;
                    foreach (FrecuenciaDs.VinculacionDetProyectadosRow row in tt)
                    {
                        // The transaction is opened per row, so rows already committed stay
                        // committed if a later row fails; the catch blocks roll back only the
                        // transaction still open.
                        Motor.BeginTransaction();

                        Accion = "Inicio";
                        Motor.Auditoria.Pista(row.NumVinculacion, "CL", "ProcesarRegProyectados", "E", Accion);

                        using (VinculacionDetBD bdVinDet = new VinculacionDetBD(Motor))
                        {
                            // The previous detail is looked up by the row's start date in
                            // short-date form, which follows the current culture; a result that
                            // does not parse as a decimal throws FormatException and ends the loop
                            // through the general catch.
                            decimal codVinculacionDetAnterior = decimal.Parse(bdVinDet.ObtenerVinculacionDet(row.NumVinculacion, row.FechaIni.ToShortDateString()).ToString());
                            decimal codVinculacionDetActual = decimal.Parse(bdVinDet.BuscarVinculacionDetActual(row.NumVinculacion));

                            // The current detail is updated with 1 before the previous one is
                            // updated with 2, so if both lookups return the same code that record
                            // ends with 2.
                            bdVinDet.ActualizarEstadoaConfirmado(row.NumVinculacion, codVinculacionDetActual, 1m);

                            //Confirma el registro anterior
                            bdVinDet.ActualizarEstadoaConfirmado(row.NumVinculacion, codVinculacionDetAnterior, 2m);

                            // FechaFinFrecuencia is passed as a culture-dependent short-date
                            // string, like the start date above.
                            bdVinDet.ActualizarTipoRegProyectados(row.NumVinculacion, FechaFinFrecuencia.ToShortDateString(), 1m);
                        }

                        
                        Accion = "Fin";
                        Motor.Auditoria.Pista(row.NumVinculacion, "CL", "ProcesarRegProyectados", "E", Accion);
                        Motor.CommitTransaction();
                    }
                }
                
            }
            catch (ApplicationException Ex)
            {
                // ApplicationException is rethrown as a new ApplicationException carrying only its
                // message; any other exception is rethrown as a plain Exception whose message
                // holds the full ToString text.
                UtilHG.EventoCatch(Ex);
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw new ApplicationException(Ex.Message);
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw new Exception(Ex.ToString());
            }
        }
        /// <summary>
        /// método que  llama a las consultas que realizan las operaciones
        /// de mostrar los filtros seleccionados en la consulta.
        /// </summary>

        public IDbCommand CargarFiltro(object CodFrecuencia,
                                      object Frecuencia,
                                      object FechaIni,
                                      object FechaFin)
        {
            FrecuenciaBD bdCF = new FrecuenciaBD(Motor);
            return bdCF.CargarFiltro(CodFrecuencia, Frecuencia, FechaIni, FechaFin);
        }

        #endregion Métodos
    }
}
