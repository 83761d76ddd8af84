/*
 * Reconciles the payment results of one payment schedule with the benefits stored for it.
 * Inicializar stores the process code, the schedule code text and the schedule date. Ejecutar then
 * marks the schedule ENPROCESO, loads the benefits to check, runs the remote query twice (type "1"
 * and type "2") and merges the detail rows. ProcesarRespuesta matches those rows to each benefit,
 * or to each of its beneficiaries, by trimmed document number and records the outcome. It does
 * this over HTTP for entities with USARAPI "S", and otherwise through a PrestacionEconomicaPrc
 * bound to a Motor that ObtenerMotorEntidad builds for the entity. Progress, errors and final
 * counts are written through _procesoEstadoPrc under the process code, and the schedule is set
 * TERMINADO at the end only if this run had marked it ENPROCESO.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using PagoPrestacion_MFM = FendaNo.Modelo.FM.PagoPrestacion_MFM;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;


namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// A run is set up by Inicializar and started by Ejecutar. Run state, URIs and request objects
    /// are kept in instance fields and overwritten on every call.
    /// </summary>
    public class ConsultarPagoPrestacionPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// The three helpers are created in the constructor on the Motor passed to the base class,
        /// and are released in Dispose.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private CronogramaBD _cronogramaBD;

        /// <summary>
        /// These three fields are set only by Inicializar. Ejecutar reads all three, so Inicializar
        /// has to run first.
        /// </summary>
        private Int64 _codProceso;
        private string _codCronogramaTexto;
        private DateTime _cronogramaFecha;

        /// <summary>
        /// Both URIs are read from app settings in Ejecutar right before ProcesarRespuesta and stay
        /// null until then. The HTTP update helpers below depend on them.
        /// </summary>
        string uriActualizarRespuestaPago;
        string uriPagoPrestacion;
        /// <summary>
        /// These are reused request objects. Each call to ActualizarRespuestaPago,
        /// ActualizarRespuestaPagoBeneficiario or the benefit fetch replaces the previous instance.
        /// </summary>
        ActualizarRespuestaPagoRequest actualizarRespuestaPagoRequest;
        PagoPrestacionRequest pagoPrestacionRequest;

        /// <summary>
        /// All three helpers share the Motor given to the base class, which is the database of the
        /// process itself and not of any entity.
        /// </summary>
        public ConsultarPagoPrestacionPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// The helpers are disposed only when disposing is true. The references are nulled in both
        /// cases before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _prestacionEconomicaPrc.Dispose();
                _cronogramaBD.Dispose();
            }

            _procesoEstadoPrc = null;
            _prestacionEconomicaPrc = null;
            _cronogramaBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Parameter position 0 must hold the schedule code text and position 1 the schedule date,
        /// because they are cast to string and DateTime.
        /// </summary>
        public void Inicializar(Int64 codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;

            _codCronogramaTexto = (string)FMExtension.ValorParametro(parametros, 0);
            _cronogramaFecha = (DateTime)FMExtension.ValorParametro(parametros, 1);
        }

        /// <summary>
        /// The argument is ignored. This overload only lets the process be started through a
        /// signature that passes a state object.
        /// </summary>
        public void Ejecutar(Object obj)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Failures never leave this method. Each exception becomes an "E" state at 100 percent,
        /// and the finally block releases the schedule only if this run locked it.
        /// </summary>
        public void Ejecutar()
        {
            // This flag stays false until this run has itself set the schedule ENPROCESO. That way
            // a schedule already locked by another process, rejected a few lines below, is not set
            // TERMINADO by the finally block.
            bool estadoColocado = false;
            try
            {
                string mensajeGeneral = string.Format("Consultar Pago Prestaciones: CodCronograma = {0}", _codCronogramaTexto);
                // The first state is "P" at progress 0, with the schedule code in the text.
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ".", 0, false);

                // A missing schedule or one already ENPROCESO throws ApplicationException. That
                // exception is caught below and reported with its message only.
                Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronograma == null) throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                if (cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.ENPROCESO) throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                // The flag is raised only after the state update returns, so a failing update does
                // not trigger the TERMINADO update in finally.
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.ENPROCESO);
                estadoColocado = true;

                // With an empty or null list, the run ends as "T" at 100 percent. The finally
                // block still sets the schedule TERMINADO, because it was already locked.
                List<PagoPrestacion_MFM> prestacionLista = _cronogramaBD.CargarParaConsultarPagoPrestacionLista(_codCronogramaTexto);
                if (prestacionLista == null || prestacionLista.Any() == false)
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones para consultar asociadas al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100, false);
                    return;
                }

                // These status texts describe the first query as made payments and the second as
                // returned payments.
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Procesando respuesta de pagos realizados.", 0, false);

                // Rows from both queries are merged into one list. ProcesarRespuesta takes the
                // first row whose document number matches, so for a document present in both, the
                // type "1" row wins.
                List<MensajeSalidaDetalle> mensajeSalidaLista = new List<MensajeSalidaDetalle>();

                MensajeSalida mensajeSalida = ConsultarAPeopleSoft(_cronogramaFecha, _codCronogramaTexto, "1");
                // Each level of the response is checked for null, so a missing or empty answer
                // adds nothing and raises no error.
                if (mensajeSalida != null && mensajeSalida.ETY_CONSULTA_PAG_RECH_RS_V2 != null && mensajeSalida.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS != null) mensajeSalidaLista.AddRange(mensajeSalida.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS);

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Procesando respuesta de pagos devueltos", 0, false);

                mensajeSalida = ConsultarAPeopleSoft(_cronogramaFecha, _codCronogramaTexto, "2");
                if (mensajeSalida != null && mensajeSalida.ETY_CONSULTA_PAG_RECH_RS_V2 != null && mensajeSalida.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS != null) mensajeSalidaLista.AddRange(mensajeSalida.ETY_CONSULTA_PAG_RECH_RS_V2.ETY_QRY_VHCR_DET_RS);

                // If neither query returned rows, nothing is updated and the run ends as "T".
                if (mensajeSalidaLista.Any() == false)
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hubo respuesta a las prestaciones asociadas al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100, false);
                    return;
                }

                // The URIs are read only after both queries succeed. A missing key leaves the
                // field null for the HTTP calls in ProcesarRespuesta.
                uriActualizarRespuestaPago = ConfigurationManager.AppSettings["UriActualizarRespuestaPago"];
                uriPagoPrestacion = ConfigurationManager.AppSettings["UriPagoPrestacion"];

                ProcesarRespuesta(mensajeSalidaLista, mensajeGeneral, prestacionLista);
            }
            catch (ApplicationException ex)
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100, false);
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);

                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensaje + ".", 100, false);
            }
            finally
            {
                // This runs after every return and every caught exception, so a schedule locked by
                // this run never stays ENPROCESO unless this update fails.
                if (estadoColocado)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.TERMINADO);
                }
            }
        }

        /// <summary>
        /// Runs the async remote call on Task.Run and blocks until it finishes.
        /// GetAwaiter().GetResult() rethrows the call's own exception rather than an
        /// AggregateException, so Ejecutar's ApplicationException handler still sees configuration
        /// errors.
        /// </summary>
        private MensajeSalida ConsultarAPeopleSoft(DateTime cronogramaFecha, string codCronogramaTexto, string tipoConsulta)
        {
            MensajeEntrada mensajeEntrada = ConstruirMensajeEntrada(cronogramaFecha, codCronogramaTexto, tipoConsulta);

            MensajeSalida mensajeSalida = null;
            // Because the awaited work starts inside Task.Run, its continuation does not need the
            // synchronization context of the thread that is blocked here.
            Task.Run(async () =>
            {
                mensajeSalida = await InteroperabilidadPeopleSoft(mensajeEntrada);
            }).GetAwaiter().GetResult();

            return mensajeSalida;
        }

        /// <summary>
        /// Builds the query input: the schedule date in year-month-day form, the query type passed
        /// in ("1" or "2"), a fixed SOURCE value and the schedule code as INVOICE_ID.
        /// </summary>
        private MensajeEntrada ConstruirMensajeEntrada(DateTime cronogramaFecha, string codCronogramaTexto, string tipoConsulta)
        {
            MensajeEntrada mensajeEntrada = new MensajeEntrada()
            {
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                FF_TIPO_CONSULTA = tipoConsulta,
                SOURCE = "HUM",
                INVOICE_ID = codCronogramaTexto,
            };

            return mensajeEntrada;
        }

        /// <summary>
        /// Reads the base URL, the query path and the two retry settings from app settings, then
        /// sends one query through ClientePeopleSoftConsulta. Convert.ToInt32 returns 0 for a
        /// missing key and throws FormatException for text that is not numeric. Only such read
        /// errors are turned into ApplicationException here; errors from the client itself reach
        /// Ejecutar as they are.
        /// </summary>
        private async Task<MensajeSalida> InteroperabilidadPeopleSoft(MensajeEntrada mensajeEntrada)
        {
            string peopleSoftUrl;
            string peopleSoftUriPagosMasivos;

            PollyConfig pollyConfig;

            try
            {
                peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriConsultarPagosPrestacion"];

                pollyConfig = new PollyConfig
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error configurando el llamado a servicios GALBEDEX. " + mensaje);
            }
            
            // The client gets the base URL, the retry settings and an empty third argument. The
            // query path is passed per call together with a null last argument.
            ClientePeopleSoftConsulta cliente = new ClientePeopleSoftConsulta(peopleSoftUrl, pollyConfig, "");
            MensajeSalida respuesta = await cliente.ConsultarPagosPrestacion(mensajeEntrada, peopleSoftUriPagosMasivos, null);

            return respuesta;
        }

        /// <summary>
        /// Sends a benefit-level update with Tipo "P" over HTTP to uriActualizarRespuestaPago,
        /// using the entity's connection. The status code and payment date stay null unless given,
        /// and the response object is not used.
        /// </summary>
        private void ActualizarRespuestaPago(decimal codPrestacionEconomica, string mensaje, Conexion_MH conexion, decimal? codEstadoPrestacion = null, DateTime? fechaPago = null)
        {
            #region ActualizarRespuestaPagoRequest

            actualizarRespuestaPagoRequest = new ActualizarRespuestaPagoRequest
            {
                CodPrestacionEconomica = codPrestacionEconomica,
                Mensaje = mensaje,
                CodEstadoPrestacion = codEstadoPrestacion,
                FechaPago = fechaPago,
                Tipo = "P",
            };

            _prestacionEconomicaPrc.ClienteHttpPrestaciones<ActualizarRespuestaPagoResponse, ActualizarRespuestaPagoRequest>(uriActualizarRespuestaPago, actualizarRespuestaPagoRequest, conexion);

            #endregion
        }

        /// <summary>
        /// Same as ActualizarRespuestaPago but with Tipo "B" for one beneficiary, identified by its
        /// CODBENEFICIARIOSOLICITUD. No status code is sent, only the message and an optional date.
        /// </summary>
        private void ActualizarRespuestaPagoBeneficiario(decimal codPrestacionEconomica, string mensaje, Conexion_MH conexion, DateTime? fechaPago = null)
        {
            #region ActualizarRespuestaPagoRequest

            actualizarRespuestaPagoRequest = new ActualizarRespuestaPagoRequest
            {
                CodPrestacionEconomica = codPrestacionEconomica,
                Mensaje = mensaje,                
                FechaPago = fechaPago,
                Tipo = "B",
            };

            _prestacionEconomicaPrc.ClienteHttpPrestaciones<ActualizarRespuestaPagoResponse, ActualizarRespuestaPagoRequest>(uriActualizarRespuestaPago, actualizarRespuestaPagoRequest, conexion); 
            #endregion
        }

        /// <summary>
        /// Groups the benefits by entity. For each entity it picks the remote HTTP path or the
        /// local database path, and both paths apply the same matching and outcome rules. At the
        /// end it records the "T" state with the counters.
        /// </summary>
        private void ProcesarRespuesta(List<MensajeSalidaDetalle> mensajeSalidaLista, string mensajeGeneral, List<PagoPrestacion_MFM> prestacionLista)
        {
            // cont and avance run across all entities, so progress covers the whole list. With 250
            // benefits, item 100 gives 100*100/250 = 40. Ejecutar only calls this with a non-empty
            // list, so totalRegistros is never 0.
            int totalRegistros = prestacionLista.Count;
            int cont = 0, avance = 0;

            // totalTotales counts one per EDUCACIONSUPERIOR benefit and one per beneficiary of the
            // other listed types. Benefits of unlisted types add to no counter.
            int totalTotales = 0, cantExitosos = 0, cantRechazados = 0, cantPendientes = 0, cantNoEncontrados = 0, cantDesconocidos = 0, cantErrores = 0;

            // Distinct keeps the order in which each entity first appears, so entities are
            // processed in list order.
            List<decimal> entidadLoteLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct().ToList();
            foreach (decimal codEntidad in entidadLoteLista)
            {
                // The entity list is fetched again for every entity. An entity that is not found
                // gets a null and takes the local database path in the else branch.
                Entidad_MH entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                if (entidad != null && entidad.USARAPI == "S")
                {
                    #region Proceso remoto

                    Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                    // If the entity has no connection record, its benefits are skipped entirely:
                    // no updates, no counters and no progress.
                    if (conexion != null)
                    {
                        foreach (PagoPrestacion_MFM item in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            cont++;
                            avance = cont * 100 / totalRegistros;

                            // Progress is written for the first item, every 100th item and the
                            // last item. For 250 items that is items 1, 100, 200 and 250.
                            if ((cont == 1 || cont % 100 == 0) || cont == totalRegistros) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando respuesta prestación {1}.", mensajeGeneral, item.CODPRESTACIONECONOMICA), avance, false);

                            try
                            {
                                // CODTIPOPRESTACION is cast through int to the enum. Types that
                                // are not named here fall to default and are left untouched.
                                switch ((PE.Modelo.EnumTipoPrestacion)(int)item.CODTIPOPRESTACION)
                                {
                                    // respuesta en prestación
                                    case PE.Modelo.EnumTipoPrestacion.EDUCACIONSUPERIOR:
                                        {
                                            totalTotales++;
                                            // This is the first row whose trimmed NATIONAL_ID
                                            // equals the trimmed document number. A null on either
                                            // side throws, and the outer catch records the message
                                            // on the benefit.
                                            MensajeSalidaDetalle mensajesalidaDetalle = mensajeSalidaLista.FirstOrDefault(x => x.NATIONAL_ID.Trim() == item.NUMERODOCUMENTO.Trim());

                                            // no hubo respuesta a la prestación
                                            if (mensajesalidaDetalle == null)
                                            {
                                                // The break leaves the switch and not the foreach
                                                // loop. The benefit only gets a message, with no
                                                // status or date.
                                                ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "No se encontro respuesta para el beneficiario", conexion);
                                                cantNoEncontrados++;
                                                break;
                                            }

                                            // prcoesado con exito
                                            if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "X")
                                            {
                                                // ParseExact with a null provider uses the current
                                                // culture. A date not in year-month-day form throws,
                                                // so the outer catch counts an error instead of a
                                                // success, after totalTotales was already
                                                // incremented.
                                                DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_PAGO_BENE, "yyyy-MM-dd", null);

                                                // Paid rows send status 44 with the payment date
                                                // taken from the row.
                                                ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "El beneficiario recibió respuesta satisfactoria de pago", conexion, 44, fechaPago);

                                                cantExitosos++;
                                            }
                                            else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "R")
                                            {
                                                // Returned rows use the return date and send the
                                                // row's reason as the message, with status 45.
                                                DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_DEVOLUCIO, "yyyy-MM-dd", null);

                                                ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, mensajesalidaDetalle.FF_MOTIVO_RETENCIO, conexion, 45, fechaPago);

                                                cantRechazados++;
                                            }
                                            else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "P")
                                            {
                                                // Pending and unknown states send only a message.
                                                // The benefit's status is left unchanged.
                                                ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "Pendiente de pago", conexion);

                                                cantPendientes++;
                                            }
                                            else
                                            {
                                                ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "Respuesta desconocida. FF_ESTADO_PAGO_BEN: " + mensajesalidaDetalle.FF_ESTADO_PAGO_BEN + ". FF_MOTIVO_RETENCIO: " + mensajesalidaDetalle.FF_MOTIVO_RETENCIO, conexion);

                                                cantDesconocidos++;
                                            }

                                            break;
                                        }
                                    // respuesta en beneficiario
                                    case PE.Modelo.EnumTipoPrestacion.SEGUNDALENGUA:
                                    case PE.Modelo.EnumTipoPrestacion.ECONOMICAEDUCACIONFORMAL:
                                    case PE.Modelo.EnumTipoPrestacion.TODALAICONDICIONADA:
                                    case PE.Modelo.EnumTipoPrestacion.BENEFICIOECONOMICOEDUCACIONFORMAL:
                                    case PE.Modelo.EnumTipoPrestacion.INHUMACIONEXHUMACION:
                                    case PE.Modelo.EnumTipoPrestacion.DIGNIDADHUMANA:
                                        {
                                            // The benefit and its beneficiary list are fetched
                                            // over HTTP from uriPagoPrestacion, with both flags
                                            // false. A null beneficiary list makes the foreach
                                            // throw, and the outer catch records it on the
                                            // benefit.
                                            pagoPrestacionRequest = new PagoPrestacionRequest
                                            {
                                                CodPrestacionEconomica = item.CODPRESTACIONECONOMICA,
                                                ActualizarRespuesta = false,
                                                CargarBancoLista = false,
                                            };

                                            PagoPrestacionItem pagoPrestacion = _prestacionEconomicaPrc.ClienteHttpPrestaciones<PagoPrestacionItem, PagoPrestacionRequest>(uriPagoPrestacion, pagoPrestacionRequest, conexion);

                                            // The two flags set the benefit-level outcome.
                                            // seModificoPrestacion is cleared by a beneficiary
                                            // that is not found, returned, pending, unknown or
                                            // that raises an exception.
                                            // seTerminoPrestacion is cleared by pending, unknown
                                            // or an exception. Both still true gives status 44.
                                            // Only not-found or returned gives 45. Anything else
                                            // gives no status. An empty beneficiary list leaves
                                            // both true, so the benefit gets 44.
                                            bool seModificoPrestacion = true;
                                            bool seTerminoPrestacion = true;
                                            // Each beneficiary has its own try, so one failure
                                            // only marks that beneficiary and clears the flags
                                            // while the loop goes on.
                                            foreach (var beneficiario in pagoPrestacion.BeneficiarioEducacionLista)
                                            {
                                                try
                                                {
                                                    totalTotales++;
                                                    // Beneficiaries are matched on their own
                                                    // NUMDOCUMENTO, not on the benefit's document
                                                    // number.
                                                    MensajeSalidaDetalle mensajesalidaDetalle = mensajeSalidaLista.FirstOrDefault(x => x.NATIONAL_ID.Trim() == beneficiario.NUMDOCUMENTO.Trim());

                                                    // no hubo respuesta a la prestación
                                                    if (mensajesalidaDetalle == null)
                                                    {
                                                        // continue skips the outcome checks for this
                                                        // beneficiary. seTerminoPrestacion stays as it was.
                                                        ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "No se encontro respuesta para el beneficiario", conexion);
                                                        cantNoEncontrados++;
                                                        seModificoPrestacion = false;
                                                        continue;
                                                    }

                                                    // prcoesado con exito
                                                    if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "X")
                                                    {                      
                                                        // A malformed payment date throws before the update.
                                                        // The catch below then records the error on the
                                                        // beneficiary and clears both flags.
                                                        DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_PAGO_BENE, "yyyy-MM-dd", null);

                                                        ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "El beneficiario recibió respuesta satisfactoria de pago", conexion, fechaPago);

                                                        cantExitosos++;
                                                    }
                                                    else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "R")
                                                    {
                                                        // Returned beneficiaries clear only
                                                        // seModificoPrestacion. A benefit whose other
                                                        // beneficiaries are all paid or returned therefore
                                                        // ends with status 45.
                                                        DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_DEVOLUCIO, "yyyy-MM-dd", null);

                                                        ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, mensajesalidaDetalle.FF_MOTIVO_RETENCIO, conexion, fechaPago);

                                                        cantRechazados++;
                                                        seModificoPrestacion = false;
                                                    }
                                                    else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "P")
                                                    {
                                                        ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "Pendiente de pago", conexion);

                                                        cantPendientes++;
                                                        seModificoPrestacion = false;
                                                        seTerminoPrestacion = false;
                                                    }
                                                    else
                                                    {
                                                        ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "Respuesta desconocida. FF_ESTADO_PAGO_BEN: " + mensajesalidaDetalle.FF_ESTADO_PAGO_BEN + ". FF_MOTIVO_RETENCIO: " + mensajesalidaDetalle.FF_MOTIVO_RETENCIO, conexion);

                                                        cantDesconocidos++;
                                                        seModificoPrestacion = false;
                                                        seTerminoPrestacion = false;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // The exception text is recorded on the beneficiary.
                                                    // If that update also throws, the exception reaches
                                                    // the outer catch and ends the handling of this
                                                    // benefit.
                                                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                                    ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, mensaje, conexion);

                                                    cantErrores++;
                                                    seModificoPrestacion = false;
                                                    seTerminoPrestacion = false;
                                                }
                                            }

                                            if (seModificoPrestacion)
                                            {
                                                // The remote path sends the status code without a
                                                // date, and no separate state update follows, unlike
                                                // the local path below.
                                                ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "Los beneficiarios recibieron respuesta satisfactoria de pago", conexion, 44);
                                            }
                                            else
                                            {
                                                if (seTerminoPrestacion)
                                                {
                                                    ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "No todos los beneficiarios recibieron respuesta satisfactoria de pago", conexion, 45);
                                                }
                                                else
                                                {
                                                    ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "No todos los beneficiarios recibieron respuesta satisfactoria de pago", conexion);
                                                }
                                            }

                                            break;
                                        }
                                    // Benefit types not named above count only toward progress.
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure anywhere in the benefit's handling records the message
                                // on the benefit itself and counts one error.
                                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, mensaje, conexion);
                                cantErrores++;
                            }
                        }
                    }

                    #endregion
                }
                else
                {
                    #region Proceso de registros

                    // This Motor points at the entity's own database. If building it throws
                    // ApplicationException, the exception is not caught here and ends the whole
                    // run through Ejecutar's catch. Updates already made for earlier entities
                    // remain.
                    Motor motor = ObtenerMotorEntidad(codEntidad);

                    // The helper is disposed after each entity's benefits are done. The Motor
                    // returned by ObtenerMotorEntidad is not disposed at this point.
                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
                    {
                        foreach (PagoPrestacion_MFM item in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            cont++;
                            avance = cont * 100 / totalRegistros;

                            if ((cont == 1 || cont % 100 == 0) || cont == totalRegistros) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando respuesta prestación {1}.", mensajeGeneral, item.CODPRESTACIONECONOMICA), avance, false);

                            try
                            {
                                switch ((PE.Modelo.EnumTipoPrestacion)(int)item.CODTIPOPRESTACION)
                                {
                                    // respuesta en prestación
                                    case PE.Modelo.EnumTipoPrestacion.EDUCACIONSUPERIOR:
                                        {
                                            totalTotales++;
                                            // Matching and outcomes follow the remote
                                            // EDUCACIONSUPERIOR case, but the updates go straight
                                            // to the entity database through the local helper.
                                            MensajeSalidaDetalle mensajesalidaDetalle = mensajeSalidaLista.FirstOrDefault(x => x.NATIONAL_ID.Trim() == item.NUMERODOCUMENTO.Trim());

                                            // no hubo respuesta a la prestación
                                            if (mensajesalidaDetalle == null)
                                            {
                                                prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "No se encontro respuesta para el beneficiario");
                                                cantNoEncontrados++;
                                                break;
                                            }

                                            // prcoesado con exito
                                            if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "X")
                                            {
                                                DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_PAGO_BENE, "yyyy-MM-dd", null);

                                                prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "El beneficiario recibió respuesta satisfactoria de pago", 44, fechaPago);
                                                // Only the paid and returned outcomes also call
                                                // ActualizarPrestacionEstado, with the flags false,
                                                // false, false, true. Pending and unknown outcomes
                                                // leave the benefit's state alone.
                                                prestacionEconomicaPrc.ActualizarPrestacionEstado(item.CODPRESTACIONECONOMICA, false, false, false, true);

                                                cantExitosos++;
                                            }
                                            else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "R")
                                            {
                                                DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_DEVOLUCIO, "yyyy-MM-dd", null);

                                                prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, mensajesalidaDetalle.FF_MOTIVO_RETENCIO, 45, fechaPago);
                                                prestacionEconomicaPrc.ActualizarPrestacionEstado(item.CODPRESTACIONECONOMICA, false, false, false, true);

                                                cantRechazados++;
                                            }
                                            else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "P")
                                            {
                                                prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "Pendiente de pago");

                                                cantPendientes++;
                                            }
                                            else
                                            {
                                                prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "Respuesta desconocida. FF_ESTADO_PAGO_BEN: " + mensajesalidaDetalle.FF_ESTADO_PAGO_BEN + ". FF_MOTIVO_RETENCIO: " + mensajesalidaDetalle.FF_MOTIVO_RETENCIO);

                                                cantDesconocidos++;
                                            }

                                            break;
                                        }
                                    // respuesta en beneficiario
                                    case PE.Modelo.EnumTipoPrestacion.SEGUNDALENGUA:
                                    case PE.Modelo.EnumTipoPrestacion.ECONOMICAEDUCACIONFORMAL:
                                    case PE.Modelo.EnumTipoPrestacion.TODALAICONDICIONADA:
                                    case PE.Modelo.EnumTipoPrestacion.BENEFICIOECONOMICOEDUCACIONFORMAL:
                                    case PE.Modelo.EnumTipoPrestacion.INHUMACIONEXHUMACION:
                                    case PE.Modelo.EnumTipoPrestacion.DIGNIDADHUMANA:
                                        {
                                            // The benefit and its beneficiaries are read from the
                                            // entity database instead of through an HTTP call. The
                                            // flags follow the same rules as in the remote branch.
                                            PagoPrestacionItem pagoPrestacion = prestacionEconomicaPrc.SeleccionarPagoPrestacion(item.CODPRESTACIONECONOMICA, false);

                                            bool seModificoPrestacion = true;
                                            bool seTerminoPrestacion = true;
                                            foreach (var beneficiario in pagoPrestacion.BeneficiarioEducacionLista)
                                            {
                                                try
                                                {
                                                    totalTotales++;
                                                    // Beneficiaries are matched on NUMDOCUMENTO, and a
                                                    // null on either side is caught by the
                                                    // per-beneficiary catch.
                                                    MensajeSalidaDetalle mensajesalidaDetalle = mensajeSalidaLista.FirstOrDefault(x => x.NATIONAL_ID.Trim() == beneficiario.NUMDOCUMENTO.Trim());

                                                    // no hubo respuesta a la prestación
                                                    if (mensajesalidaDetalle == null)
                                                    {
                                                        prestacionEconomicaPrc.ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "No se encontro respuesta para el beneficiario");
                                                        cantNoEncontrados++;
                                                        seModificoPrestacion = false;
                                                        continue;
                                                    }

                                                    // prcoesado con exito
                                                    if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "X")
                                                    {
                                                        // A date that cannot be parsed sends this
                                                        // beneficiary to the catch below, which clears both
                                                        // flags.
                                                        DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_PAGO_BENE, "yyyy-MM-dd", null);

                                                        prestacionEconomicaPrc.ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "El beneficiario recibió respuesta satisfactoria de pago", fechaPago);

                                                        cantExitosos++;
                                                    }
                                                    else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "R")
                                                    {
                                                        DateTime fechaPago = DateTime.ParseExact(mensajesalidaDetalle.FF_FECHA_DEVOLUCIO, "yyyy-MM-dd", null);

                                                        prestacionEconomicaPrc.ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, mensajesalidaDetalle.FF_MOTIVO_RETENCIO, fechaPago);

                                                        cantRechazados++;
                                                        seModificoPrestacion = false;
                                                    }
                                                    else if (mensajesalidaDetalle.FF_ESTADO_PAGO_BEN == "P")
                                                    {
                                                        // Pending clears both flags, so the benefit ends
                                                        // with a message but no status.
                                                        prestacionEconomicaPrc.ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "Pendiente de pago");

                                                        cantPendientes++;
                                                        seModificoPrestacion = false;
                                                        seTerminoPrestacion = false;
                                                    }
                                                    else
                                                    {
                                                        prestacionEconomicaPrc.ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, "Respuesta desconocida. FF_ESTADO_PAGO_BEN: " + mensajesalidaDetalle.FF_ESTADO_PAGO_BEN + ". FF_MOTIVO_RETENCIO: " + mensajesalidaDetalle.FF_MOTIVO_RETENCIO);

                                                        cantDesconocidos++;
                                                        seModificoPrestacion = false;
                                                        seTerminoPrestacion = false;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // If recording the error also fails, the outer catch
                                                    // records a message on the benefit instead.
                                                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                                    prestacionEconomicaPrc.ActualizarRespuestaPagoBeneficiario(beneficiario.CODBENEFICIARIOSOLICITUD, mensaje);

                                                    cantErrores++;
                                                    seModificoPrestacion = false;
                                                    seTerminoPrestacion = false;
                                                }
                                            }

                                            if (seModificoPrestacion)
                                            {
                                                // Unlike the remote branch, the local branch follows
                                                // status 44 with a call to
                                                // ActualizarPrestacionEstado.
                                                prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "Los beneficiarios recibieron respuesta satisfactoria de pago", 44);
                                                prestacionEconomicaPrc.ActualizarPrestacionEstado(item.CODPRESTACIONECONOMICA, false, false, false, true);
                                            }
                                            else
                                            {
                                                if (seTerminoPrestacion)
                                                {
                                                    // Status 45 also calls ActualizarPrestacionEstado.
                                                    // The branch without a status does not.
                                                    prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "No todos los beneficiarios recibieron respuesta satisfactoria de pago", 45);
                                                    prestacionEconomicaPrc.ActualizarPrestacionEstado(item.CODPRESTACIONECONOMICA, false, false, false, true);
                                                }
                                                else
                                                {
                                                    prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, "No todos los beneficiarios recibieron respuesta satisfactoria de pago");
                                                }
                                            }

                                            break;
                                        }
                                    default:
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error text is written to the benefit in the entity database,
                                // and one error is counted.
                                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionEconomicaPrc.ActualizarRespuestaPago(item.CODPRESTACIONECONOMICA, mensaje);
                                cantErrores++;
                            }
                        }
                    }

                    #endregion
                }
            }

            // The final state reports totalTotales and each counter. For example, one
            // EDUCACIONSUPERIOR benefit plus one SEGUNDALENGUA benefit with three beneficiaries
            // gives a total of 4.
            _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} beneficiarios correspondientes al cronograma {1}. Exitosos: {2}, Rechazados: {3}, Pendientes: {4}, No encontrados: {5}, Desconocidos: {6}, Errores: {7}.", totalTotales, _codCronogramaTexto, cantExitosos, cantRechazados, cantPendientes, cantNoEncontrados, cantDesconocidos, cantErrores), 100, false);
        }

        /// <summary>
        /// Builds a Motor for the entity's database. It reads the entity's connection code with the
        /// base Motor, loads the connection record, decrypts the stored password and creates a
        /// Certificado from the record's user, connection string, provider and database type. Every
        /// failure is rethrown as ApplicationException with a fixed prefix, so Ejecutar reports it
        /// by message only.
        /// </summary>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            try
            {
                using (ConexionBD conexionBD = new ConexionBD(Motor))
                {
                    // The entity code is inserted directly into the query text. An empty or
                    // whitespace result means the entity was not found.
                    string codConexion = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", codEntidad), "").ToString();
                    if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));

                    // If Seleccionar returns null, reading its fields throws. The catch below then
                    // wraps that exception like any other.
                    Conexion_MH conexion = conexionBD.Seleccionar(codConexion);

                    string PassPhrase = "PASSPHRASE_PLACEHOLDER";
                    string Usuario = conexion.USUARIOBD;

                    string Clave = conexion.CLAVEBD;
                    // The stored password is decrypted with SeguridadBD.Desencriptar using the
                    // passphrase above before it goes into the Certificado.
                    Clave = SeguridadBD.Desencriptar(Clave, PassPhrase);

                    string CadenaConexion = conexion.CADENACONEXION;

                    // TIPOBD and PROVEEDORBD are converted to int and cast to EnumTipoBD and
                    // EnumProveedorBD. A value that cannot be converted throws and is wrapped
                    // below.
                    int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);

                    Certificado certificado = new Certificado(Usuario, Clave, CadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion, "", "", "", 1);
                    Motor motor = new Motor(certificado);
                    // After construction, the certificate's Usuario is replaced with the user of
                    // the base Motor's certificate.
                    motor.Certificado.Usuario = Motor.Certificado.Usuario;

                    // Only conexionBD is disposed when the using block ends. The new Motor goes to
                    // the caller.
                    return motor;
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + mensaje);
            }
        }
    }
}
