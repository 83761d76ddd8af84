/*
 * Reports severance-interest payments for one schedule (cronograma) to a payer service. Ejecutar
 * validates the schedule, marks it as in process and collects its assigned records from the local
 * database, plus those of the first entity set to use an API, fetched over HTTP. The records are
 * sent in pages. Each page gets its own numbered detail row and process steps, and a
 * PagoPrestacion built by ReportarIntCesantiasDetPrc is sent to PeopleSoft. Once a page has
 * reached detail processing, a failure reverses that page's records and stops the run; pages
 * already sent stay reported. Inicializar or InicializarParaReporte must be called first, and once
 * the schedule was marked in process it is always set back to PorReportar at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using ClienteHttp = EVROLIN.HG.Proceso.ClienteHttp;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;

namespace EvbeLio.FM.Proceso
{
    public class ReportarIntCesantiasPrc : BasePrc, IProcesoFM
    {
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private InteresesCesantiasPrc _interesesCesantiasPrc;
        private InteresesCesantiasBD _interesesCesantiasBD;
        private CronogramaBD _cronogramaBD;
        private long _codProceso;
        private string _codCronogramaTexto;
        /// <summary>
        /// Passed to the detail processor. Inicializar sets it to false and InicializarParaReporte
        /// sets it to true.
        /// </summary>
        private bool _esReporte;
        private string _mensajeGeneral;
        /// <summary>
        /// Total across all pages. ReversarDetallePagos also uses it as the base for its
        /// percentages.
        /// </summary>
        private int _totalRegistros = 0;
        /// <summary>
        /// Set once per run, so every page and the schedule's reported date share the same
        /// timestamp.
        /// </summary>
        private DateTime _cronogramaFecha;

        public ReportarIntCesantiasPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
        }

        /// <summary>
        /// Disposes the four helpers only when disposing is true, but clears the fields in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc?.Dispose();
                _interesesCesantiasPrc?.Dispose();
                _cronogramaBD?.Dispose();
                _interesesCesantiasBD?.Dispose();

            }

            _procesoEstadoPrc = null;
            _interesesCesantiasPrc = null;
            _cronogramaBD = null;
            _interesesCesantiasBD = null;

            base.Dispose(disposing);
        }

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // The first parameter must hold the schedule code as a string; any other type makes
            // the cast throw.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _esReporte = false;
        }

        /// <summary>
        /// _codProceso is not set here, so status rows go under whatever value it already holds, 0
        /// on a fresh instance.
        /// </summary>
        public void InicializarParaReporte(string codCronogramaTexto)
        {
            _codCronogramaTexto = codCronogramaTexto;
            _esReporte = true;
        }

        public void Ejecutar(Object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // The flag is raised only after the schedule is marked as in process. A schedule
            // rejected because another process holds it therefore keeps its state.
            bool paraInterrupcion = false;
            try
            {
                _mensajeGeneral = "Reportar Int Cesantías: CodCronograma = " + _codCronogramaTexto;
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". ", 0, false);

                var cronograma = ValidacionesCronograma();
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Proceso);
                paraInterrupcion = true;
                _cronogramaFecha = DateTime.Now;

                ProcesarPagos(cronograma);

                // This also runs after ProcesarPagos finds no records, so the earlier "no records"
                // status is replaced by this message with a count of 0.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} registros correspondientes al cronograma {1}. Respuesta: 0 - Correcta la transacción.", _totalRegistros, _codCronogramaTexto), 100, false);
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100, false);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensaje + ".", 100, false);
            }
            finally
            {
                // Runs on success and on failure alike, so after validation passes the schedule
                // always ends in PorReportar.
                if (paraInterrupcion)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.PorReportar);
                }
            }
        }
        private void ProcesarPagos(Cronograma_MFM cronograma)
        {
            var entidades = _interesesCesantiasBD.SeleccionarEntidadLista();
            var conexiones = _interesesCesantiasBD.SeleccionarConexionLista();
            var asignadosLista = _interesesCesantiasPrc.SeleccionarParaReportarLista(_codCronogramaTexto);
            // Only the first entity with USARAPI "S" is queried. If it has no matching connection,
            // nothing external is added.
            var entidadExterna = entidades.FirstOrDefault(x => x.USARAPI == "S");
            if (entidadExterna != null)
            {
                var conexionExterna = conexiones.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                if (conexionExterna != null)
                {
                    var rutaPagoExterno = Motor.LeerConfiguracion2EF("FMCES_ARCHIVOPAGOINTCES", "");
                    // The configured path FMCES_ARCHIVOPAGOINTCES is called with the schedule
                    // code, and the external records are appended after the local ones.
                    var listaExterna = _interesesCesantiasPrc.ClienteHttpCesantias<List<AsignadoIntCesantias_MFM>, string>(rutaPagoExterno, _codCronogramaTexto, conexionExterna);
                    if (listaExterna.Any()) asignadosLista.AddRange(listaExterna);
                }
            }

            if (asignadosLista == null || !asignadosLista.Any())
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay registros para reportar asociadas al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100, false);
                return;
            }

            _totalRegistros = asignadosLista.Count;

            // Detail rows are cleared first, and numbering then continues from the highest
            // CONSECUTIVO that remains, or from 0 if none remain.
            _cronogramaBD.EliminarParaIniciarCronogramaDet(cronograma.CODCRONOGRAMA);
            var cronogramaDet = _cronogramaBD.SeleccionarCronogramaDetLista(cronograma.CODCRONOGRAMA);
            var consecutivoUltimo = 0;
            if (cronogramaDet != null && cronogramaDet.Any())
                consecutivoUltimo = Convert.ToInt32(cronogramaDet.Max(x => x.CONSECUTIVO));

            // Page size, 12000 by default. With 30000 records the pages hold 12000, 12000 and
            // 6000; the fourth pass takes nothing and returns.
            var canRegPag = Convert.ToInt32(Motor.LeerConfiguracion2EF("PAGINTCES_CANPAR", "12000"));
            var iniNumRegPag = 0;
            var paraInterrupcion = false;
            while (true)
            {
                var asignadosPaginados = asignadosLista.Skip(iniNumRegPag).Take(canRegPag).ToList();
                if (asignadosPaginados == null || !asignadosPaginados.Any()) return;

                // Each page gets the next consecutive number, used both for its detail row and for
                // its status messages.
                consecutivoUltimo++;
                var cantidadRegistros = (decimal)asignadosPaginados.Count;
                // This range is later used to pick records from the whole list. The reversal
                // therefore matches exactly this page only when the list is ordered by
                // NUMVINCULACION.
                var numVinculacionIni = asignadosPaginados.FirstOrDefault().NUMVINCULACION;
                var numVinculacionFin = asignadosPaginados.LastOrDefault().NUMVINCULACION;
                var mensajeGeneral = string.Format("Pago Intereses Cesantias: CodCronograma = {0}. Consecutivo = {1}.", _codCronogramaTexto, consecutivoUltimo);
                var codigoPagoInteresPeopleSoft = "PAGINTCESCAM";

                try
                {
                    // The detail row is inserted before any work and marked "T" or "E" afterwards.
                    _cronogramaBD.InsertarCronogramaDet(cronograma.CODCRONOGRAMA, consecutivoUltimo, cantidadRegistros, numVinculacionIni, numVinculacionFin);
                    ActualizarProcesoPasoPrestacion(asignadosPaginados);
                    using (var reportarIntCesantiasDetPrc = new ReportarIntCesantiasDetPrc(Motor))
                    {
                        reportarIntCesantiasDetPrc.Inicializar(_codProceso, _codCronogramaTexto, consecutivoUltimo, _cronogramaFecha, mensajeGeneral, cronograma, codigoPagoInteresPeopleSoft, _esReporte);
                        // From here until the payer accepts, a failure triggers a reversal.
                        // Earlier failures, in the insert or in creating process steps, do not.
                        paraInterrupcion = true;
                        var pagoPrestacion = reportarIntCesantiasDetPrc.Ejecutar(asignadosPaginados);
                        InteroperarConPagador(pagoPrestacion, mensajeGeneral);
                        paraInterrupcion = false;
                        _cronogramaBD.ActualizarCronogramaDet(cronograma.CODCRONOGRAMA, consecutivoUltimo, "T", "0: Correcta la transacción");
                        // The offset advances before ValidarUpdateLiqIntereses. If that step
                        // throws, the page is still marked "E", but no reversal takes place.
                        iniNumRegPag += canRegPag;
                        ValidarUpdateLiqIntereses(asignadosPaginados);
                    }
                }
                catch (Exception ex)
                {
                    var mensajeEx = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    // The page's detail row is marked "E" before any reversal is attempted.
                    _cronogramaBD.ActualizarCronogramaDet(cronograma.CODCRONOGRAMA, consecutivoUltimo, "E", mensajeEx);
                    if (paraInterrupcion)
                    {
                        try
                        {
                            ReversarDetallePagos(asignadosLista, numVinculacionIni, numVinculacionFin);
                            // Process steps are removed only for this batch, like the reversal.
                            ElimitarProcesoPaso(asignadosPaginados);
                        }
                        catch (Exception ex1)
                        {
                            var mensajeEx1 = UtilHGPrc.ObtenerCadenaMensajeException(ex1);
                            // A failed reversal adds its own message to the original one.
                            throw new Exception(mensajeEx + ". Error reversando: " + mensajeEx1);
                        }
                    }
                    // Rethrowing ends the loop, so no further pages are sent. Pages sent earlier
                    // keep their "T" detail rows.
                    throw new Exception(mensajeEx);
                }
            }
        }
        /// <summary>
        /// Para la interoperación con el pagador
        /// </summary>
        public Tuple<string, string> InteroperarConPagador(PagoPrestacion pagoPrestacion, string mensajeGeneral)
        {
            _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Inicia proceso de interoperación con pagador.", 99, false);
            var respuesta = EnviarAPeopleSoft(pagoPrestacion);
            if (respuesta == null) throw new ApplicationException("La respuesta recibida por la entidad es nula.");
            if (respuesta.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
            {
                _cronogramaBD.ActualizarCronogramaFechaReportado(_codCronogramaTexto, _cronogramaFecha);
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Finaliza proceso de interoperación con pagador.", 99, false);
                return new Tuple<string, string>(respuesta.ETY_COMPROBANTES_AP_RS.ESTADO, "Correcta la transacción");
            }
            else
            {
                throw new ApplicationException("Error respuesta pagador. " + respuesta.ETY_COMPROBANTES_AP_RS.ESTADO + ": " + respuesta.ETY_COMPROBANTES_AP_RS.DESCRIPCION);
            }
        }

        private void ActualizarProcesoPasoPrestacion(List<AsignadoIntCesantias_MFM> lista)
        {
            // Each call creates its own InteresesCesantiasPrc on the same Motor and disposes it
            // afterwards.
            using (var interesesCesantiasPrc = new InteresesCesantiasPrc(Motor))
            {
                interesesCesantiasPrc.CrearProcesoPasoDesdePago(lista);
            }
        }

        private void ElimitarProcesoPaso(List<AsignadoIntCesantias_MFM> asignadoLista)
        {
            using (var interesesCesantiasPrc = new InteresesCesantiasPrc(Motor))
            {
                interesesCesantiasPrc.EliminarProcesoPaso(asignadoLista);
            }
        }        

        private RespuestaPagoPrestacion EnviarAPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            // AsyncUtil.RunSync blocks the calling thread until the async call completes.
            var respuestaLlamado = AsyncUtil.RunSync<RespuestaPagoPrestacion>(() => InteroperabilidadPeopleSoft(pagoPrestacion));
            return respuestaLlamado;
        }

        /// <summary>
        /// Fails when the schedule does not exist or is already in the Proceso state, which keeps
        /// two runs from working on the same schedule at once.
        /// </summary>
        public Cronograma_MFM ValidacionesCronograma()
        {
            var cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);
            if (cronograma == null) throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
            if (cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Proceso) throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
            return cronograma;
        }

        /// <summary>
        /// Never throws. A configuration or call error comes back as a response with ESTADO "-1"
        /// and the exception message as its description.
        /// </summary>
        private async Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            string peopleSoftUrl;
            string peopleSoftUriPagosMasivos;
            ClienteHttp.PollyConfig pollyConfig;
            try
            {
                peopleSoftUrl = System.Configuration.ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = System.Configuration.ConfigurationManager.AppSettings["PeopleSoftUriPagosPrestacion"];
                // A missing key becomes 0 through Convert.ToInt32. A non-numeric value throws, and
                // the catch below turns that into the "-1" response.
                pollyConfig = new ClienteHttp.PollyConfig
                {
                    IntentosMaximos = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception exCfg)
            {
                return new RespuestaPagoPrestacion
                {
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion
                    {
                        ESTADO = "-1",
                        DESCRIPCION = "Error configurando el llamado a servicios GALBEDEX. " + exCfg.Message
                    }
                };
            }

            try
            {

                var cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");

                var respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos);

                return respuesta;
            }
            catch (Exception ex)
            {
                return new RespuestaPagoPrestacion
                {
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion
                    {
                        ESTADO = "-1",
                        DESCRIPCION = ex.Message
                    }
                };
            }
        }

        /// <summary>
        /// Marks as reported again, through ActualizarAsignadoReportado with true, every record
        /// whose NUMVINCULACION lies within the page's first and last values.
        /// </summary>
        private void ReversarDetallePagos(List<AsignadoIntCesantias_MFM> asignadoLista, decimal numVinculacionIni, decimal numVinculacionFin)
        {
            var resgistrosReversar = asignadoLista.Where(x => x.NUMVINCULACION >= numVinculacionIni && x.NUMVINCULACION <= numVinculacionFin).ToList();
            var porcentaje = 0;
            var registro = 0;
            foreach (var registroIntCesantia in resgistrosReversar)
            {
                registro++;
                // The percentage is measured against the whole run, not the page. Reversing a
                // 12000-record page in a 30000-record run ends at 40%.
                porcentaje = registro * 100 / _totalRegistros;

                // The last-record condition can hold only when this reversal covers as many
                // records as the whole run.
                if (registro == 1 || registro % 100 == 0 || registro == _totalRegistros)
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", $" Reversando {registro} de {_totalRegistros} registros. " +
                        $"Entidad: {registroIntCesantia.CODENTIDAD}, Asignado: {registroIntCesantia.CODASIGNADO}, Empleado: {registroIntCesantia.CODEMPLEADO}", porcentaje, false);
                }
                _interesesCesantiasPrc.ActualizarAsignadoReportado(registroIntCesantia, true);
            }
        }

        /// <summary>
        /// For each assigned record that has temporary liquidation rows, builds paid (state 2)
        /// severance-interest payments. These are saved in the entity's own database through a
        /// Motor from UtilHGPrc.ObtenerMotor; the temporary rows are then updated through the
        /// process's Motor. Records without such rows are skipped.
        /// </summary>
        private void ValidarUpdateLiqIntereses(List<AsignadoIntCesantias_MFM> asignados)
        {
            var estadoPago = 2; // pagado
            foreach (var asignado in asignados)
            {
                List<LiquidacionIntTemp_MFM> liquidacionIntCesantias = _interesesCesantiasPrc.ObtenerLiquidacionIntTemp(asignado);
                if (!liquidacionIntCesantias.Any())
                {
                    // No era Intereses de Cesantias
                    continue;
                }

                List<PagoCesantia_MCL> pagoIntCesantias = new List<PagoCesantia_MCL>();
                foreach (var liquidacionTemp in liquidacionIntCesantias)
                {
                    var pagoIntCesantia = new PagoCesantia_MCL
                    {
                        CODENTIDAD = asignado.CODENTIDAD,
                        CODEMPLEADO = liquidacionTemp.CODEMPLEADO,
                        NUMVINCULACION = asignado.NUMVINCULACION,
                        PERIODO = liquidacionTemp.PERIODO,
                        CODTIPOVALORCESANTIA = (decimal)EnumTipoValorCesantia.InteresesCesantias,
                        VALOR = liquidacionTemp.VALOR,
                        DTF = liquidacionTemp.DTF,
                        FECHAREPORTE = DateTime.Now,
                        FECHAPAGOINTERES = DateTime.Now,
                        CODESTADOPAGOCESANTIA = estadoPago,
                        RESPUESTAPAGO = liquidacionTemp.OBSERVACION
                    };
                    pagoIntCesantias.Add(pagoIntCesantia);
                }

                // The payments go to the entity's database, while the temporary liquidation state
                // is updated in the main one on the next step.
                var motorTitular = UtilHGPrc.ObtenerMotor(Motor, asignado.CODENTIDAD, true);
                var interesesCesantiasTitularPrc = new InteresesCesantiasPrc(motorTitular);
                interesesCesantiasTitularPrc.ActualizarOGuardarPagoIntCesantia(pagoIntCesantias);
                _interesesCesantiasPrc.ActualizarEstadoLiquidacionIntTemp(liquidacionIntCesantias);
            }
        }
    }
}
