/*
 * Runs the payment of a pensioner schedule: it validates the schedule, locks it, builds the
 * payment for one of three categories, sends it to the PeopleSoft payer service and records
 * progress and the result on a process. Inicializar must run before Ejecutar;
 * InicializarParaReporte sets only the schedule code. Ejecutar chooses by CODCATEGORIAPAGO between
 * batched pensioner payments, embargo payments and cooperative payments, each building a
 * PagoPrestacion with PagoPensionadoDetPrc and passing it to InteroperarConPagador. When a send
 * fails after the payment was built, the matching reversal runs before the error is rethrown, and
 * the schedule is then returned to Pendiente.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Linq;

using EvbeLio.PE.Modelo.PeopleSoft;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using EVROLIN.HG.Comun;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;

namespace EvbeLio.FM.Proceso
{
    public class PagoPensionadoPrc : BasePrc, IProcesoFM
    {
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private CronogramaBD _cronogramaBD;
        private CronogramaPensionadoBD _cronogramaPensionadoBD;

        private long _codProceso;
        private string _codCronogramaTexto;
        private DateTime _cronogramaFecha;

        /// <summary>
        /// The pensioner schedule records are read and reversed through a second Motor obtained
        /// from PrestacionPrc. Schedule state, detail rows, embargos and cooperatives go through
        /// the main Motor.
        /// </summary>
        public PagoPensionadoPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            var MotorPensionados = EvbeLio.PE.Proceso.PrestacionPrc.ObtenerMotorPensionados(Motor);
            _cronogramaPensionadoBD = new CronogramaPensionadoBD(MotorPensionados);
        }

        /// <summary>
        /// Children are disposed only when disposing is true, and the references are cleared either
        /// way before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _cronogramaBD.Dispose();
                _cronogramaPensionadoBD.Dispose();
            }

            _procesoEstadoPrc = null;
            _cronogramaBD = null;
            _cronogramaPensionadoBD = null;

            base.Dispose(disposing);
        }

        // IProcesoFM API
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // The first parameter is cast directly to string and used as the schedule code
            // throughout.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
        }

        /// <summary>
        /// Sets only the schedule code, which is all ValidacionesCronograma reads, so validation
        /// can run without a process code.
        /// </summary>
        public void InicializarParaReporte(string codCronogramaTexto)
        {
            _codCronogramaTexto = codCronogramaTexto;
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        // IProcesoFM API
        public void Ejecutar()
        {
            // Set only once the schedule has been switched to Proceso, so a schedule that failed
            // validation is not reset to Pendiente by the finally block.
            bool desbloquear = false;

            try
            {
                var cronograma = ValidacionesCronograma();

                // The schedule is marked as in process before any payment work, and the finally
                // block switches it back to Pendiente whether the category succeeds or fails.
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Proceso);
                desbloquear = true;

                // This one timestamp is shared by every batch and is saved as the reported date
                // each time the payer accepts a payment.
                _cronogramaFecha = DateTime.Now;

                // Categoria pago Pensionados
                if (cronograma.CODCATEGORIAPAGO == 1)
                {
                    ProcesarPagos(cronograma);
                }

                // Categoria pago Embargos
                else if (cronograma.CODCATEGORIAPAGO == 2)
                {
                    ProcesarPagosEmbargos(cronograma);
                }
                
                // Categoria pago Libranza
                else if (cronograma.CODCATEGORIAPAGO == 3)
                {
                    ProcesarPagosCooperativas(cronograma);
                }

                // Otra categoria pago ???
                else
                {
                    // Any category code other than 1, 2 or 3 stops the run with its code in the
                    // message, and the schedule is still reset to Pendiente.
                    throw new ApplicationException(string.Format("Categoria de pago no válida. Código: {0}", cronograma.CODCATEGORIAPAGO));
                }
            }
            catch (ApplicationException ex)
            {
                // Validation failures and unknown categories arrive here as ApplicationException
                // and store their message. Failures inside the category methods are rethrown as
                // plain Exception and land in the next handler.
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // Failures become an E state with text built by ObtenerCadenaMensajeException and
                // are not rethrown from here.
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensaje + ".");
            }
            finally
            {
                if (desbloquear)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Pendiente);
                }
            }
        }

        /// <summary>
        /// Sends the pensioner records in batches, each tracked by its own detail row, and returns
        /// early with a T state when there are no records.
        /// </summary>
        private void ProcesarPagos(Cronograma_MFM cronograma)
        {
            // Cargar registros existentes en el sistema
            var registrosLista = _cronogramaPensionadoBD.CargarParaPagoLista(_codCronogramaTexto);
            if (registrosLista == null || !registrosLista.Any())
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", "No hay pensionados para reportar asociados al cronograma " + _codCronogramaTexto + ". Proceso Terminado.");
                return;
            }

            using (var pagoPensionadoDetPrc = new PagoPensionadoDetPrc(Motor))
            {
                var count = registrosLista.Count;
                Tuple<string, string> respuesta = new Tuple<string, string>("-1", "Respuesta desconocida");

                // Borrar detalle si existe del cronograma
                _cronogramaBD.EliminarParaIniciarCronogramaDet(cronograma.CODCRONOGRAMA);

                // Cargar lista de cronogramaDet
                var cronogramaDetLista = _cronogramaBD.SeleccionarCronogramaDetLista(cronograma.CODCRONOGRAMA);
                // Detail rows still present after the deletion set the starting point: numbering
                // continues from their highest CONSECUTIVO, or starts at 1 when none remain.
                var consecutivo = 0;
                if (cronogramaDetLista != null && cronogramaDetLista.Any())
                    consecutivo = Convert.ToInt32(cronogramaDetLista.Max(x => x.CONSECUTIVO));

                // Break down the total number of registros in terms of 12,000
                var cantidadParcial = Convert.ToInt32(Motor.LeerConfiguracion2EF("PAGPEN_CANPAR", "12000"));
                // The batch size is read from PAGPEN_CANPAR. With 12,000 and 30,000 records and no
                // earlier detail rows, the batches hold 12,000, 12,000 and 6,000 records with
                // consecutivos 1, 2 and 3; the fourth Skip(36000) returns nothing and ends the
                // loop.
                int skip = 0;
                // revertirPago marks the window in which a payment is being built or sent; a
                // failure inside that window reverses the batch's range.
                bool revertirPago = false;

                // Mientras la lista de la iteración en cuestión tenga elementos...
                while (true)
                {
                    // Each pass takes the next slice of the list already loaded. skip advances
                    // only after a batch finishes, and any failure leaves the loop by throwing.
                    List<PagoPensionado_M> registrosParcialLista = registrosLista.Skip(skip).Take(cantidadParcial).ToList();
                    if (registrosParcialLista == null || !registrosParcialLista.Any())
                    {
                        break;
                    }

                    consecutivo = consecutivo + 1;
                    var cantidad = (decimal)registrosParcialLista.Count;
                    // The first and last NumVinculacion of the slice bound the range stored in the
                    // detail row and passed to ReversarPagos on failure.
                    var numVinculacionIni = registrosParcialLista.FirstOrDefault().NumVinculacion;
                    var numVinculacionFin = registrosParcialLista.LastOrDefault().NumVinculacion;
                    var mensajeGeneral = string.Format("Pago Pensionados: CodCronograma = {0}. Consecutivo = {1}", _codCronogramaTexto, consecutivo);
                    var aplicacionGeneral = "PAGPENCAM";

                    try
                    {
                        // Insertar registro cronogramaDet
                        _cronogramaBD.InsertarCronogramaDet(cronograma.CODCRONOGRAMA, consecutivo, cantidad, numVinculacionIni, numVinculacionFin);

                        pagoPensionadoDetPrc.Inicializar(_codProceso, _codCronogramaTexto, consecutivo,
                            _cronogramaFecha, mensajeGeneral, cronograma, aplicacionGeneral, false);

                        // Failures before this point, such as inserting the detail row, are not
                        // reversed because no payment has been built yet.
                        revertirPago = true;
                        var pagoPrestacion = pagoPensionadoDetPrc.Ejecutar(registrosParcialLista);
                        respuesta = InteroperarConPagador(pagoPrestacion, mensajeGeneral);
                        revertirPago = false;

                        // Cambiar estado a Terminado registro cronogramaDet
                        _cronogramaBD.ActualizarCronogramaDet(cronograma.CODCRONOGRAMA, consecutivo, "T", respuesta.Item1 + ": " + respuesta.Item2);

                        // Siguientes registros por procesar...
                        skip = skip + cantidadParcial;
                    }
                    catch (Exception ex)
                    {
                        // The batch's detail row gets state E with the message, then the reversal
                        // runs if the failure came after the payment started. A failed reversal
                        // folds both messages into the thrown exception.
                        var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        // Cambiar estado a error registro cronogramaDet
                        _cronogramaBD.ActualizarCronogramaDet(cronograma.CODCRONOGRAMA, consecutivo, "E", mensaje);
                        // Reversar si corresponde
                        if (revertirPago)
                        {
                            try
                            {
                                ReversarPagos(_codCronogramaTexto, numVinculacionIni, numVinculacionFin);
                            }
                            catch (Exception ex2)
                            {
                                var mensaje2 = UtilHGPrc.ObtenerCadenaMensajeException(ex2);
                                throw new Exception(mensaje + ". Error reversando: " + mensaje2);
                            }
                        }

                        // Rethrowing ends the whole run, so later batches are not sent and earlier
                        // batches stay recorded as T.
                        throw new Exception(mensaje);
                    }
                }

                // Reports the total record count, not the batch count, and the payer response of
                // the last batch, with 100m as the last argument where the interoperation steps
                // pass 99m.
                _procesoEstadoPrc.EstadoSet(
                    _codProceso,
                    "T",
                    string.Format(" Proceso Terminado. Se procesaron {0} registros de pensionados correspondientes al cronograma {1}. Respuesta: {2} - {3}.",
                    count, _codCronogramaTexto, respuesta.Item1, respuesta.Item2),
                    100m);
            }
        }

        /// <summary>
        /// Embargo records are loaded with "A" as the second argument and sent as one payment with
        /// consecutivo 0 and no detail row. A failure after the payment started reverses the whole
        /// schedule code rather than a range.
        /// </summary>
        private void ProcesarPagosEmbargos(Cronograma_MFM cronograma)
        {
            // Cargar registros existentes en el sistema
            var registrosComunMasEmbargos = _cronogramaBD.CargarPagoPensionadoEmbargo(cronograma.CODCRONOGRAMA, "A");
            if (registrosComunMasEmbargos == null || !registrosComunMasEmbargos.Any())
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", "No hay embargos para reportar asociados al cronograma " + _codCronogramaTexto + ". Proceso Terminado.");
                return;
            }

            using (var pagoPensionadoDetPrc = new PagoPensionadoDetPrc(Motor))
            {
                var count = registrosComunMasEmbargos.Count;
                Tuple<string, string> respuesta = new Tuple<string, string>("-1", "Respuesta desconocida");

                #region Interoperabilidad
                bool revertirPago = false;
                try
                {
                    // Pagos Embargos
                    var consecutivo = 0; //consecutivoEmbargo
                    var mensajeGeneral = string.Format("Pago Pensionados Embargos: CodCronograma = {0}.", _codCronogramaTexto);
                    var aplicacionGeneral = "PAGPENCAM_EMB";
                    pagoPensionadoDetPrc.Inicializar(_codProceso, _codCronogramaTexto, consecutivo,
                        _cronogramaFecha, mensajeGeneral, cronograma, aplicacionGeneral, false);

                    revertirPago = true;
                    var pagoPrestacion = pagoPensionadoDetPrc.EjecutarEmbargos(registrosComunMasEmbargos);
                    respuesta = InteroperarConPagador(pagoPrestacion, mensajeGeneral);
                    revertirPago = false;
                }
                catch (Exception ex)
                {
                    var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    if (revertirPago)
                    {
                        try
                        {
                            ReversarPagosEmbargos(cronograma.CODCRONOGRAMA);
                        }
                        catch (Exception ex2)
                        {
                            var mensaje2 = UtilHGPrc.ObtenerCadenaMensajeException(ex2);
                            throw new Exception(mensaje + ". Error reversando: " + mensaje2);
                        }
                    }

                    throw new Exception(mensaje);
                }
                #endregion

                _procesoEstadoPrc.EstadoSet(
                    _codProceso,
                    "T",
                    string.Format(" Proceso Terminado. Se procesaron {0} registros de pensionados correspondientes al cronograma {1}. Respuesta: {2} - {3}.",
                        count, _codCronogramaTexto, respuesta.Item1, respuesta.Item2),
                    100m);
            }
        }


        /// <summary>
        /// Follows the embargo flow for cooperative records: one payment, consecutivo 0,
        /// application code PAGPENCAM_COO, and a schedule-wide reversal when the failure comes
        /// after the payment was built.
        /// </summary>
        private void ProcesarPagosCooperativas(Cronograma_MFM cronograma)
        {
            // Cargar registros existentes en el sistema
            var registrosComunMasCooperativas = _cronogramaBD.CargarPagoPensionadoCooperativa(cronograma.CODCRONOGRAMA, "A");

            if (registrosComunMasCooperativas == null || !registrosComunMasCooperativas.Any())
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", "No hay cooperativas para reportar asociados al cronograma " + _codCronogramaTexto + ". Proceso Terminado.");
                return;
            }

            using (var pagoPensionadoDetPrc = new PagoPensionadoDetPrc(Motor))
            {
                var count = registrosComunMasCooperativas.Count;
                Tuple<string, string> respuesta = new Tuple<string, string>("-1", "Respuesta desconocida");

                #region Interoperabilidad
                bool revertirPago = false;
                try
                {
                    // Pagos Cooperativas
                    var consecutivo = 0; //consecutivoCooperativas
                    var mensajeGeneral = string.Format("Pago Pensionados Cooperativas: CodCronograma = {0}.", _codCronogramaTexto);
                    var aplicacionGeneral = "PAGPENCAM_COO";
                    pagoPensionadoDetPrc.Inicializar(_codProceso, _codCronogramaTexto, consecutivo,
                        _cronogramaFecha, mensajeGeneral, cronograma, aplicacionGeneral, false);

                    revertirPago = true;
                    var pagoPrestacion = pagoPensionadoDetPrc.EjecutarCooperativas(registrosComunMasCooperativas);
                    respuesta = InteroperarConPagador(pagoPrestacion, mensajeGeneral);
                    revertirPago = false;
                }
                catch (Exception ex)
                {
                    var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    if (revertirPago)
                    {
                        try
                        {
                            ReversarPagosCooperativas(cronograma.CODCRONOGRAMA);
                        }
                        catch (Exception ex2)
                        {
                            var mensaje2 = UtilHGPrc.ObtenerCadenaMensajeException(ex2);
                            throw new Exception(mensaje + ". Error reversando: " + mensaje2);
                        }
                    }

                    throw new Exception(mensaje);
                }
                #endregion

                _procesoEstadoPrc.EstadoSet(
                    _codProceso,
                    "T",
                    string.Format(" Proceso Terminado. Se procesaron {0} registros de pensionados correspondientes al cronograma {1}. Respuesta: {2} - {3}.",
                        count, _codCronogramaTexto, respuesta.Item1, respuesta.Item2),
                    100m);
            }
        }

        /// <summary>
        /// Posts the payment and turns the payer's reply into a result. ESTADO "0" stores the run
        /// timestamp as the schedule's reported date and returns ("0", "Correcta la transacción").
        /// Any other ESTADO, including the "-1" produced for local configuration or call errors,
        /// throws ApplicationException with the code and description.
        /// </summary>
        public Tuple<string, string> InteroperarConPagador(PagoPrestacion pagoPrestacion, string mensajeGeneral)
        {
            _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Inicia proceso de interoperación con pagador.", 99m);

            var respuestaPeopleSoft = EnviarAPeopleSoft(pagoPrestacion);
            // A null reply counts as an error, and nothing on the schedule is updated.
            if (respuestaPeopleSoft == null)
                throw new ApplicationException("La respuesta recibida por la entidad es nula.");

            if (respuestaPeopleSoft.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
            {
                _cronogramaBD.ActualizarCronogramaFechaReportado(_codCronogramaTexto, _cronogramaFecha);
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Finaliza proceso de interoperación con pagador.", 99m);
                return new Tuple<string, string>(respuestaPeopleSoft.ETY_COMPROBANTES_AP_RS.ESTADO, "Correcta la transacción");
            }
            else
            {
                throw new ApplicationException("Error respuesta pagador. " +
                    respuestaPeopleSoft.ETY_COMPROBANTES_AP_RS.ESTADO + ": " +
                    respuestaPeopleSoft.ETY_COMPROBANTES_AP_RS.DESCRIPCION);
            }
        }

        // Validaciones comunes para la generación de archivo reporte y reporte definitivo
        public Cronograma_MFM ValidacionesCronograma()
        {
            // Checks run in order and the first failing one throws ApplicationException. The
            // schedule must exist, be of type 4, and have a dispersion bank, a payment type and a
            // payment category; state 3 is also rejected.
            var cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);

            if (cronograma == null)
                throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

            if (cronograma.CODTIPOCRONOGRAMA != 4)
                throw new ApplicationException("Solo es válido para cronogramas de pensionados");

            if (cronograma.CODBANCODISPERSION == null)
                throw new ApplicationException("El cronograma no tiene asociado un banco de dispersión");

            if (cronograma.CODTIPOPAGO == null)
                throw new ApplicationException("El cronograma no tiene asociado un tipo de pago");

            if (cronograma.CODCATEGORIAPAGO == null)
                throw new ApplicationException("El cronograma no tiene asociada una categoria de pago");

            if (cronograma.CODESTADOCRONOGRAMA == 3)
                throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

            return cronograma;
        }

        /// <summary>
        /// Undoes one batch by its NumVinculacion range through the pensioner database connection.
        /// </summary>
        private void ReversarPagos(string codCronogramaTexto, decimal numVinculacionIni, decimal numVinculacionFin)
        {
            _cronogramaPensionadoBD.ReversarPagos(codCronogramaTexto, numVinculacionIni, numVinculacionFin);
        }

        private void ReversarPagosEmbargos(decimal codCronograma)
        {
            _cronogramaBD.ReversarPagoPensionadoEmbargo(codCronograma);
        }

        private void ReversarPagosCooperativas(decimal codCronograma)
        {
            _cronogramaBD.ReversarPagoPensionadoCooperativa(codCronograma);
        }

        #region UtilPeopleSoft
        /// <summary>
        /// Waits synchronously for the async call so that the rest of the processing flow stays
        /// synchronous.
        /// </summary>
        private RespuestaPagoPrestacion EnviarAPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            var task = AsyncUtil.RunSync(() => InteroperabilidadPeopleSoft(pagoPrestacion));
            return task;
        }

        /// <summary>
        /// Does not throw for configuration or call failures. Both come back as a response with
        /// ESTADO "-1" and the error text, which InteroperarConPagador then raises.
        /// </summary>
        private async Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            string peopleSoftUrl;
            string peopleSoftUriPagosMasivos;
            PollyConfig pollyConfig;
            try
            {
                peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriPagosPrestacion"];
                // A missing retry setting comes back as null from AppSettings, and Convert.ToInt32
                // turns null into 0. Only non-numeric values throw and reach the catch below.
                pollyConfig = new PollyConfig
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex)
            {
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return new RespuestaPagoPrestacion
                {
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion
                    {
                        ESTADO = "-1",
                        DESCRIPCION = "Error configurando el llamado a servicios GALBEDEX. " + mensaje
                    }
                };
            }

            try
            {
                // The client gets the base URL and the retry settings, while the configured URI
                // for prestación payments is passed with each call.
                var cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
                var respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos);
                return respuesta;
            }
            catch (Exception ex)
            {
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return new RespuestaPagoPrestacion
                {
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion
                    {
                        ESTADO = "-1",
                        DESCRIPCION = mensaje
                    }
                };
            }
        }

        #endregion
    }
}
