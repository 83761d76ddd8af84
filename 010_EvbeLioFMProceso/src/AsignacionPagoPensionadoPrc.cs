/*
 * Assigns the pensioners of one payroll process to a pensioner schedule, one bank at a time.
 * Inicializar stores the process code, schedule code, payroll code, payroll process number and a
 * comma-separated bank list. Ejecutar checks the schedule type and lock, blocks the schedule, and
 * derives the allowed account types from the payment type that matches the schedule's CODTIPOPAGO.
 * It then loads each bank's candidate items and assigns them through CronogramaPensionadoPrc. An
 * invalid bank code or an account-type mismatch ends the run in state "E", and finally returns the
 * schedule to Activo once it was blocked.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using CronogramaItemSeleccionado_M = FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Proceso de asignacion de pagos de Pensionados
    /// </summary>
    public class AsignacionPagoPensionadoPrc : BasePrc, IProcesoFM
    {

        #region Propiedades
        ProcesoEstadoPrc _procesoEstadoPrc;
        CronogramaPensionadoPrc _cronogramaPensionadoPrc;
        CronogramaBD _cronogramaBD;
        long _codProceso;
        string _codCronogramaTexto;
        string _codNomina;
        decimal _codProcesoNomina;
        string _codBancoLista;
        #endregion

        #region Constructor y destructor
        //Inicializar BD
        public AsignacionPagoPensionadoPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _cronogramaPensionadoPrc = new CronogramaPensionadoPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed state (managed objects).
                _procesoEstadoPrc.Dispose();
                _cronogramaPensionadoPrc.Dispose();
                _cronogramaBD.Dispose();
            }
            // set large fields to null.
            _procesoEstadoPrc = null;
            _cronogramaPensionadoPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Metodos

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _codNomina = (string)parametros.ValorParametro(1);
            // Position 2 must hold a decimal; a value of another boxed numeric type makes this
            // unboxing cast throw.
            _codProcesoNomina = (decimal)parametros.ValorParametro(2);
            _codBancoLista = (string)parametros.ValorParametro(3);
        }

        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            bool cronogramaBloqueado = false;
            try
            {
                int contador = 0;
                int registrosOk = 0;
                // There is no error counter: any item failure ends the whole run instead of being
                // skipped.
                int porcentaje = 0;
                string titulo = "Asignación Pago Pensionados: CodCronograma = " + _codCronogramaTexto;
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", titulo + ".");
                Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronograma == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                // Only schedules of type Pensionados are accepted.
                if (cronograma.CODTIPOCRONOGRAMA != (decimal)EnumTipoCronogramaFM.Pensionados)
                    throw new ApplicationException("Solo es válido para cronogramas de pensionados");
                if (cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                cronogramaBloqueado = true;
                List<TipoPago_MFM> tipoPagoLista = _cronogramaBD.CargarTipoPagoLista();
                if (tipoPagoLista == null || !tipoPagoLista.Any())
                    throw new ApplicationException("No fue posible cargar la lista de tipos de pago");
                // Entries are not trimmed. A null list throws here and is reported by the general
                // handler.
                string[] bancoCodigoLista = _codBancoLista.Split(',');
                // If no payment type matches, or its CODIGOSHOMOLOGADOS is null, the allowed list
                // falls back to "0". For example, "1,2" allows only account types "1" and "2".
                string tipoCuentaCodigoLista = tipoPagoLista.FirstOrDefault(x => x.CODTIPOPAGO == cronograma.CODTIPOPAGO)?.CODIGOSHOMOLOGADOS ?? "0";
                string[] tipoCuentaLista = tipoCuentaCodigoLista.Split(',');
                foreach (string bancoCodigo in bancoCodigoLista)
                {
                    // Each bank code is checked just before its own items are loaded, so banks
                    // earlier in the list may already be assigned when a bad code stops the run.
                    if (!Validar.EsNumero(bancoCodigo))
                        throw new ApplicationException("El código de banco no es válido. Valor: " + bancoCodigo);
                    List<CronogramaItemSeleccionado_M> cronogramaItemLista = _cronogramaPensionadoPrc.CargarParaAsignarCronogramaAPensionado(_codNomina, _codProcesoNomina, Convert.ToDecimal(bancoCodigo));
                    if (cronogramaItemLista == null || !cronogramaItemLista.Any())
                    {
                        // A bank with no candidate items is skipped without a status message.
                        continue;
                    }
                    // contador and registro restart for each bank, so the percentage runs from 0
                    // to 100 once per bank.
                    contador = cronogramaItemLista.Count;
                    int registro = 1;
                    foreach (CronogramaItemSeleccionado_M cronogramaItemSeleccionado in cronogramaItemLista)
                    {
                        // The match is an exact string comparison. One mismatched item stops the
                        // run, not just that item.
                        if (!tipoCuentaLista.Contains(cronogramaItemSeleccionado.CodTipoCuenta))
                            throw new ApplicationException(string.Format("El tipo de cuenta ({0}) de la vinculación {1} no corresponde al tipo de pago del cronograma ({2})", cronogramaItemSeleccionado.CodTipoCuenta, cronogramaItemSeleccionado.NumVinculacion, cronograma.CODTIPOPAGO));
                        porcentaje = (registro * 100) / contador;
                        if (registro == 1 || registro % 100 == 0 || registro == contador)
                            _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Banco: {1}. Asignando número vinculación {2}.", titulo, bancoCodigo, cronogramaItemSeleccionado.NumVinculacion), porcentaje);
                        registro++;
                        _cronogramaPensionadoPrc.AsignarCronogramaAPensionado(cronogramaItemSeleccionado, _codCronogramaTexto);
                        // The count rises only after the assignment returns, and it drives the
                        // choice between the two final messages.
                        registrosOk++;
                    }
                }
                //Fin del Proceso
                if (registrosOk > 0)
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} registros.", registrosOk), 100);
                else
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay registros para asignar del cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100);
            }
            catch (ApplicationException ex)
            {
                // Validation messages go to the status record as they are, without being logged.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100);
            }
            catch (Exception ex)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensajeError + ".", 100);
            }
            finally
            {
                if (cronogramaBloqueado)
                {
                    // Runs even after an error, but only if this run set the lock.
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Activo);
                }
            }
        }

        #endregion
    }
}
