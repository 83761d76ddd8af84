/*
 * Builds one payment voucher for every pending item of an "otros trámites" schedule, sends it to a
 * remote service, and then either confirms or reverses the per-item payment marks depending on the
 * answer. A caller runs Inicializar and then Ejecutar. Ejecutar validates and blocks the schedule,
 * loads its items, and has ConstruirModeloPago fill the header, invoice line, distribution line
 * and payment line from alias lookup rows. Dispersion entries are added per item, fetched through
 * each entity's own database or its HTTP API. On ESTADO "0" the schedule items are marked.
 * Otherwise, or on any error, ReversarDetallePagos undoes each item, and the finally block always
 * returns a schedule this run blocked to Activo.
 */
using Newtonsoft.Json;
using System;
using Humano = EvbeLio;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Configuration;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Proceso.Helpers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.Modelo;
using EvbeLio.CL.Modelo;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoPresOT_MFM = FendaNo.Modelo.FM.PagoPresOT_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Implements IProcesoFM, so a process runner can call Inicializar with a process id and a
    /// parameter list and then Ejecutar. The base class receives the Motor connection, and every
    /// helper built in the constructor shares it.
    /// </summary>
    public class PagoOTPrc : BasePrc, IProcesoFM
    {
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private PrestacionOTPrc _prestacionOTPrc;
        private CronogramaBD _cronogramaBD;
        /// <summary>
        /// Process id under which every EstadoSet progress and result message of this run is
        /// written.
        /// </summary>
        private long _codProceso;
        /// <summary>
        /// Schedule code. It is the key used to load, block, unblock and update the schedule and
        /// its items, and it also becomes the voucher's INVOICE_ID.
        /// </summary>
        private string _codCronogramaTexto;
        /// <summary>
        /// User passed to every per-item pay and reverse call, on both the local database path and
        /// the HTTP path.
        /// </summary>
        private string _usuarioGALBEDEX;
        /// <summary>
        /// Prefix of progress messages, set at the start of Ejecutar and reused by the detail and
        /// reversal loops.
        /// </summary>
        private string _mensajeGeneral;
        /// <summary>
        /// Rows from the four lookup groups that ConstruirModeloPago loads. ValorAlias searches
        /// them by group code plus input code.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        private ActualizarRespuestaPagoRequest _actualizarRespuestaPagoRequest;
        private string _uriActualizarRespuestaPago;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;

        /// <summary>
        /// Item count of the current list, used as the denominator of every progress percentage.
        /// </summary>
        private int _totalRegistros = 0;
        /// <summary>
        /// Running sum of all dispersion amounts. ConstruirModeloPago does not reset it, so on a
        /// reused instance it also includes amounts from earlier calls.
        /// </summary>
        private long _total = 0;
        /// <summary>
        /// Amount of the dispersion entry currently being built.
        /// </summary>
        private int _valor = 0;
        /// <summary>
        /// Consecutive number for FI_CONS_TERCERO. Each entry pre-increments it, so the first entry
        /// gets 1; like _total, it carries over between calls on the same instance.
        /// </summary>
        private decimal _conTercero = 0;
        /// <summary>
        /// Bank list of the entity being processed. It is set back to null at the start of each
        /// entity and filled from the first item response that carries one.
        /// </summary>
        private List<Banco_MPE> _bancoLista = null;

        /// <summary>
        /// The four helpers kept in fields all share the caller's Motor and are owned by this
        /// instance, which releases them in Dispose.
        /// </summary>
        public PagoOTPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _prestacionOTPrc = new PrestacionOTPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
        }

        /// <summary>
        /// Owned helpers are disposed only when disposing is true, but the references are cleared
        /// in both cases before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _prestacionOTPrc.Dispose();
                _cronogramaBD.Dispose();
                _prestacionEconomicaPrc.Dispose();
            }
            _procesoEstadoPrc = null;
            _prestacionOTPrc = null;
            _cronogramaBD = null;
            _prestacionEconomicaPrc = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Parameter 0 is read as the schedule code and parameter 1 as the user; both are cast to
        /// string, so a value of another type throws InvalidCastException here.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = (string)parametros.ValorParametro(0);

            _usuarioGALBEDEX = (string)parametros.ValorParametro(1);
        }

        /// <summary>
        /// Sets only the schedule code, leaving _codProceso at 0 and _usuarioGALBEDEX null for the
        /// calls that follow.
        /// </summary>
        public void InicializarParaReporte(string codCronogramaTexto)
        {
            this._codCronogramaTexto = codCronogramaTexto;
        }

        /// <summary>
        /// Entry point for callers that pass a state object; the argument is ignored and the run
        /// uses only what Inicializar stored.
        /// </summary>
        public void Ejecutar(Object obj)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole payment for one schedule. Status "P" marks progress, "T" a finished run
        /// and "E" a failed one, each with a percentage from 0 to 100. Errors are not rethrown:
        /// they end in an "E" status, after the items are reversed when the list was already
        /// loaded.
        /// </summary>
        public void Ejecutar()
        {
            bool marcaCronograma = false;
            List<PagoPresOT_MFM> prestacionLista = null;

            try
            {
                _mensajeGeneral = "Pago Prestaciones: CodCronograma = " + _codCronogramaTexto;
                // The first status is written at 0 percent before any validation, so even a
                // schedule that is not found leaves a trace under the process id.
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".", 0);

                // Validation runs before blocking. A schedule that is already Bloqueado is
                // rejected here, and because marcaCronograma is still false, the finally block
                // does not reactivate a schedule that another process holds.
                var cronogramaReg = ValidacionesCronograma();

                // The flag is set only after the block succeeds. From then on the finally block
                // always sets the schedule back to Activo, whether the run succeeds, fails or
                // returns early.
                _cronogramaBD.ActualizarEstadoCronograma(this._codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                marcaCronograma = true;

                // A single timestamp feeds both header dates and the reported date stored on
                // success, so all three always match.
                var cronogramaFecha = DateTime.Now;

                Humano.PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion = new Humano.PE.Modelo.PeopleSoft.PagoPrestacion();

                // The list is kept in the outer variable so both catch blocks can reverse it. An
                // empty or null list ends the run with status "T" at 100, and the schedule is
                // still unblocked.
                prestacionLista = CargarParaPagoOTLista(_codCronogramaTexto);
                if (prestacionLista == null || !prestacionLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones para reportar asociadas al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100);
                    return;
                }

                // ConstruirModeloPago may call the per-item pay operation for some items and then
                // throw on a later one. The catch blocks then reverse every item in the list,
                // including items the loop never reached.
                ConstruirModeloPago(prestacionLista, ref pagoPrestacion, cronogramaFecha, false);

                var respuestaPagoPrestacion = EnviarAPeopleSoft(pagoPrestacion);

                // A null answer is turned into an ApplicationException, so it follows the same
                // reversal path as the other checks.
                if (respuestaPagoPrestacion == null) throw new ApplicationException("La respuesta recibida por la entidad es nula.");

                // Only ESTADO "0" counts as acceptance. Any other value, including the "-1" that
                // InteroperabilidadPeopleSoft returns for configuration or transport errors,
                // reverses the items.
                if (respuestaPagoPrestacion.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Finalizando proceso.", 99);
                    // On acceptance, the items are updated with the codes "P" and "C" and the
                    // reported date is stored, before the final status. The list is cleared first
                    // so that an error from here on reverses nothing already accepted.
                    prestacionLista = null;
                    _cronogramaBD.ActualizarAsignarPagoOT(this._codCronogramaTexto, "P", "C");
                    _cronogramaBD.ActualizarCronogramaFechaReportado(this._codCronogramaTexto, cronogramaFecha);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones correspondientes al cronograma {1}. Respuesta: {2} - Correcta la transacción.", _totalRegistros, _codCronogramaTexto, respuestaPagoPrestacion.ETY_COMPROBANTES_AP_RS.ESTADO), 100);
                }
                else
                {
                    // On rejection the status stays "P" at 99 while the items are reversed. The
                    // final "E" status then shows the item count, the returned ESTADO and its
                    // DESCRIPCION.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Reversando proceso.", 99);

                    ReversarDetallePagos(prestacionLista);

                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones correspondientes al cronograma {1}. Respuesta: {2} - {3}.", _totalRegistros, _codCronogramaTexto, respuestaPagoPrestacion.ETY_COMPROBANTES_AP_RS.ESTADO, respuestaPagoPrestacion.ETY_COMPROBANTES_AP_RS.DESCRIPCION), 100);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException comes from the code's own checks, so its message is shown
                // as is. If the reversal itself fails, the reversal error is logged and appended
                // after "Reversando:".
                try
                {
                    if (prestacionLista != null && prestacionLista.Any()) ReversarDetallePagos(prestacionLista);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100);
                }
                catch (Exception exd)
                {
                    string strMensaje = UtilHGPrc.ObtenerCadenaMensajeException(exd);
                    UtilHG.EventoCatch(exd);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ". Reversando: " + strMensaje + ".", 100);
                }
            }
            catch (Exception ex)
            {
                // Other exceptions are logged and formatted through UtilHGPrc before being
                // written. If the reversal also fails, both exceptions are logged and both
                // messages go into the final status.
                try
                {
                    if (prestacionLista != null && prestacionLista.Any()) ReversarDetallePagos(prestacionLista);
                    string strMensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    UtilHG.EventoCatch(ex);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + strMensaje + ".", 100);

                }
                catch (Exception exd)
                {
                    string strMensajeOriginal = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    string strMensajeReversion = UtilHGPrc.ObtenerCadenaMensajeException(exd);
                    UtilHG.EventoCatch(ex);
                    UtilHG.EventoCatch(exd);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + strMensajeOriginal + ". Reversando: " + strMensajeReversion, 100);
                }
            }
            finally
            {
                // Runs after every path, including the early return for an empty list, but only
                // when this run set the block.
                if (marcaCronograma)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(this._codCronogramaTexto, EnumEstadoCronogramaFM.Activo);
                }
            }
        }

        /// <summary>
        /// Throws ApplicationException when the schedule is missing, when its type is not
        /// OtrosTramites, or when its state is Bloqueado. Otherwise it returns the loaded row.
        /// </summary>
        public Cronograma_MFM ValidacionesCronograma()
        {
            var cronogramaReg = _cronogramaBD.Seleccionar(_codCronogramaTexto);
            if (cronogramaReg == null) throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
            if (cronogramaReg.CODTIPOCRONOGRAMA != (decimal)ETipoCronograma.OtrosTramites) throw new ApplicationException("Solo es válido para cronogramas de otros trámites");
            if (cronogramaReg.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Bloqueado) throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
            return cronogramaReg;
        }

        /// <summary>
        /// Returns the schedule's items as the schedule database layer yields them; Ejecutar treats
        /// both null and an empty list as nothing to pay.
        /// </summary>
        public List<PagoPresOT_MFM> CargarParaPagoOTLista(string codCronogramaTexto)
        {
            var prestacionOTVPELista = _cronogramaBD.CargarParaPagoOTLista(codCronogramaTexto);
            return prestacionOTVPELista;
        }

        /// <summary>
        /// Fills pagoPrestacion in place and sets _totalRegistros from the list. With esReporte
        /// true the item calls receive that flag, and progress is not written for items on the
        /// local database path.
        /// </summary>
        public void ConstruirModeloPago(List<PagoPresOT_MFM> prestacionLista, ref PagoPrestacion pagoPrestacion, DateTime cronogramaFecha, bool esReporte = false)
        {
            // The schedule is read again here because its CODTIPOPRESTACION selects the
            // distribution keys. If this returns null, the dereference below throws.
            var cronogramaReg = _cronogramaBD.Seleccionar(_codCronogramaTexto);

            _totalRegistros = prestacionLista.Count;

            var aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
            var codAliasNumeroTexto = "PAGOTCAM";
            var codAliasNumeroTipDoc = "PEOPLESOFTTIPDOC";
            var codAliasNumeroTipCue = "PEOPLESOFTTIPCUE";


            // A fresh lookup list is built on every call from four groups: PAGOTCAM for voucher
            // constants, PEOPLESOFTTIPDOC for document types, PEOPLESOFTTIPCUE for account types
            // and PAGPENCAM for bank codes. A group that returns null or nothing is simply absent.
            _aliasLista = new List<AliasNumeroDet_MFM>();
            var aliasLista = aliasNumeroDetPrc.SeleccionarLista(codAliasNumeroTexto);
            if (aliasLista != null && aliasLista.Any()) _aliasLista.AddRange(aliasLista);

            aliasLista = aliasNumeroDetPrc.SeleccionarLista(codAliasNumeroTipDoc);
            if (aliasLista != null && aliasLista.Any()) _aliasLista.AddRange(aliasLista);

            aliasLista = aliasNumeroDetPrc.SeleccionarLista(codAliasNumeroTipCue);
            if (aliasLista != null && aliasLista.Any()) _aliasLista.AddRange(aliasLista);

            aliasLista = aliasNumeroDetPrc.SeleccionarLista("PAGPENCAM");
            if (aliasLista != null && aliasLista.Any()) _aliasLista.AddRange(aliasLista);

            // The order matters. ConstruirDetallePagos runs last because it writes the summed
            // _total into GROSS_AMT and into the first entry of both the line list and the
            // distribution list, so those lists must already exist.
            ConstruirCabecera(pagoPrestacion, cronogramaFecha);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion, cronogramaReg.CODTIPOPRESTACION);
            ConstruirLineaPago(pagoPrestacion);
            ConstruirDetallePagos(prestacionLista, pagoPrestacion, esReporte);
        }

        /// <summary>
        /// Header values come from the PAGOTCAM group. Keys not present yield an empty string
        /// rather than an error, because validarExistencia is false.
        /// </summary>
        private void ConstruirCabecera(PagoPrestacion pagoPrestacion, DateTime cronogramaFecha)
        {
            pagoPrestacion.BUSINESS_UNIT = ValorAlias("PAGOTCAM", "ENC_BUSINESS_UNIT", false);
            pagoPrestacion.VCHR_BLD_KEY_N2 = ValorAlias("PAGOTCAM", "ENC_VCHR_BLD_KEY_N2");
            pagoPrestacion.VOUCHER_ID = ValorAlias("PAGOTCAM", "ENC_VOUCHER_ID");
            // Both dates use the yyyy-MM-dd format of the single run timestamp.
            pagoPrestacion.LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd");
            pagoPrestacion.ORIGIN = ValorAlias("PAGOTCAM", "ENC_ORIGIN");
            pagoPrestacion.TAX_EXEMPT = ValorAlias("PAGOTCAM", "ENC_TAX_EXEMPT");
            pagoPrestacion.MATCH_ACTION = ValorAlias("PAGOTCAM", "ENC_MATCH_ACTION");
            pagoPrestacion.VCHR_SRC = ValorAlias("PAGOTCAM", "ENC_VCHR_SRC");
            pagoPrestacion.VAT_CALC_TYPE = ValorAlias("PAGOTCAM", "ENC_VAT_CALC_TYPE");
            pagoPrestacion.ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd");
            // Placeholder amount; ConstruirDetallePagos replaces it with the total of all
            // dispersion entries.
            pagoPrestacion.GROSS_AMT = "0";
            pagoPrestacion.VAT_ENTRD_AMT = ValorAlias("PAGOTCAM", "ENC_VAT_ENTRD_AMT");
            pagoPrestacion.VENDOR_ID = ValorAlias("PAGOTCAM", "ENC_VENDOR_ID");
            pagoPrestacion.DESCR254_MIXED = ValorAlias("PAGOTCAM", "ENC_DESCR254_MIXED");
            pagoPrestacion.BUSINESS_UNIT_PO = ValorAlias("PAGOTCAM", "ENC_BUSINESS_UNIT_PO");
            pagoPrestacion.PO_ID = ValorAlias("PAGOTCAM", "ENC_PO_ID");
            pagoPrestacion.DST_CNTRL_ID = ValorAlias("PAGOTCAM", "ENC_DST_CNTRL_ID");
            // The schedule code doubles as the invoice id, so each schedule produces one voucher.
            pagoPrestacion.INVOICE_ID = _codCronogramaTexto;
        }

        /// <summary>
        /// Creates exactly one invoice line, whose amount ConstruirDetallePagos later sets to the
        /// total.
        /// </summary>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea
            {
                LIN_STG = new List<Linea>
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGOTCAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias("PAGOTCAM", "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        /// <summary>
        /// Creates exactly one distribution line, with keys chosen by benefit type. A schedule
        /// without a benefit type throws ApplicationException, which Ejecutar reports with its
        /// message.
        /// </summary>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion, decimal? codTipoPrestacion)
        {
            if (codTipoPrestacion == null) throw new ApplicationException("El cronograma no tiene un tipo de prestación asociado");
            string codTipoPrestacionTexto = codTipoPrestacion.Value.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion
                    {
                        // Keys follow "DIS_5_" plus the type code plus a field suffix; type 12,
                        // for example, reads "DIS_5_12_ACCOUNT". A type with no rows in PAGOTCAM
                        // produces empty strings, not an error.
                        VOUCHER_LINE_NUM = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGOTCAM", "DIS_5_" + codTipoPrestacionTexto + "_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// Creates exactly one payment line, with every field taken from PAGOTCAM and defaulting to
        /// an empty string when missing.
        /// </summary>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_PAGO = new DetallePago
            {
                PYM_STG = new List<Pago>
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGOTCAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGOTCAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGOTCAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGOTCAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGOTCAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGOTCAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGOTCAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGOTCAM", "PAG_REMIT_VENDOR")
                    }
                }
            };
        }

        /// <summary>
        /// Adds one dispersion entry per payee, grouped by entity. An entity is handled either
        /// through its HTTP API or through its own database, then the grand total is copied into
        /// the header, the line and the distribution.
        /// </summary>
        private void ConstruirDetallePagos(List<PagoPresOT_MFM> prestacionLista, PagoPrestacion pagoPrestacion, bool esReporte = false)
        {
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion { TER_STG = new List<Humano.PE.Modelo.PeopleSoft.Dispersion>() };

            int totalProcesado = 0;
            int cantidad = 0;

            // Distinct keeps the first-seen order of entity codes, so entities are handled in the
            // order their first item appears in the list.
            var entidadPaginaLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct();
            // The item pay endpoint comes from configuration entry APICRO_GESTPAGOT and is read
            // once for all entities.
            var uriPagoOT = Motor.LeerConfiguracion2EF("APICRO_GESTPAGOT", "");
            this._uriActualizarRespuestaPago = ConfigurationManager.AppSettings["UriActualizarRespuestaPago"];
            foreach (var codEntidad in entidadPaginaLista)
            {
                // The entity list is reloaded for every entity. An entity without a matching row,
                // or whose USARAPI is not "S", goes to the local database path.
                var modelPaginaReg = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);

                // If the entity uses the API but SeleccionarConexion returns null, none of its
                // items are processed, counted or given dispersion entries.
                if (modelPaginaReg != null && modelPaginaReg.USARAPI == "S")
                {
                    var paginaConexion = _prestacionEconomicaPrc.SeleccionarConexion(modelPaginaReg.CODCONEXION);

                    if (paginaConexion != null)
                    {
                        // Each entity starts without a bank list. The first request sends null,
                        // and later requests send back the list that the first response returned.
                        _bancoLista = null;

                        foreach (var prestacionItem in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            totalProcesado++;
                            // Integer percentage of all items, not just this entity's. With 250
                            // items, item 100 gives 40, item 200 gives 80 and item 250 gives 100.
                            cantidad = (totalProcesado * 100) / _totalRegistros;
                            // Writes progress only on the first item, on every hundredth item and
                            // on the last one, which keeps status writes to a few per run.
                            if (totalProcesado == 1 || totalProcesado % 100 == 0 || totalProcesado == _totalRegistros)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando prestación {1}.", _mensajeGeneral, prestacionItem.CODPRESTACION), cantidad);

                            var pagoOTRequest = new PagoOTRequest { CodPrestacion = prestacionItem.CODPRESTACION, BancoLista = _bancoLista, EsReporte = esReporte, UsuarioGalbedex = _usuarioGALBEDEX };

                            // The HTTP call returns the item together with its beneficiaries and
                            // bank list, which ConstruirDetallePagoPrestacion and
                            // ObtenerCodSuperBancaria then use.
                            var prestacionOTItem = _prestacionEconomicaPrc.ClienteHttpPrestaciones<PagoPrestacionOTItem, PagoOTRequest>(uriPagoOT, pagoOTRequest, paginaConexion);

                            // The bank list is taken from the response before the detail is built,
                            // so ObtenerCodSuperBancaria can resolve bank codes even for the first
                            // item of an entity.
                            if (_bancoLista == null) _bancoLista = prestacionOTItem.BancoLista;

                            ConstruirDetallePagoPrestacion(prestacionOTItem, pagoPrestacion);
                        }
                    }
                }
                else
                {
                    // Connects to the entity's own database through UtilHGPrc.ObtenerMotor.
                    var paginaMotorBD = UtilHGPrc.ObtenerMotor(Motor, codEntidad, true, "");
                    // This local helper shadows the field of the same name; it is bound to the
                    // entity's connection and disposed when the entity's items are done.
                    using (var _prestacionOTPrc = new PrestacionOTPrc(paginaMotorBD))
                    {
                        _bancoLista = null;

                        foreach (var prestacionItem in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            // On this path progress is counted only when esReporte is false,
                            // whereas the API path always counts.
                            if (!esReporte)
                            {
                                totalProcesado++;
                                cantidad = (totalProcesado * 100) / _totalRegistros;
                                if (totalProcesado == 1 || totalProcesado % 100 == 0 || totalProcesado == _totalRegistros)
                                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando prestación {1}.", _mensajeGeneral, prestacionItem.CODPRESTACION), cantidad);
                            }

                            // Each item is handled by GestionarPagoOT on the entity database, with
                            // the same user, cached bank list and report flag as the HTTP request.
                            var prestacionOTItem = _prestacionOTPrc.GestionarPagoOT(prestacionItem.CODPRESTACION, _usuarioGALBEDEX, _bancoLista, esReporte);

                            if (_bancoLista == null) _bancoLista = prestacionOTItem.BancoLista;

                            ConstruirDetallePagoPrestacion(prestacionOTItem, pagoPrestacion);
                        }
                    }
                }
            }

            // The total is written after all entities. The line and distribution amounts use the
            // first, and only, entry created earlier.
            pagoPrestacion.GROSS_AMT = this._total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = this._total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = this._total.ToString();
        }

        /// <summary>
        /// Undoes the per-item payment marks for every item in the list, entity by entity, using
        /// the same API or local-database choice as ConstruirDetallePagos.
        /// </summary>
        private void ReversarDetallePagos(List<PagoPresOT_MFM> prestacionLista)
        {
            int totalProcesado = 0;
            int cantidad = 0;

            var entidadPaginaLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct();
            // The reversal endpoint comes from configuration entry APICRO_REVPAGOT.
            var uriPago = Motor.LeerConfiguracion2EF("APICRO_REVPAGOT", "");
            foreach (var codEntidad in entidadPaginaLista)
            {
                var modelPaginaReg = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);

                // API entities without a connection are again passed over, so their items receive
                // no reversal call.
                if (modelPaginaReg != null && modelPaginaReg.USARAPI == "S")
                {
                    var paginaConexion = _prestacionEconomicaPrc.SeleccionarConexion(modelPaginaReg.CODCONEXION);

                    if (paginaConexion != null)
                    {
                        foreach (var prestacionItem in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            totalProcesado++;
                            cantidad = (totalProcesado * 100) / _totalRegistros;
                            if (totalProcesado == 1 || totalProcesado % 100 == 0 || totalProcesado == _totalRegistros)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando prestación {1}.", _mensajeGeneral, prestacionItem.CODPRESTACION), cantidad);

                            var pagoOTRequest = new PagoOTRequest { CodPrestacion = prestacionItem.CODPRESTACION, UsuarioGalbedex = _usuarioGALBEDEX };

                            // Each item is reversed with its code and the run user; the response
                            // is not inspected, so only an exception stops the loop.
                            var prestacionOTItem = _prestacionEconomicaPrc.ClienteHttpPrestaciones<PagoPrestacionItem, PagoOTRequest>(uriPago, pagoOTRequest, paginaConexion);
                        }
                    }
                }
                else
                {
                    // Local-database entities are reversed item by item through
                    // GestionarRevesarPagoOT, without progress messages.
                    var paginaMotorBD = UtilHGPrc.ObtenerMotor(Motor, codEntidad, true, "");
                    using (var _prestacionOTPrc = new PrestacionOTPrc(paginaMotorBD))
                    {
                        foreach (var prestacionItem in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            _prestacionOTPrc.GestionarRevesarPagoOT(prestacionItem.CODPRESTACION, _usuarioGALBEDEX);
                        }
                    }
                }
            }
        }

        private void ConstruirDetallePagoPrestacion(PagoPrestacionOTItem pagoPrestacionOTItem, PagoPrestacion pagoPrestacion, PrestacionOTPrc prestacionOTPrc)
        {
            var prestacionOTDescri = $"Código={pagoPrestacionOTItem.PrestacionOT_VPE.CODPRESTACION}, Empleado={pagoPrestacionOTItem.PrestacionOT_VPE.CODEMPLEADO}";
            var beneficiarioDescri = "";

            int beneficiarioCantidad = 0;
            int acumulado = 0;

            try
            {
                if (pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG == null || pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG <= 0) throw new ApplicationException("No se puede reportar una prestación sin valor");
                if (prestacionOTPrc.EsSancionMora(pagoPrestacionOTItem.PrestacionOT_VPE.CODTIPOTRAMITE) && (pagoPrestacionOTItem.PrestacionOT_VPE.FECHAMAXIMOPAGOFOMAG == null || pagoPrestacionOTItem.PrestacionOT_VPE.FECHAMAXIMOPAGOFOMAG.Value < DateTime.Now))
                    throw new ApplicationException("No se puede reportar el pago debido a que la fecha máxima ya se ha superado, debe volver a liquidar la sanción con una nueva fecha máxima");
                if (pagoPrestacionOTItem.BeneficiarioLista.Any())
                {
                    if (pagoPrestacionOTItem.BeneficiarioLista == null || !pagoPrestacionOTItem.BeneficiarioLista.Any()) throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");

                    foreach (var item in pagoPrestacionOTItem.BeneficiarioLista)
                    {
                        beneficiarioCantidad++;

                        beneficiarioDescri = $"Código={item.CODPRESTACIONOTBENEFICIARIO}, Documento={item.NUMDOCUMENTO}";

                        if (item.PORCENTAJEPAGO == null || item.PORCENTAJEPAGO <= 0) throw new ApplicationException("No se puede reportar una prestación a un beneficiario que no tiene un porcentaje definido");
                        this._valor = Convert.ToInt32(pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG.Value * (item.PORCENTAJEPAGO.Value / 100));
                        acumulado = acumulado + _valor;
                        if (beneficiarioCantidad == pagoPrestacionOTItem.BeneficiarioLista.Count)
                        {
                            var diferencia = Convert.ToInt32(pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG.Value) - acumulado;
                            if ((diferencia > 0 && diferencia <= 10) || (diferencia < 0 && diferencia >= -10)) this._valor = this._valor + diferencia;
                        }
                        if (this._valor <= 0) throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                        pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Humano.PE.Modelo.PeopleSoft.Dispersion
                        {
                            FI_CONS_TERCERO = (++_conTercero).ToString(),
                            NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", item.CODTIPODOCUMENTO.ToString("#0"), true),
                            NATIONAL_ID = ReemplazarNoAlfanumericos( item.NUMDOCUMENTO),
                            BNK_ID_NBR = ObtenerCodSuperBancaria(item.CODBANCO.GetValueOrDefault()),
                            BRANCH_NAME = ValorAlias("PAGOTCAM", "DET_BRANCH_NAME"),
                            FI_ID_PAGO_ARCH_EX = ValorAlias("PAGOTCAM", "DET_FI_ID_PAGO_ARCH_EX"),                            
                            BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", item.CODCUENTATIPO, true),
                            BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(item.NUMCUENTA),
                            MONETARY_AMOUNT = _valor.ToString(),
                            ADDRESS1 = ValorAlias("PAGOTCAM", "DET_ADDRESS1"),
                            ADDRESS2 = ValorAlias("PAGOTCAM", "DET_ADDRESS2"),
                            ADDRESS3 = ValorAlias("PAGOTCAM", "DET_ADDRESS3")
                        });
                        this._total = this._total + _valor;
                    }
                }
                else
                {
                    beneficiarioDescri = "";
                    this._valor = Convert.ToInt32(pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG.Value);
                    if (this._valor <= 0) throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                    pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Humano.PE.Modelo.PeopleSoft.Dispersion
                    {
                        FI_CONS_TERCERO = (++_conTercero).ToString(),
                        NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoPrestacionOTItem.PrestacionInfo_MPE.CODTIPODOCUMENTO.ToString("#0"), true),
                        NATIONAL_ID = ReemplazarNoAlfanumericos(pagoPrestacionOTItem.PrestacionInfo_MPE.NUMDOCUMENTO),
                        BNK_ID_NBR = ObtenerCodSuperBancaria(pagoPrestacionOTItem.PrestacionOT_VPE.CODBANCO.GetValueOrDefault()),
                        BRANCH_NAME = ValorAlias("PAGOTCAM", "DET_BRANCH_NAME"),
                        FI_ID_PAGO_ARCH_EX = ValorAlias("PAGOTCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                        BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", pagoPrestacionOTItem.PrestacionOT_VPE.CODCUENTATIPO, true),
                        BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos( pagoPrestacionOTItem.PrestacionOT_VPE.NUMCUENTA),
                        MONETARY_AMOUNT = this._valor.ToString(),
                        DESCR254 = ReemplazarNoAlfanumericos(pagoPrestacionOTItem.PrestacionOT_VPE.SOLICITANTE),
                        ADDRESS1 = ValorAlias("PAGOTCAM", "DET_ADDRESS1"),
                        ADDRESS2 = ValorAlias("PAGOTCAM", "DET_ADDRESS2"),
                        ADDRESS3 = ValorAlias("PAGOTCAM", "DET_ADDRESS3")
                    });
                    this._total = this._total + this._valor;
                }
            }
            catch (Exception ex)
            {
                string strMensajeOriginal = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException($"Error: Prestación({prestacionOTDescri})" + (!string.IsNullOrEmpty(beneficiarioDescri) ? $" Beneficiario({beneficiarioDescri})" : "") + $" Mensaje={strMensajeOriginal}");
            }
        }

        /// <summary>
        /// Turns one item into dispersion entries and adds each amount to _total. Any error is
        /// rethrown as ApplicationException naming the item and, when one was being processed, the
        /// beneficiary, so Ejecutar can report exactly which record failed.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(PagoPrestacionOTItem pagoPrestacionOTItem, PagoPrestacion pagoPrestacion)
        {
            var prestacionOTDescri = $"Código={pagoPrestacionOTItem.PrestacionOT_VPE.CODPRESTACION}, Empleado={pagoPrestacionOTItem.PrestacionOT_VPE.CODEMPLEADO}";
            var beneficiarioDescri = "";

            int beneficiarioCantidad = 0;
            int acumulado = 0;

            try
            {
                // The item must carry a positive VALORFOMAG, because every amount below is derived
                // from it.
                if (pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG == null || pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG <= 0) throw new ApplicationException("No se puede reportar una prestación sin valor");
                // Items with beneficiaries split the amount among them; otherwise the whole amount
                // goes to the payee recorded on the item itself.
                if (pagoPrestacionOTItem.BeneficiarioLista.Any())
                {
                    if (pagoPrestacionOTItem.BeneficiarioLista == null || !pagoPrestacionOTItem.BeneficiarioLista.Any()) throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");

                    foreach (var item in pagoPrestacionOTItem.BeneficiarioLista)
                    {
                        beneficiarioCantidad++;

                        beneficiarioDescri = $"Código={item.CODPRESTACIONOTBENEFICIARIO}, Documento={item.NUMDOCUMENTO}";

                        // Every beneficiary needs a positive percentage; the first one without it
                        // stops the whole item.
                        if (item.PORCENTAJEPAGO == null || item.PORCENTAJEPAGO <= 0) throw new ApplicationException("No se puede reportar una prestación a un beneficiario que no tiene un porcentaje definido");
                        // Each share is VALORFOMAG times the percentage over 100, rounded by
                        // Convert.ToInt32. For 999 split 40, 30 and 30 percent, the shares are
                        // 399.6, 299.7 and 299.7, which round to 400, 300 and 300, so acumulado
                        // ends at 1000.
                        this._valor = Convert.ToInt32(pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG.Value * (item.PORCENTAJEPAGO.Value / 100));
                        acumulado = acumulado + _valor;
                        if (beneficiarioCantidad == pagoPrestacionOTItem.BeneficiarioLista.Count)
                        {
                            // On the last beneficiary the rounding gap is pushed onto that share
                            // when it lies between -10 and 10. In the example the gap is 999 -
                            // 1000 = -1, so the last share becomes 299 and the shares add up to
                            // 999. A larger gap is left as is.
                            var diferencia = Convert.ToInt32(pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG.Value) - acumulado;
                            if ((diferencia > 0 && diferencia <= 10) || (diferencia < 0 && diferencia >= -10)) this._valor = this._valor + diferencia;
                        }
                        // Every share must stay positive after rounding and adjustment.
                        if (this._valor <= 0) throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                        pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Humano.PE.Modelo.PeopleSoft.Dispersion
                        {
                            FI_CONS_TERCERO = (++_conTercero).ToString(),
                            NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", item.CODTIPODOCUMENTO.ToString("#0"), true),
                            NATIONAL_ID = ReemplazarNoAlfanumericos(item.NUMDOCUMENTO),
                            BNK_ID_NBR = ObtenerCodSuperBancaria(item.CODBANCO.GetValueOrDefault()),
                            BRANCH_NAME = ValorAlias("PAGOTCAM", "DET_BRANCH_NAME"),
                            FI_ID_PAGO_ARCH_EX = ValorAlias("PAGOTCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                            BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", item.CODCUENTATIPO, true),
                            BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(item.NUMCUENTA),
                            MONETARY_AMOUNT = _valor.ToString(),
                            ADDRESS1 = ValorAlias("PAGOTCAM", "DET_ADDRESS1"),
                            ADDRESS2 = ValorAlias("PAGOTCAM", "DET_ADDRESS2"),
                            ADDRESS3 = ValorAlias("PAGOTCAM", "DET_ADDRESS3")
                        });
                        this._total = this._total + _valor;
                    }
                }
                else
                {
                    // Single-payee case: identity data comes from PrestacionInfo_MPE, account data
                    // from PrestacionOT_VPE, and the whole VALORFOMAG, rounded, is paid.
                    beneficiarioDescri = "";
                    this._valor = Convert.ToInt32(pagoPrestacionOTItem.PrestacionOT_VPE.VALORFOMAG.Value);
                    if (this._valor <= 0) throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                    pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Humano.PE.Modelo.PeopleSoft.Dispersion
                    {
                        FI_CONS_TERCERO = (++_conTercero).ToString(),
                        NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoPrestacionOTItem.PrestacionInfo_MPE.CODTIPODOCUMENTO.ToString("#0"), true),
                        NATIONAL_ID = ReemplazarNoAlfanumericos(pagoPrestacionOTItem.PrestacionInfo_MPE.NUMDOCUMENTO),
                        BNK_ID_NBR = ObtenerCodSuperBancaria(pagoPrestacionOTItem.PrestacionOT_VPE.CODBANCO.GetValueOrDefault()),
                        BRANCH_NAME = ValorAlias("PAGOTCAM", "DET_BRANCH_NAME"),
                        FI_ID_PAGO_ARCH_EX = ValorAlias("PAGOTCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                        BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", pagoPrestacionOTItem.PrestacionOT_VPE.CODCUENTATIPO, true),
                        BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(pagoPrestacionOTItem.PrestacionOT_VPE.NUMCUENTA),
                        MONETARY_AMOUNT = this._valor.ToString(),
                        DESCR254 = ReemplazarNoAlfanumericos(pagoPrestacionOTItem.PrestacionOT_VPE.SOLICITANTE),
                        ADDRESS1 = ValorAlias("PAGOTCAM", "DET_ADDRESS1"),
                        ADDRESS2 = ValorAlias("PAGOTCAM", "DET_ADDRESS2"),
                        ADDRESS3 = ValorAlias("PAGOTCAM", "DET_ADDRESS3")
                    });
                    this._total = this._total + this._valor;
                }
            }
            catch (Exception ex)
            {
                // The message of the original error becomes the Mensaje part of the rethrown
                // ApplicationException.
                string strMensajeOriginal = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException($"Error: Prestación({prestacionOTDescri})" + (!string.IsNullOrEmpty(beneficiarioDescri) ? $" Beneficiario({beneficiarioDescri})" : "") + $" Mensaje={strMensajeOriginal}");
            }
        }

        /// <summary>
        /// Returns CODSALIDA of the first row matching both codes. When there is no match, or the
        /// list was never loaded, it returns an empty string unless validarExistencia is true, in
        /// which case it throws ApplicationException.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
            {
                if (validarExistencia == false) return string.Empty;
                throw new ApplicationException("No se pudo resolver la homologación: Alias=" + codAliasNumero + ", Entrada=" + codEntrada);
            }
            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Maps a bank code to its output value in two steps: first to CODSUPERBANCARIA through the
        /// current _bancoLista, then through the PAGPENCAM lookup under "CODSUPBAN-" plus that
        /// code.
        /// </summary>
        private string ObtenerCodSuperBancaria(decimal codBanco)
        {
            // Requires the bank list of the current entity. If the list is null or the bank is not
            // in it, the message below is thrown.
            if (_bancoLista != null && _bancoLista.Any(x => x.CODBANCO == codBanco))
            {
                var codSuperBancaria = _bancoLista.FirstOrDefault(x => x.CODBANCO == codBanco).CODSUPERBANCARIA;
                // A bank present in the list but with a blank code throws, naming the bank.
                if (string.IsNullOrWhiteSpace(codSuperBancaria)) throw new ApplicationException(string.Format("No fue posible cargar el código de superbancaria del banco {0}", codBanco));
                // An unmapped code yields an empty string here, because validarExistencia is left
                // at its default.
                return ValorAlias("PAGPENCAM", "CODSUPBAN-" + codSuperBancaria);
            }
            throw new ApplicationException("No fue posible cargar la lista de bancos");
        }

        /// <summary>
        /// Null becomes an empty string. Lower and upper ñ and the acute vowels are replaced by
        /// their plain letters, then everything except ASCII letters, digits and whitespace is
        /// removed; "Peña-Gómez 12" becomes "PenaGomez 12".
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            valor = (valor ?? "").Replace("ñ", "n").Replace("Ñ", "N")
                         .Replace("á", "a").Replace("Á", "A")
                         .Replace("é", "e").Replace("É", "E")
                         .Replace("í", "i").Replace("Í", "I")
                         .Replace("ó", "o").Replace("Ó", "O")
                         .Replace("ú", "u").Replace("Ú", "U");

            // Characters not replaced above, such as ü or punctuation, are dropped by this
            // pattern.
            valor = System.Text.RegularExpressions.Regex.Replace(valor, @"[^a-zA-Z0-9\s]", string.Empty);

            return valor;
        }

        /// <summary>
        /// Returns the remote answer, or a synthetic answer with ESTADO "0" depending on the
        /// configuration entry read below.
        /// </summary>
        private RespuestaPagoPrestacion EnviarAPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            RespuestaPagoPrestacion respuesta = null;

            // Entry CONFIGRTAPEOPLE defaults to "S". Only "S" makes the real remote call; any
            // other value skips the call and reports acceptance with ESTADO "0".
            var pruebaActiva = Motor.LeerConfiguracion2EF("CONFIGRTAPEOPLE", "S");
            if (pruebaActiva == "S")
                respuesta = AsyncUtil.RunSync(() => InteroperabilidadPeopleSoft(pagoPrestacion));
            else
                respuesta = new RespuestaPagoPrestacion
                {
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion
                    {
                        ESTADO = "0"
                    }
                };

            return respuesta;
        }

        /// <summary>
        /// Never throws. Errors while reading configuration or while calling the client are
        /// returned as ESTADO "-1" with the message in DESCRIPCION, which Ejecutar treats as a
        /// rejection and reverses.
        /// </summary>
        private async Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            string peopleSoftUrl;
            string peopleSoftUriPagosMasivos;
            PollyConfig pollyConfig;

            try
            {
                // The base URL, the endpoint path and the two numeric client settings are read
                // from the application settings. A non-numeric value for the numbers makes
                // Convert.ToInt32 throw, which becomes the "-1" answer below.
                peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriPagosPrestacion"];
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
                // The client is built for each call with the base URL and the numeric settings,
                // and the voucher is posted to the configured endpoint.
                var cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
                var respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos, null);
                return respuesta;
            }
            catch (Exception ex)
            {
                // Any client exception, including a failed or timed-out request, is reduced to its
                // formatted message in a "-1" answer.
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
    }
}
