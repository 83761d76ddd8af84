/*
 * Builds a payment report for an auxilios schedule, sends it to an external payment service and,
 * if the service rejects it or anything fails, reverses the per-benefit payment assignments.
 * Ejecutar drives the run: it validates the schedule, marks it Procesando, loads its rows, and has
 * ConstruirModeloPago fill a PagoPrestacion from alias lookups and per-row payment data. The
 * service's ESTADO decides whether the schedule is recorded as reported or reversed. Instance
 * fields carry state between steps: the validated schedule, the alias and bank lists, and running
 * counters and totals. ValidacionesCronograma must therefore run before the model is built.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.FM.Proceso
{
    public class PagoAuxiliosPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Status writer for the running process; every progress, end and error message goes
        /// through EstadoSet with codes "P", "T" or "E".
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc = null;
        private AuxiliosPrc _auxiliosPrc = null;
        private CronogramaBD _cronogramaBD = null;
        /// <summary>
        /// Filled by ValidacionesCronograma and read when beneficiary lines are built to compare
        /// payment types, so beneficiary rows need validation to have run first.
        /// </summary>
        private Cronograma_MFM _cronograma = null;
        /// <summary>
        /// Process id set by Inicializar; it keys every EstadoSet call.
        /// </summary>
        private long _codProceso;
        /// <summary>
        /// Schedule code; it also becomes the report's INVOICE_ID.
        /// </summary>
        private string _codCronogramaTexto;
        /// <summary>
        /// User passed to ActualizarAsignarPagoAuxilios once the report is accepted.
        /// </summary>
        private string _usuario = null;
        /// <summary>
        /// Prefix for status messages, set only in Ejecutar; report mode skips the progress
        /// messages that read it.
        /// </summary>
        private string _mensajeGeneral = null;
        /// <summary>
        /// Row count set by ConstruirModeloPago; it is the divisor for progress percentages in both
        /// building and reversal, and the early return for an empty list keeps it above zero there.
        /// </summary>
        private int _totalRegistros = 0;
        /// <summary>
        /// Running sum of line amounts written into the report totals; only
        /// ConstruirDetallePagoPrestacion changes it and nothing here resets it, so it keeps
        /// growing across builds on the same instance.
        /// </summary>
        private long _total = 0;
        /// <summary>
        /// Amount of the line being built, already converted to a whole number.
        /// </summary>
        private int _valor = 0;
        /// <summary>
        /// Sequence for FI_CONS_TERCERO; it is incremented before use, so the first line gets "1",
        /// and like _total it is not reset here.
        /// </summary>
        private decimal _conTercero = 0;
        /// <summary>
        /// Homologation entries from the PAGAUXCAM, PEOPLESOFTTIPDOC and PEOPLESOFTTIPCUE groups,
        /// rebuilt by each ConstruirModeloPago call and searched by ValorAlias.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        /// <summary>
        /// Bank list taken from the first payment item and sent with later requests;
        /// ObtenerCodSuperBancaria depends on it holding each payee's bank.
        /// </summary>
        private List<Banco_MPE> _bancoLista = null;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc = null;
        /// <summary>
        /// All helpers share the caller's Motor; per-entity Motors are created later only for
        /// entities not served through an API.
        /// </summary>
        public PagoAuxiliosPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _auxiliosPrc = new AuxiliosPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
        }

        /// <summary>
        /// The helpers' Dispose methods are called only when disposing; the references are cleared
        /// in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._procesoEstadoPrc.Dispose();
                this._auxiliosPrc.Dispose();
                this._cronogramaBD.Dispose();
            }

            this._procesoEstadoPrc = null;
            this._auxiliosPrc = null;
            this._cronogramaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only the schedule code, leaving _codProceso, _usuario and _mensajeGeneral at their
        /// defaults; this fits a build with esReporte true, where no progress status is written.
        /// </summary>
        public void InicializarParaReporte(string codCronogramaTexto)
        {
            this._codCronogramaTexto = codCronogramaTexto;
        }

        /// <summary>
        /// Parameter 0 is the schedule code and 1 the user; the casts throw InvalidCastException if
        /// a stored value is a non-null non-string.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            this._codProceso = codProceso;
            this._codCronogramaTexto = (string)parametros.ValorParametro(0);
            this._usuario = (string)parametros.ValorParametro(1);
        }

        /// <summary>
        /// The argument is ignored and the parameterless overload runs.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        /// <summary>
        /// One full run; statuses go from "P" to "T" on success or an empty schedule, and to "E" on
        /// rejection or any exception.
        /// </summary>
        public void Ejecutar()
        {
            // Set only after this run has marked the schedule Procesando, so the finally block
            // releases only a lock this run took; if validation fails because another process
            // holds the lock, its state is left alone.
            bool esBloqueado = false;
            // Stays null until rows are loaded; the catch blocks reverse only a non-empty list,
            // and it is set back to null once the service accepts.
            List<PagoAuxilios_MFM> asignadoLista = null;
            try
            {
                _mensajeGeneral = $"Pago Prestaciones: CodCronograma = {this._codCronogramaTexto}";
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".");

                // Throws ApplicationException for a missing schedule, wrong schedule type, no
                // payment type or a schedule already Procesando; none of these has locked anything
                // yet.
                ValidacionesCronograma();
                _cronogramaBD.ActualizarEstadoCronograma(this._codCronogramaTexto, EnumEstadoCronogramaFM.Procesando);
                esBloqueado = true;
                // Taken once so that the header's payment and accounting dates match the reported
                // date stored afterwards.
                DateTime cronogramaFecha = DateTime.Now;
                PagoPrestacion pagoPrestacion = new PagoPrestacion();
                asignadoLista = CargarParaPagoAuxilioLista(this._codCronogramaTexto);
                if (asignadoLista == null || !asignadoLista.Any())
                {
                    // Ends as "T" with 100%; the finally block still moves the schedule to
                    // Procesado.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones para reportar asociadas al cronograma " + this._codCronogramaTexto + ". Proceso Terminado.", 100);
                    return;
                }
                // The ref argument is replaced by the header object built inside, so the empty
                // instance created above is discarded.
                ConstruirModeloPago(asignadoLista, ref pagoPrestacion, cronogramaFecha);
                RespuestaPagoPrestacion response = EnviarAPeopleSoft(pagoPrestacion);
                if (response == null)
                    throw new ApplicationException("La respuesta recibida por la entidad es nula.");
                // "0" means accepted; anything else, including the "-1" that
                // InteroperabilidadPeopleSoft builds when configuration or the call fails, goes to
                // reversal.
                if (response.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral +". Finalizando proceso.", 99);
                    // Runs only after the external service has accepted the report. The list is
                    // cleared so that an error from here on does not reverse recorded payments.
                    asignadoLista = null;
                    // Records the accepted assignment with the codes "P" and "C" and the run's
                    // user, then stores the captured date as the reported date.
                    _cronogramaBD.ActualizarAsignarPagoAuxilios(this._codCronogramaTexto, "P", "C", _usuario);
                    _cronogramaBD.ActualizarCronogramaFechaReportado(this._codCronogramaTexto, cronogramaFecha);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", $" Proceso Terminado. Se procesaron { this._totalRegistros } prestaciones correspondientes al cronograma { this._codCronogramaTexto }. Respuesta: {response.ETY_COMPROBANTES_AP_RS.ESTADO } - Correcta la transacción.", 100);
                }
                else
                {
                    // A rejection by the service is not an exception: rows are reversed here and
                    // the service's code and description go into the "E" status.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Reversando proceso.", 99);
                    ReversarDetallePagos(asignadoLista);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", $" Proceso Terminado. Se procesaron { this._totalRegistros } prestaciones correspondientes al cronograma { this._codCronogramaTexto }. Respuesta: { response.ETY_COMPROBANTES_AP_RS.ESTADO } - { response.ETY_COMPROBANTES_AP_RS.DESCRIPCION }.", 100);
                }
            }
            catch (ApplicationException exa)
            {
                // Business and validation errors: loaded rows are reversed, and the exception
                // message is reported as is.
                try
                {
                    if (asignadoLista != null && asignadoLista.Any())
                        ReversarDetallePagos(asignadoLista);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + exa.Message + ".", 100);
                }
                catch (Exception ex)
                {
                    // Reversal itself failed; that error is logged, and both messages are reported
                    // together.
                    string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + exa.Message + ". Reversando: " + msg + ".", 100);
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged before being reported, after reversing any loaded
                // rows.
                try
                {
                    if (asignadoLista != null && asignadoLista.Any())
                        ReversarDetallePagos(asignadoLista);
                    string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + msg + ".", 100);
                }
                catch (Exception exr)
                {
                    // Both the original and the reversal exception are logged, and the status
                    // shows both messages.
                    string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    string msgR = UtilHGPrc.ObtenerCadenaMensajeException(exr);
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(exr);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + msg + ". Reversando: " + msgR, 100);
                }
            }
            finally
            {
                // Runs on success, rejection and error alike, so a locked schedule always ends as
                // Procesado and never returns to its earlier state.
                if (esBloqueado)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(this._codCronogramaTexto, EnumEstadoCronogramaFM.Procesado);
                }
            }
        }

        /// <summary>
        /// Checks run in order: existence, auxilios type, payment type present, not locked; the
        /// first failure throws, and the loaded schedule is kept in _cronograma.
        /// </summary>
        public Cronograma_MFM ValidacionesCronograma()
        {
            _cronograma = this._cronogramaBD.Seleccionar(this._codCronogramaTexto);
            if (_cronograma == null)
                throw new ApplicationException("No se encontro el cronograma " + this._codCronogramaTexto);
            if (_cronograma.CODTIPOCRONOGRAMA != (decimal)EnumTipoCronogramaFM.Auxilios)
                throw new ApplicationException("Solo es válido para cronogramas de auxilios");
            if (!_cronograma.CODTIPOPAGOAUXILIO.HasValue)
                throw new ApplicationException("El cronograma No tiene un tipo de pago asociado");
            if (_cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Procesando)
                throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
            return _cronograma;
        }

        public List<PagoAuxilios_MFM> CargarParaPagoAuxilioLista(string codCronogramaTexto)
        {
            List<PagoAuxilios_MFM> pagoLista = this._cronogramaBD.CargarParaPagoAuxilioLista(codCronogramaTexto);
            return pagoLista;
        }

        /// <summary>
        /// Alias groups load first because every ValorAlias call reads them; the invoice and
        /// distribution lines must exist before the detail step, which writes the final total into
        /// their first entries. A missing group adds nothing, and non-strict lookups then yield
        /// empty strings.
        /// </summary>
        public void ConstruirModeloPago(List<PagoAuxilios_MFM> asignadoLista, ref PagoPrestacion pagoPrestacion, DateTime cronogramaFecha, bool esReporte = false)
        {
            _totalRegistros = asignadoLista.Count;
            var _aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
            this._aliasLista = new List<AliasNumeroDet_MFM>();
            List<AliasNumeroDet_MFM> lst = _aliasNumeroDetPrc.SeleccionarLista("PAGAUXCAM");
            if (lst != null && lst.Any())
                this._aliasLista.AddRange(lst);
            lst = _aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
            if (lst != null && lst.Any())
                this._aliasLista.AddRange(lst);
            lst = _aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
            if (lst != null && lst.Any())
                this._aliasLista.AddRange(lst);
            pagoPrestacion = ConstruirCabecera(cronogramaFecha, this._codCronogramaTexto);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);
            ConstruirDetallePagos(asignadoLista, pagoPrestacion, esReporte);
        }

        /// <summary>
        /// GROSS_AMT starts at "0" and is overwritten with the sum after the detail lines; dates
        /// use the yyyy-MM-dd format.
        /// </summary>
        private PagoPrestacion ConstruirCabecera(DateTime cronogramaFecha, string codCronogramaTexto)
        {
            PagoPrestacion pagoPrestacion = new PagoPrestacion()
            {
                BUSINESS_UNIT = ValorAlias("PAGAUXCAM", "ENC_BUSINESS_UNIT"),
                VCHR_BLD_KEY_N2 = ValorAlias("PAGAUXCAM", "ENC_VCHR_BLD_KEY_N2"),
                VOUCHER_ID = ValorAlias("PAGAUXCAM", "ENC_VOUCHER_ID"),
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ORIGIN = ValorAlias("PAGAUXCAM", "ENC_ORIGIN"),
                TAX_EXEMPT = ValorAlias("PAGAUXCAM", "ENC_TAX_EXEMPT"),
                MATCH_ACTION = ValorAlias("PAGAUXCAM", "ENC_MATCH_ACTION"),
                VCHR_SRC = ValorAlias("PAGAUXCAM", "ENC_VCHR_SRC"),
                VAT_CALC_TYPE = ValorAlias("PAGAUXCAM", "ENC_VAT_CALC_TYPE"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0",
                VAT_ENTRD_AMT = ValorAlias("PAGAUXCAM", "ENC_VAT_ENTRD_AMT"),
                VENDOR_ID = ValorAlias("PAGAUXCAM", "ENC_VENDOR_ID"),
                DESCR254_MIXED = ValorAlias("PAGAUXCAM", "ENC_DESCR254_MIXED"),
                BUSINESS_UNIT_PO = ValorAlias("PAGAUXCAM", "ENC_BUSINESS_UNIT_PO"),
                PO_ID = ValorAlias("PAGAUXCAM", "ENC_PO_ID"),
                DST_CNTRL_ID = ValorAlias("PAGAUXCAM", "ENC_DST_CNTRL_ID"),
                INVOICE_ID = codCronogramaTexto
            };
            return pagoPrestacion;
        }

        /// <summary>
        /// A single invoice line whose amount placeholder is replaced by the total at the end of
        /// ConstruirDetallePagos.
        /// </summary>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea()
            {
                LIN_STG = new List<Linea>
                {
                    new Linea()
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGAUXCAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias("PAGAUXCAM", "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        /// <summary>
        /// tipo is fixed, so the keys read are, for example, "DIS_NA_ACCOUNT" and "DIS_NA_DEPTID".
        /// </summary>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion)
        {
            var tipo = "NA";
            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion()
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion()
                    {
                        VOUCHER_LINE_NUM   = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM   = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL   = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_BUSINESS_UNIT_GL"),
                        ACCOUNT            = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_ACCOUNT"),
                        CHARTFIELD2        = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_CHARTFIELD2"),
                        MERCHANDISE_AMT    = "0",
                        CHARTFIELD1        = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_CHARTFIELD1"),
                        CHARTFIELD3        = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_CHARTFIELD3"),
                        DEPTID             = ValorAlias("PAGAUXCAM", $"DIS_{tipo}_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// All payment fields come from PAGAUXCAM without strict checking, so a missing entry
        /// becomes an empty string.
        /// </summary>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_PAGO = new DetallePago()
            {
                PYM_STG = new List<Pago>
                {
                    new Pago()
                    {
                        PYMNT_CNT            = ValorAlias("PAGAUXCAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD         = ValorAlias("PAGAUXCAM", "PAG_PYMNT_METHOD"),
                        BANK_CD              = ValorAlias("PAGAUXCAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY        = ValorAlias("PAGAUXCAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION   = ValorAlias("PAGAUXCAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD       = ValorAlias("PAGAUXCAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO          = ValorAlias("PAGAUXCAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR         = ValorAlias("PAGAUXCAM", "PAG_REMIT_VENDOR")
                    }
                }
            };
        }

        /// <summary>
        /// Rows are handled one entity at a time: through the entity's HTTP endpoint when USARAPI
        /// is "S" and a connection is found, otherwise through a Motor for that entity. Each row
        /// adds one dispersion line, and the header and line totals are set at the end.
        /// </summary>
        private void ConstruirDetallePagos(List<PagoAuxilios_MFM> prestacionLista, PagoPrestacion pagoPrestacion, bool esReporte = false)
        {
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>()
            };
            var distinct = prestacionLista.Select(x => x.CODENTIDAD).Distinct();
            PagoAuxilioItem pagoAuxilioItem;
            Motor motor; Entidad_MH ent;
            // cur counts rows across all entities so that progress spans the whole list.
            int porc = 0; int cur = 0;

            string nombreUriPagoAuxilio = "PAGO_AUX_APIURI";
            // Read before the loop, so a missing URL aborts the build even when no entity uses the
            // API.
            string urlPagoAuxilio = Motor.LeerConfiguracion2EF(nombreUriPagoAuxilio, "");
            if (string.IsNullOrWhiteSpace(urlPagoAuxilio))
                throw new ApplicationException("No se ha configurado la URL para Asignar Pago: " + nombreUriPagoAuxilio);

            foreach (var codEntidad in distinct)
            {
                // The entity list is requested again for each distinct entity, and the first match
                // is used.
                ent = this._prestacionEconomicaPrc
                    .SeleccionarEntidadLista()
                    .FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                if (ent != null && ent.USARAPI == "S")
                {
                    Conexion_MH cone = this._prestacionEconomicaPrc.SeleccionarConexion(ent.CODCONEXION);
                    if (cone != null)
                    {
                        foreach (var axiliosPrestacion in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            if (!esReporte)
                            {
                                cur += 1;
                                // Integer percentage; for 250 rows, cur 100 gives 40 and cur 250
                                // gives 100. Status is written at the first row, every hundredth
                                // row and the last row.
                                porc = (cur * 100) / _totalRegistros;
                                if (cur == 1 || (cur % 100) == 0 || cur == _totalRegistros)
                                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Procesando prestación {axiliosPrestacion.CODPRESTACION}.", porc);
                            }
                            PagoAuxilioRequest parametros = new PagoAuxilioRequest()
                            {
                                CodPrestacion = axiliosPrestacion.CODPRESTACION,
                                CodAuxilioBeneficiario = axiliosPrestacion.CODAUXILIOBENEFICIARIO,
                                BancoLista = this._bancoLista,
                                EsReporte = esReporte,
                            };
                            // The current bank list and the report flag go with each request; the
                            // first response supplies the list if none is held yet.
                            pagoAuxilioItem = this._prestacionEconomicaPrc.ClienteHttpPrestaciones<PagoAuxilioItem, PagoAuxilioRequest>(
                                urlPagoAuxilio, parametros, cone);
                            if (this._bancoLista == null)
                                this._bancoLista = pagoAuxilioItem.BancoLista;
                            // A missing VALOR counts as zero and stops the whole build with the
                            // prestación named; negative values pass this check but are rejected
                            // in ConstruirDetallePagoPrestacion.
                            decimal valor = axiliosPrestacion.VALOR ?? 0;
                            if (valor == 0)
                                throw new ApplicationException($"La prestación no tiene el factor: FVALORTOTAL liquidado. Prestación: {axiliosPrestacion.CODPRESTACION}");
                            ConstruirDetallePagoPrestacion(pagoAuxilioItem, pagoPrestacion, valor, axiliosPrestacion.CODAUXILIOBENEFICIARIO);
                        }
                    }
                }
                else
                {
                    motor = UtilHGPrc.ObtenerMotor(Motor, codEntidad, true, "");
                    // Each locally handled entity starts without a bank list and keeps the list
                    // returned for its first row.
                    this._bancoLista = null;
                    // The per-entity helper is disposed when that entity's rows are done,
                    // including when a row throws.
                    using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(motor))
                    {
                        foreach (var axiliosPrestacion in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            if (!esReporte)
                            {
                                cur += 1;
                                porc = (cur * 100) / _totalRegistros;
                                if (cur == 1 || (cur % 100) == 0 || cur == _totalRegistros)
                                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Procesando prestación {axiliosPrestacion.CODPRESTACION}.", porc);
                            }

                            pagoAuxilioItem = auxiliosPrc.GestionarPagoAuxilio(
                                axiliosPrestacion.CODPRESTACION,
                                axiliosPrestacion.CODAUXILIOBENEFICIARIO,
                                this._bancoLista,
                                esReporte);
                            if (this._bancoLista == null)
                                this._bancoLista = pagoAuxilioItem.BancoLista;
                            decimal valor = axiliosPrestacion.VALOR ?? 0;
                            if (valor == 0)
                                throw new ApplicationException($"La prestación no tiene el factor: FVALORTOTAL liquidado. Prestación: {axiliosPrestacion.CODPRESTACION}");
                            ConstruirDetallePagoPrestacion(pagoAuxilioItem, pagoPrestacion, valor, axiliosPrestacion.CODAUXILIOBENEFICIARIO);
                        }
                    }
                }
            }
            // TOTALES
            pagoPrestacion.GROSS_AMT = _total.ToString();
            // The single invoice line and distribution line both carry the grand total, as does
            // GROSS_AMT.
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Mirrors the build's entity grouping and progress reporting to undo each row's payment
        /// assignment. The counter restarts at zero, so the percentage runs again from the start.
        /// </summary>
        private void ReversarDetallePagos(List<PagoAuxilios_MFM> prestacionLista)
        {
            var distinct = prestacionLista.Select(x => x.CODENTIDAD).Distinct();
            Motor motor; Entidad_MH ent;

            int porc = 0, cur = 0;
            string nombreUriPagoAuxilio = "REV_PAGAUX_APIURI";
            // A missing reversal URL throws before any row is reversed; in Ejecutar this lands in
            // the inner catch, which reports both errors.
            string urlPagoAuxilio = Motor.LeerConfiguracion2EF(nombreUriPagoAuxilio, "");
            if (string.IsNullOrWhiteSpace(urlPagoAuxilio))
                throw new ApplicationException("No se ha configurado la URL para Asignar Pago: " + nombreUriPagoAuxilio);

            foreach (var codEntidad in distinct)
            {
                ent = this._prestacionEconomicaPrc
                    .SeleccionarEntidadLista()
                    .FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                if (ent != null && ent.USARAPI == "S")
                {
                    Conexion_MH cone = this._prestacionEconomicaPrc.SeleccionarConexion(ent.CODCONEXION);
                    if (cone != null)
                    {
                        foreach (var auxiliosPrestacion in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            cur += 1;
                            porc = (cur * 100) / _totalRegistros;
                            if (cur == 1 || (cur % 100) == 0 || cur == _totalRegistros)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Reversando prestación {auxiliosPrestacion.CODPRESTACION}.", porc);
                            ReversarPagoAuxilioRequest parametros = new ReversarPagoAuxilioRequest()
                            {
                                CodPrestacion = auxiliosPrestacion.CODPRESTACION,
                                CodAuxilioBeneficiario = auxiliosPrestacion.CODAUXILIOBENEFICIARIO
                            };
                            // The response is not inspected; only an exception from the call stops
                            // the reversal.
                            this._prestacionEconomicaPrc
                                .ClienteHttpPrestaciones<ActualizarMensajePagoAuxilioResponse, ReversarPagoAuxilioRequest>(
                                    urlPagoAuxilio, parametros, cone);
                        }
                    }
                }
                else
                {
                    motor = UtilHGPrc.ObtenerMotor(Motor, codEntidad, true, "");
                    using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(motor))
                    {
                        foreach (var auxiliosPrestacion in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            cur += 1;
                            porc = (cur * 100) / _totalRegistros;
                            if (cur == 1 || (cur % 100) == 0 || cur == _totalRegistros)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Reversando prestación {auxiliosPrestacion.CODPRESTACION}.", porc);
                            auxiliosPrc.ReversarPagoAuxilios(auxiliosPrestacion.CODPRESTACION, auxiliosPrestacion.CODAUXILIOBENEFICIARIO);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one dispersion line and adds its amount to _total. Any failure, including the
        /// checks inside, is rethrown as an ApplicationException naming the prestación and, when
        /// known, the beneficiary.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(PagoAuxilioItem pagoAuxilioItem, PagoPrestacion pagoPrestacion, decimal valor, decimal codAuxilioBeneficiario)
        {
            string txtPrestacion = $"Código={pagoAuxilioItem.Auxilio.CODPRESTACION}, Empleado={pagoAuxilioItem.Prestacion.CODEMPLEADO}";
            string txtBeneficiario = "";
            try
            {
                if (valor <= 0)
                    throw new ApplicationException("No se puede reportar una prestación con valor menor o igual a cero");
                decimal codTipoDocumento; string nroDocumento; string nombre1; string nombre2;
                string apellido1; string apellido2; decimal codBanco; string codTipoCuenta; string nroCuenta;


                // A value of -1 takes payee data from PrestacionInfo and pays the full value; any
                // other value must match an entry in AuxilioBeneficiario.
                if (codAuxilioBeneficiario != decimal.MinusOne)
                {
                    var b = pagoAuxilioItem.AuxilioBeneficiario?.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
                    if (b == null)
                        throw new ApplicationException($"No existe el beneficiario con identificador ${codAuxilioBeneficiario}");
                    txtBeneficiario = $"Beneficiario={b.CODAUXILIOBENEFICIARIO}, Documento={b.NUMDOCUMENTO}";
                    if (b.PORCENTAJEPAGO == null)
                        throw new ApplicationException($"El beneficiario no tiene un porcentaje asociado");
                    // When RPTENUMDOCUMENTO is set, the RPTE-prefixed fields supply the payment
                    // type and every payee field below; otherwise the beneficiary's own fields do.
                    decimal? tipoPago = b.RPTENUMDOCUMENTO == null ? b.CODTIPOPAGO : b.RPTECODTIPOPAGO;
                    // The schedule's payment type was checked to be non-null during validation, so
                    // a beneficiary with no payment type never matches.
                    if (_cronograma.CODTIPOPAGOAUXILIO != tipoPago)
                        throw new ApplicationException("El tipo de pago del beneficiario no corresponde al tipo de pago del cronograma");
                    codTipoDocumento = b.RPTENUMDOCUMENTO == null ? b.CODTIPODOCUMENTO : (b.RPTECODTIPODOCUMENTO ?? 0);

                    nroDocumento = b.RPTENUMDOCUMENTO == null ? b.NUMDOCUMENTO : b.RPTENUMDOCUMENTO;
                    nombre1 = b.RPTENUMDOCUMENTO == null ? b.NOMBRE1 : b.RPTENOMBRE1;
                    nombre2 = b.RPTENUMDOCUMENTO == null ? b.NOMBRE2 : b.RPTENOMBRE2;
                    apellido1 = b.RPTENUMDOCUMENTO == null ? b.APELLIDO1 : b.RPTEAPELLIDO1;
                    apellido2 = b.RPTENUMDOCUMENTO == null ? b.APELLIDO2 : b.RPTEAPELLIDO2;
                    codBanco = b.RPTENUMDOCUMENTO == null ? (b.CODBANCO ?? 0) : (b.RPTECODBANCO ?? 0);
                    codTipoCuenta = b.RPTENUMDOCUMENTO == null ? b.CODCUENTATIPO : b.RPTECODCUENTATIPO;
                    nroCuenta = b.RPTENUMDOCUMENTO == null ? b.NUMEROCUENTA : b.RPTENUMEROCUENTA;
                    // The beneficiary's share is rounded to a whole number by Convert.ToInt32,
                    // which rounds halves to even: value 1000001 at 50% gives 500000.5, reported
                    // as 500000. A result beyond the int range throws OverflowException, which is
                    // wrapped below.
                    this._valor = Convert.ToInt32((valor * (b.PORCENTAJEPAGO.Value / 100)));
                }
                else
                {
                    codTipoDocumento = pagoAuxilioItem.PrestacionInfo.CODTIPODOCUMENTO;
                    nroDocumento = pagoAuxilioItem.PrestacionInfo.NUMDOCUMENTO;
                    nombre1 = pagoAuxilioItem.PrestacionInfo.NOMBRE1;
                    nombre2 = pagoAuxilioItem.PrestacionInfo.NOMBRE2;
                    apellido1 = pagoAuxilioItem.PrestacionInfo.APELLIDO1;
                    apellido2 = pagoAuxilioItem.PrestacionInfo.APELLIDO2;
                    codBanco = pagoAuxilioItem.PrestacionInfo.CODBANCO ?? 0;
                    codTipoCuenta = pagoAuxilioItem.PrestacionInfo.CODCUENTATIPO;
                    nroCuenta = pagoAuxilioItem.PrestacionInfo.NUMEROCUENTA;
                    this._valor = Convert.ToInt32(valor);
                }

                // One pass collapses double spaces: surnames A and empty with names C and D give
                // "A  C D", which becomes "A C D".
                string desc = $"{apellido1} {apellido2} {nombre1} {nombre2}".Replace("  ", " ").Trim();

                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                {
                    FI_CONS_TERCERO          = (this._conTercero += 1).ToString(),
                    NATIONAL_ID_TYPE         = ValorAlias("PEOPLESOFTTIPDOC", codTipoDocumento.ToString("#0"), true),
                    NATIONAL_ID              = ReemplazarNoAlfanumericos(nroDocumento),
                    BNK_ID_NBR               = ObtenerCodSuperBancaria(codBanco),
                    BRANCH_NAME              = ValorAlias("PAGAUXCAM", "DET_BRANCH_NAME"),
                    FI_ID_PAGO_ARCH_EX       = ValorAlias("PAGAUXCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                    BANK_ACCT_TYPE           = ValorAlias("PEOPLESOFTTIPCUE", codTipoCuenta, true),
                    BANK_ACCOUNT_NUM         = ReemplazarNoAlfanumericos(nroCuenta),
                    MONETARY_AMOUNT          = Convert.ToInt32(this._valor).ToString(),
                    DESCR254                 = ReemplazarNoAlfanumericos(desc),
                    ADDRESS1                 = ValorAlias("PAGAUXCAM", "DET_ADDRESS1"),
                    ADDRESS2                 = ValorAlias("PAGAUXCAM", "DET_ADDRESS2"),
                    ADDRESS3                 = ValorAlias("PAGAUXCAM", "DET_ADDRESS3")
                });
                this._total += this._valor;
            }
            catch (Exception ex)
            {
                string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException($"Error: Prestación({txtPrestacion})" + (!string.IsNullOrEmpty(txtBeneficiario) ? $" Beneficiario({txtBeneficiario})." : ".") + $" Mensaje: { msg }");
            }
        }

        /// <summary>
        /// Returns CODSALIDA for the group and input code; when there is no match it returns an
        /// empty string, or throws if validarExistencia is set. With duplicates, the first entry in
        /// load order wins.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            if (this._aliasLista == null || !this._aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
            {
                if (!validarExistencia) return string.Empty;
                throw new ApplicationException("No se pudo resolver la homologación: Alias=" + codAliasNumero + ", Entrada=" + codEntrada);
            }
            return this._aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Blocks the caller until the asynchronous call completes, via AsyncUtil.RunSync.
        /// </summary>
        private RespuestaPagoPrestacion EnviarAPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            RespuestaPagoPrestacion response1 = AsyncUtil.RunSync(() => InteroperabilidadPeopleSoft(pagoPrestacion));
            return response1;
        }

        /// <summary>
        /// Configuration errors and call errors are both returned as a response with ESTADO "-1"
        /// rather than thrown, so Ejecutar handles them as a rejection and reverses.
        /// </summary>
        private async Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            string peopleSoftUrl;
            string peopleSoftUriPagosMasivos;
            ClientePeopleSoftPago cliente;
            EVROLIN.HG.Proceso.ClienteHttp.PollyConfig pollyConfig;
            try
            {
                peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriPagosPrestacion"];
                pollyConfig = new EVROLIN.HG.Proceso.ClienteHttp.PollyConfig()
                {
                    IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                    TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
                };
            }
            catch (Exception ex1)
            {
                Exception ex = ex1;
                string mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return new RespuestaPagoPrestacion()
                {
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion()
                    {
                        ESTADO = "-1",
                        DESCRIPCION = "Error configurando el llamado a servicios GALBEDEX. " + mensaje
                    }
                };
            }

            try
            {
                cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
                RespuestaPagoPrestacion respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos, null);
                return respuesta;
            }
            catch (Exception ex2)
            {
                Exception ex = ex2;
                string mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return new RespuestaPagoPrestacion()
                {
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion()
                    {
                        ESTADO = "-1",
                        DESCRIPCION = mensaje
                    }
                };
            }
        }

        /// <summary>
        /// Maps the payee's bank through the bank list to its CODSUPERBANCARIA, then looks up the
        /// alias entry "CODSUPBAN-" plus that code in PAGAUXCAM. A bank not in the list, a blank
        /// code or a missing alias entry throws.
        /// </summary>
        private string ObtenerCodSuperBancaria(decimal codBanco)
        {
            if (this._bancoLista != null && this._bancoLista.Any(x => x.CODBANCO == codBanco))
            {
                string codSuperBancaria = this._bancoLista.FirstOrDefault(x => x.CODBANCO == codBanco).CODSUPERBANCARIA;
                if (string.IsNullOrWhiteSpace(codSuperBancaria))
                    throw new ApplicationException($"No fue posible cargar el código de superbancaria del banco {codBanco}");
                return ValorAlias("PAGAUXCAM", "CODSUPBAN-" + codSuperBancaria, true);
            }
            throw new ApplicationException("No fue posible cargar la lista de bancos");
        }

        /// <summary>
        /// Null or whitespace input is returned unchanged. Spanish accents and ñ are folded to
        /// plain letters, and everything except ASCII letters, digits and whitespace is then
        /// removed, so "Ñandú #12" becomes "Nandu 12".
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            if (string.IsNullOrWhiteSpace(valor)) return valor;
            valor = valor.Replace("ñ", "n").Replace("Ñ", "N")
                .Replace("á", "a").Replace("Á", "A")
                .Replace("é", "e").Replace("É", "E")
                .Replace("í", "i").Replace("Í", "I")
                .Replace("ó", "o").Replace("Ó", "O")
                .Replace("ú", "u").Replace("Ú", "U");
            valor = Regex.Replace(valor, @"[^a-zA-Z0-9\s]", string.Empty);
            return valor;
        }
    }
}
