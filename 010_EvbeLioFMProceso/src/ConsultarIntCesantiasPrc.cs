/*
 * Runs one consultation of severance-interest payment results for a schedule. Inicializar stores
 * the process code, schedule code and schedule date, and Ejecutar reads only those fields, so
 * Inicializar must run first. Ejecutar checks and marks the schedule, loads the assigned records
 * awaiting consultation, queries the external payment service twice (type "1" then "2") and merges
 * both answers into one list. ProcesarRespuesta matches each record to an answer by document
 * number and writes its outcome, while ProcesoEstadoPrc receives progress and the final summary.
 * Once the schedule state has been changed, a finally block sets it again whatever the outcome.
 */
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.FM.Proceso
{
    internal class ConsultarIntCesantiasPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Helpers built over the shared Motor in the constructor; this class owns them and
        /// releases them in Dispose.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc = null;
        private InteresesCesantiasPrc _interesesCesantiasPrc = null;
        private CronogramaBD _cronogramaBD = null;

        /// <summary>
        /// Set by Inicializar and read by Ejecutar and its helpers; _mensajeGeneral is the prefix
        /// of every progress message.
        /// </summary>
        private long _codProceso;
        private string _codCronogramaTexto;
        private DateTime _cronogramaFecha;
        private string _mensajeGeneral;
        private int _totalRegistros = 0;


        public ConsultarIntCesantiasPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// The owned helpers are disposed only on explicit disposal, but their references are
        /// cleared on both paths before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _interesesCesantiasPrc.Dispose();
                _cronogramaBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _interesesCesantiasPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // Parameter order is fixed: position 0 must hold the schedule code as a string and
            // position 1 the date as a DateTime, otherwise these casts throw.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _cronogramaFecha = (DateTime)parametros.ValorParametro(1);

        }

        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Becomes true only after this run changes the schedule state, so the finally block
            // resets the state only for a schedule this run actually changed.
            bool cronogramaBloqueado = false;

            try
            {
                _mensajeGeneral = "Consultar Int Cesantías: CodCronograma = " + _codCronogramaTexto;

                _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.Procesando, _mensajeGeneral + ". ", 0, false);

                var cronogramaMFM = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronogramaMFM == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                // A schedule already in state 3 is refused before any change is made, so this run
                // does not overwrite the state set by another run.
                if (cronogramaMFM.CODESTADOCRONOGRAMA == 3)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.EnConsultaRespuesta);
                cronogramaBloqueado = true;

                var asignadoLista = _interesesCesantiasPrc.SeleccionarParaConsultarLista(_codCronogramaTexto);
                // No records to consult ends the run as finished rather than as an error; the
                // finally block still sets the schedule to Liquidado.
                if (asignadoLista == null || !asignadoLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.Terminado, $" No hay registros para consultar asociadas al cronograma {_codCronogramaTexto}. Proceso Terminado.", 100, false);
                    return;
                }
                _totalRegistros = asignadoLista.Count;
                
                _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.Procesando, _mensajeGeneral + ". Procesando respuesta de pagos realizados.", 0, false);  
                List<MensajeSalidaDetalle> mensajeSalidaLista = new List<MensajeSalidaDetalle>();
                // Type "1" results are added to the list before type "2" results, so when a
                // document appears in both, ProcesarRespuesta's first-match lookup uses the type
                // "1" entry.
                var respuestaPeopleSoft = ConsultarAPeopleSoft(_cronogramaFecha, _codCronogramaTexto, "1");
                if (respuestaPeopleSoft != null && respuestaPeopleSoft.ETY_CONSULTA_PAG_RECH_RS_V2 != null && respuestaPeopleSoft.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS != null)
                    mensajeSalidaLista.AddRange(respuestaPeopleSoft.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS);


                _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.Procesando, _mensajeGeneral + ". Procesando respuesta de pagos devueltos", 0, false);
                respuestaPeopleSoft = ConsultarAPeopleSoft(_cronogramaFecha, _codCronogramaTexto, "2");
                if (respuestaPeopleSoft != null && respuestaPeopleSoft.ETY_CONSULTA_PAG_RECH_RS_V2 != null && respuestaPeopleSoft.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS != null)
                    mensajeSalidaLista.AddRange(respuestaPeopleSoft.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS);

                // Reached when both queries returned nothing usable; the records are left
                // unchanged and the run still counts as finished.
                if (!mensajeSalidaLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.Terminado, $" No hubo respuesta a los registros asociadas al cronograma {_codCronogramaTexto}. Proceso Terminado.", 100, false);
                    return;
                }

                ProcesarRespuesta(mensajeSalidaLista, asignadoLista);

            }
            catch (ApplicationException aex)
            {
                // ApplicationException carries the expected failures thrown above and in
                // InteroperabilidadPeopleSoft; it is only written to the process state, while any
                // other exception is also passed to UtilHG.EventoCatch first.
                string mensajeError = UtilPrc.ObtenerCadenaMensajeException(aex);

                _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.ConError, $" {mensajeError }.", 100, false);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                string mensajeError = UtilPrc.ObtenerCadenaMensajeException(ex);

                _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.ConError, $" {mensajeError }.", 100, false);
            }
            finally
            {
                // Runs on success, on the early returns and on errors alike, so a changed schedule
                // always ends as Liquidado.
                if (cronogramaBloqueado)
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Liquidado);
            }

        }

        /// <summary>
        /// Blocks the calling thread until the asynchronous call completes; GetResult rethrows the
        /// call's own exception rather than an AggregateException, so Ejecutar's catch blocks see
        /// its real type.
        /// </summary>
        private MensajeSalida ConsultarAPeopleSoft(DateTime cronogramaFecha, string codCronogramaTexto, string tipoConsulta)
        {
            var entradaMensaje = ConstruirMensajeEntrada(cronogramaFecha, codCronogramaTexto, tipoConsulta);

            MensajeSalida output = null;
            Task.Run(async () =>
            {
                output = await InteroperabilidadPeopleSoft(entradaMensaje);
            }).GetAwaiter().GetResult();
            return output;
        }

        private MensajeEntrada ConstruirMensajeEntrada(DateTime cronogramaFecha, string codCronogramaTexto, string tipoConsulta)
        {
            MensajeEntrada mensajeEntrada = new MensajeEntrada()
            {
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                FF_TIPO_CONSULTA = tipoConsulta,
                SOURCE = "HUM",
                INVOICE_ID = codCronogramaTexto
            };
            return mensajeEntrada;
        }

        private async Task<MensajeSalida> InteroperabilidadPeopleSoft(MensajeEntrada mensajeEntrada)
        {
            string peopleSoftUrl;
            string peopleSoftUriPagosMasivos;
            PollyConfig pollyConfig;
            // Any failure while reading settings or converting the retry values is rewrapped as
            // ApplicationException, so Ejecutar reports it without calling EventoCatch; a missing
            // retry setting converts to 0 instead of throwing.
            try
            {
                peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriConsultarPagosPrestacion"];
                pollyConfig = new PollyConfig()
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error configurando el llamado a servicios GALBEDEX. " + ex.Message);
            }

            ClientePeopleSoftConsulta cliente = new ClientePeopleSoftConsulta(peopleSoftUrl, pollyConfig, "");

            MensajeSalida respuesta = await cliente.ConsultarPagosPrestacion(mensajeEntrada, peopleSoftUriPagosMasivos, null);
            
            return respuesta;
        }

        private void ProcesarRespuesta(List<MensajeSalidaDetalle> mensajeSalidaLista, List<AsignadoIntCesantias_MFM> asignadoLista)
        {

            // PrestacionEconomicaPrc.SeleccionarEntidadLista hands on to PrestacionEconomicaBD, which is called directly.
            EvbeLio.PE.BD.PrestacionEconomicaBD _prestacionEconomicaPrc = new EvbeLio.PE.BD.PrestacionEconomicaBD(Motor);
            // Records of the first entity flagged USARAPI "S" are skipped by the loop filter
            // below; when no entity has that flag the filter compares against 0, so only records
            // with CODENTIDAD 0 are skipped.
            var entidadAPI = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");

            int totalRegistros = asignadoLista.Count;
            int c = 0;
            int registrosConsultados = 0;
            int registrosExitosos = 0;
            int registrosRechazados = 0;
            int registrosPendientes = 0;
            int registrosNoEncontrados = 0;
            int registrosRespuestaDesconocida = 0;
            int registrosError = 0;

            if (totalRegistros > 0)
            {
                foreach (var item in asignadoLista.Where(x => x.CODENTIDAD != (entidadAPI?.CODENTIDAD ?? 0)))
                {
                    c++;
                    // Progress is reported for the first record, every 100th and the one numbered
                    // totalRegistros; the percentage uses integer division, e.g. record 100 of 250
                    // gives 100*100/250 = 40. totalRegistros counts records before the entity
                    // filter.
                    if (c == 1 || c % 100 == 0 || c == totalRegistros)
                    {
                        _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.Procesando,
                            $"{_mensajeGeneral}. Consultando {c} de {_totalRegistros} registros. Entidad: {item.CODENTIDAD}, Asignado: {item.CODASIGNADO}, Empleado: {item.CODEMPLEADO}", c * 100 / totalRegistros, false);
                    }

                    try
                    {
                        registrosConsultados++;
                        // Matching compares trimmed document numbers and takes the first matching
                        // answer in the merged list.
                        var pendienteMensaje = mensajeSalidaLista.FirstOrDefault(x => x.NATIONAL_ID.Trim() == item.NUMERODOCUMENTO.Trim());
                        if (pendienteMensaje == null)
                        {
                            // A record without an answer is still written, with a null state and
                            // no date, and counted as not found.
                            _interesesCesantiasPrc.ActualizarAsignadoConsulta(item, null, "No se encontro respuesta para el funcionario", null);
                            registrosNoEncontrados++;
                            continue;
                        }
                        // A null payment state matches neither "X", the "R" pattern nor "P", so it
                        // falls through to the default branch.
                        switch (pendienteMensaje.FF_ESTADO_PAGO_BEN)
                        {
                            case "X":
                                // ParseExact throws on a missing or differently formatted date;
                                // the catch below writes that message on the record, counts it as
                                // an error and the loop goes on.
                                DateTime fechaHoraPago = DateTime.ParseExact(pendienteMensaje.FF_FECHA_PAGO_BENE, "yyyy-MM-dd", null);
                                _interesesCesantiasPrc.ActualizarAsignadoConsulta(item, 3, "El funcionario recibió respuesta satisfactoria de pago", fechaHoraPago);
                                registrosExitosos++;
                                break;
                            // Any state starting with "R" is treated as a return: the record gets
                            // state 6, the return date, and a text joining state and reason with a
                            // hyphen.
                            case string a when a.StartsWith("R"):
                                DateTime fechaHoraDevolucion = DateTime.ParseExact(pendienteMensaje.FF_FECHA_DEVOLUCIO, "yyyy-MM-dd", null);
                                _interesesCesantiasPrc.ActualizarAsignadoConsulta(item, 6, $"{pendienteMensaje.FF_ESTADO_PAGO_BEN}-{pendienteMensaje.FF_MOTIVO_RETENCIO}", fechaHoraDevolucion);
                                registrosRechazados++;
                                break;
                            // Pending and unknown answers leave the state value null and write
                            // only a message.
                            case "P":
                                _interesesCesantiasPrc.ActualizarAsignadoConsulta(item, null, "Pendiente de pago", null);
                                registrosPendientes++;
                                break;
                            default:
                                _interesesCesantiasPrc.ActualizarAsignadoConsulta(item, null, $"Respuesta desconocida. FF_ESTADO_PAGO_BEN: {pendienteMensaje.FF_ESTADO_PAGO_BEN}. FF_MOTIVO_RETENCIO: {pendienteMensaje.FF_MOTIVO_RETENCIO}", null);
                                registrosRespuestaDesconocida++;
                                break;
                        }
                    }
                    catch (Exception ex_)
                    {
                        // Errors are caught per record, so one bad answer or failed update does
                        // not stop the remaining records.
                        string mensajeError = UtilPrc.ObtenerCadenaMensajeException(ex_);
                        _interesesCesantiasPrc.ActualizarAsignadoConsulta(item, null, mensajeError, null);
                        registrosError++;
                    }
                }
            }
            // The summary counts only records that passed the entity filter, which can be fewer
            // than _totalRegistros.
            _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.Terminado,
                $" Proceso Terminado. Se procesaron {registrosConsultados} registros correspondientes al cronograma {_codCronogramaTexto}. Exitosos: {registrosExitosos}, Rechazados: {registrosRechazados}, Pendientes: {registrosPendientes}, No encontrados: {registrosNoEncontrados}, Respueta desconocida: {registrosRespuestaDesconocida}, Errores: {registrosError}.", 100, false);


        }


    }
}
