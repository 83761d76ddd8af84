/*
 * Pays the court-ruling benefits of one payment schedule through an external payment service.
 * Ejecutar checks the schedule and locks it by moving it to the Reporte state. It loads the
 * payable rows, marks each row reported and builds one voucher with a dispersion line per row. It
 * then sends the voucher and, on a non-success answer or any failure, reverses every loaded row.
 * Field values come from alias tables that ValorAlias looks up. The `finally` block sets the
 * schedule to Finalizado whenever the lock was taken, and progress is written through
 * ProcesoEstadoPrc: "P" with a percentage while running, "T" on normal completion, "E" on errors.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Runs as an IProcesoFM job: Inicializar must be called before Ejecutar, because Ejecutar
    /// reads the process code, schedule code and user stored there.
    /// </summary>
    public class PagoFalloPrc : BasePrc, IProcesoFM
    {
        #region Default

        /// <summary>
        /// Writes the status and percentage for _codProceso; the same instance is used for
        /// progress, completion and error messages.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;

        /// <summary>
        /// Built on the general-schema Motor from ObtenerMotorGeneral, while _cronogramaBD uses the
        /// base Motor, so ruling rows and schedules are read through different connections.
        /// </summary>
        private FalloBD _falloBD;
        private CronogramaBD _cronogramaBD;

        /// <summary>
        /// ObtenerMotorGeneral runs first because _falloBD needs its result; if that connection
        /// cannot be built, the constructor throws an ApplicationException.
        /// </summary>
        public PagoFalloPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _motoGeneral = ObtenerMotorGeneral(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _falloBD = new FalloBD(_motoGeneral);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// Disposes the three helpers only when disposing is true, but clears the references in
        /// both cases before handing over to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _falloBD.Dispose();
                _cronogramaBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _falloBD = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Run parameters, set by Inicializar and read throughout Ejecutar and its helpers.
        /// </summary>
        private long _codProceso;
        private string _codCronogramaTexto;
        private string _usuario;

        /// <summary>
        /// Prefix shared by all progress messages, built from the schedule code at the start of
        /// Ejecutar.
        /// </summary>
        private string _mensajeGeneral;
        /// <summary>
        /// Holds the rows of the three alias tables loaded by the send step; ValorAlias searches
        /// only this list.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        /// <summary>
        /// Row count of the loaded list; used as the divisor for progress percentages in both the
        /// build loop and the reversal loop.
        /// </summary>
        private int _totalRegistros = 0;
        /// <summary>
        /// Running sum of the integer amounts of all dispersion rows; written to the header and
        /// line totals after the build loop.
        /// </summary>
        private long _total = 0;
        /// <summary>
        /// Integer amount of the row being built, reused for each row.
        /// </summary>
        private int _valor = 0;

        private string _nombreCompleto;
        /// <summary>
        /// Sequence counter for dispersion rows; it is incremented before use, so the first row
        /// gets "1", the second "2", and so on.
        /// </summary>
        private decimal _conTercero = 0;

        private List<Banco_MPE> _bancoLista = null;
        private Motor _motoGeneral;

        #region Iniciar

        /// <summary>
        /// Parameter order is fixed: position 0 is the schedule code and position 1 is the user,
        /// each cast to string.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _usuario = (string)parametros.ValorParametro(1);
        }

        #endregion

        #region Ejecutar

        /// <summary>
        /// Matches the shape of a callback that takes one object; the argument is ignored and the
        /// parameterless Ejecutar runs.
        /// </summary>
        public void Ejecutar(Object obj)
        {
            Ejecutar();
        }

        /// <summary>
        /// Validates and locks the schedule, loads the rows, sends the voucher, and either records
        /// the reported date or reverses the rows. It records failures as status "E" instead of
        /// rethrowing them.
        /// </summary>
        public void Ejecutar()
        {
            // Set only after the schedule has been moved to Reporte, so the `finally` block
            // releases only a lock this run took.
            var cambioEstado = false;
            // While this holds rows, any failure path reverses them. It is non-null from the load
            // until a successful answer.
            List<FalloPago> prestacionLista = null;

            try
            {
                _mensajeGeneral = "Pago Prestaciones: CodCronograma = " + _codCronogramaTexto;

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".", 0, false);

                var cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);

                if (cronograma == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                // Only schedules of type EnumTipoCronogramaFM.Cesantias are accepted. A schedule
                // already in Reporte is refused, so two runs cannot work on the same schedule at
                // once.
                if (cronograma.CODTIPOCRONOGRAMA != (decimal)EnumTipoCronogramaFM.Cesantias)
                    throw new ApplicationException("Solo es válido para cronogramas de Fallos");
                if (cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Reporte)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                // Acts as the lock: from here on, every exit, including the early return for an
                // empty list, reaches the `finally` block that sets Finalizado.
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Reporte);
                cambioEstado = true;

                // Returns the rows to pay; each row carries its entity code, ruling data and
                // payment amount.
                prestacionLista = CargarParaPagoListaFallo(cronograma, _codCronogramaTexto);

                if (prestacionLista == null || !prestacionLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones para reportar asociadas al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100, false);
                    return;
                }

                // One timestamp serves as the voucher's payment and accounting date (formatted
                // yyyy-MM-dd) and as the reported date saved on success.
                var cronogramaFecha = DateTime.Now;
                _totalRegistros = prestacionLista.Count;

                // By the time this returns, every row has already been marked reported in the
                // database, which is why the failure branches below must reverse them.
                var respuesta = EnviarAPeopleSoft(prestacionLista, cronogramaFecha, _codCronogramaTexto);

                if (respuesta == null)
                    throw new ApplicationException("La respuesta recibida por la entidad es nula.");

                // Only ESTADO "0" counts as success. Any other value, including "-1" from a
                // configuration or call failure, takes the reversal branch.
                if (respuesta.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Finalizando proceso.", 99, false);
                    // The list is cleared so that an error from here on does not reverse the
                    // payments the external service accepted.
                    prestacionLista = null;
                    _cronogramaBD.ActualizarCronogramaFechaReportado(_codCronogramaTexto, cronogramaFecha);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones correspondientes al cronograma {1}. Respuesta: {2} - Correcta la transacción.", _totalRegistros, _codCronogramaTexto, respuesta.ETY_COMPROBANTES_AP_RS.ESTADO), 100, false);
                }
                else
                {
                    // Reverses the rows while prestacionLista is still set. The final status is
                    // "E", and it carries the service's ESTADO and DESCRIPCION.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Reversando proceso.", 99, false);
                    ReversarDetallePagos(prestacionLista);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones correspondientes al cronograma {1}. Respuesta: {2} - {3}.", _totalRegistros, _codCronogramaTexto, respuesta.ETY_COMPROBANTES_AP_RS.ESTADO, respuesta.ETY_COMPROBANTES_AP_RS.DESCRIPCION), 100, false);
                }
            }
            catch (ApplicationException eApp)
            {
                // The reversal is wrapped in its own try, so a failure during reversal still
                // leaves an "E" status holding both the original and the reversal message.
                try
                {
                    if (prestacionLista != null && prestacionLista.Any()) ReversarDetallePagos(prestacionLista);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + eApp.Message + ".", 100, false);
                }
                catch (Exception e)
                {
                    var eMsj = UtilHGPrc.ObtenerCadenaMensajeException(e);
                    UtilHG.EventoCatch(e);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + eApp.Message + ". Reversando: " + eMsj + ".", 100, false);
                }
            }
            catch (Exception e)
            {
                // Same pattern for unexpected exceptions. Both exceptions are logged through
                // UtilHG.EventoCatch before the combined status is written.
                try
                {
                    if (prestacionLista != null && prestacionLista.Any()) ReversarDetallePagos(prestacionLista);
                    var eMsj = UtilHGPrc.ObtenerCadenaMensajeException(e);
                    UtilHG.EventoCatch(e);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + eMsj + ".", 100, false);
                }
                catch (Exception exp)
                {
                    var eMsj1 = UtilHGPrc.ObtenerCadenaMensajeException(e);
                    var eMsj2 = UtilHGPrc.ObtenerCadenaMensajeException(exp);
                    UtilHG.EventoCatch(e);
                    UtilHG.EventoCatch(exp);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + eMsj1 + ". Reversando: " + eMsj2, 100, false);
                }
            }
            finally
            {
                // Releases the schedule by setting it to Finalizado, whether the run succeeded,
                // found nothing or failed.
                if (cambioEstado)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Finalizado);
                }
            }
        }

        #region Construccion objeto PagosMasivosASOPagos

        /// <summary>
        /// Loads the alias tables, builds the voucher header and its fixed lines, adds one
        /// dispersion row per benefit, and returns the external service's answer obtained through
        /// AsyncUtil.RunSync.
        /// </summary>
        private RespuestaPagoPrestacion EnviarAPeopleSoft(List<FalloPago> prestacionLista, DateTime cronogramaFecha, string codCronogramaTexto)
        {
            #region ConsultarAlias

            var aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);

            _aliasLista = new List<AliasNumeroDet_MFM>();

            // The three tables are merged into one list: voucher constants, document-type mappings
            // and account-type mappings. A table that returns null or no rows just adds nothing.
            var aliasLista = aliasNumeroDetPrc.SeleccionarLista("PAGFSMCAM");
            if (aliasLista != null && aliasLista.Any())
                _aliasLista.AddRange(aliasLista);

            aliasLista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
            if (aliasLista != null && aliasLista.Any())
                _aliasLista.AddRange(aliasLista);

            aliasLista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
            if (aliasLista != null && aliasLista.Any())
                _aliasLista.AddRange(aliasLista);

            #endregion

            // Order matters: the header and the single invoice and distribution lines must exist
            // before ConstruirDetallePagos writes the final total into them.
            var pagoPrestacion = ConstruirCabecera(cronogramaFecha, codCronogramaTexto);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);

            ConstruirDetallePagos(prestacionLista, pagoPrestacion);

            var taskResultado = AsyncUtil.RunSync(() => InteroperabilidadPeopleSoft(pagoPrestacion));

            return taskResultado;
        }

        /// <summary>
        /// Fills the voucher header from alias entries prefixed ENC_. GROSS_AMT starts at "0" and
        /// is replaced later by the total, and the schedule code is used as INVOICE_ID.
        /// </summary>
        private PagoPrestacion ConstruirCabecera(DateTime cronogramaFecha, string codCronogramaTexto)
        {
            var pagoPrestacion = new PagoPrestacion
            {
                BUSINESS_UNIT = ValorAlias("PAGFSMCAM", "ENC_BUSINESS_UNIT"),
                VCHR_BLD_KEY_N2 = ValorAlias("PAGFSMCAM", "ENC_VCHR_BLD_KEY_N2"),
                VOUCHER_ID = ValorAlias("PAGFSMCAM", "ENC_VOUCHER_ID"),
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ORIGIN = ValorAlias("PAGFSMCAM", "ENC_ORIGIN"),
                TAX_EXEMPT = ValorAlias("PAGFSMCAM", "ENC_TAX_EXEMPT"),
                MATCH_ACTION = ValorAlias("PAGFSMCAM", "ENC_MATCH_ACTION"),
                VCHR_SRC = ValorAlias("PAGFSMCAM", "ENC_VCHR_SRC"),
                VAT_CALC_TYPE = ValorAlias("PAGFSMCAM", "ENC_VAT_CALC_TYPE"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0",
                VAT_ENTRD_AMT = ValorAlias("PAGFSMCAM", "ENC_VAT_ENTRD_AMT"),
                VENDOR_ID = ValorAlias("PAGFSMCAM", "ENC_VENDOR_ID"),
                DESCR254_MIXED = ValorAlias("PAGFSMCAM", "ENC_DESCR254_MIXED"),
                BUSINESS_UNIT_PO = ValorAlias("PAGFSMCAM", "ENC_BUSINESS_UNIT_PO"),
                PO_ID = ValorAlias("PAGFSMCAM", "ENC_PO_ID"),
                DST_CNTRL_ID = ValorAlias("PAGFSMCAM", "ENC_DST_CNTRL_ID"),
                INVOICE_ID = codCronogramaTexto,
            };

            return pagoPrestacion;
        }

        /// <summary>
        /// Creates the single invoice line; its MERCHANDISE_AMT is a placeholder "0" until the
        /// totals step sets it.
        /// </summary>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea()
            {
                LIN_STG = new List<Linea>
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGFSMCAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID =ValorAlias("PAGFSMCAM", "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        /// <summary>
        /// Creates the single distribution line. Alias keys are built from codDistribucion, so with
        /// "NA" the account is looked up under "DIS_NA_ACCOUNT".
        /// </summary>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion)
        {
            var codDistribucion = "NA";

            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion()
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion()
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGFSMCAM", "DIS_" + codDistribucion + "_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// Creates the single payment line from PAG_ alias entries. Missing entries become empty
        /// strings rather than errors.
        /// </summary>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_PAGO = new DetallePago()
            {
                PYM_STG = new List<Pago>
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGFSMCAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGFSMCAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGFSMCAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGFSMCAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGFSMCAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGFSMCAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGFSMCAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGFSMCAM", "PAG_REMIT_VENDOR"),
                    }
                }
            };
        }

        /// <summary>
        /// Walks the rows grouped by entity. For each row it checks the state, loads the benefit
        /// details, marks it reported in the database and appends a dispersion row. It then copies
        /// the accumulated total into the three amount fields.
        /// </summary>
        private void ConstruirDetallePagos(List<FalloPago> prestacionLista, PagoPrestacion pagoPrestacion)
        {
            #region Ajustar 19-08-2020
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>()
            };
            #endregion

            PagoFalloItem pagoFalloItem;
            var numReportado = 0;
            var porAvance = 0;
            // Rows are visited entity by entity in order of first appearance, so the order of
            // dispersion rows can differ from the order of the loaded list.
            var entidadLista = prestacionLista.Select(x => x.CodEntidad).Distinct();

            foreach (var entidad in entidadLista)
            {
                _bancoLista = null;
                foreach (var item in prestacionLista.Where(x => x.CodEntidad == entidad))
                {
                    numReportado++;
                    // Integer percentage with status writes only on the first row, every 100th row
                    // and the last. With 250 rows, writes happen at rows 1, 100, 200 and 250 with
                    // 0, 40, 80 and 100 percent.
                    porAvance = (numReportado * 100) / _totalRegistros;
                    if (numReportado == 1 || numReportado % 100 == 0 || numReportado == _totalRegistros)
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando prestación {1}.", _mensajeGeneral, item.Fallo.CODPRESTACION), porAvance, false);

                    // A row not in EnumEstadoFallo.ACalcular aborts the whole build. The exception
                    // reaches Ejecutar, which then reverses every loaded row.
                    if (item.Fallo.CODESTADOFALLO != (decimal)EnumEstadoFallo.ACalcular) throw new ApplicationException(string.Format("No se puede reportar una prestación en estado {0}", item.Fallo.CODESTADOFALLO));

                    pagoFalloItem = SeleccionarPagoFallo(item.Fallo.CODPRESTACION, _bancoLista == null);

                    #region Reportando
                    // The database marking happens before the dispersion row is built and before
                    // the service is called. A later error therefore depends on
                    // ReversarDetallePagos to undo it.
                    ReportarPagoFallo(item.Fallo.CODPRESTACION);
                    ConstruirDetallePagoPrestacion(pagoFalloItem, pagoPrestacion, item.ValorPago);
                    #endregion
                }
            }

            // For example, rows of 1000 and 2500 give "3500" in the header and in the first
            // invoice and distribution lines.
            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Appends one dispersion row for a benefit. Any error inside is rethrown as an
        /// ApplicationException prefixed with the benefit code and employee, so the status message
        /// names the failing row.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(PagoFalloItem pagoFalloItem, PagoPrestacion pagoPrestacion, decimal valor)
        {
            var informacion = string.Format("Código={0}, Empleado={1}", pagoFalloItem.Fallo.CODPRESTACION, pagoFalloItem.Prestacion.CODEMPLEADO);
            try
            {
                // Zero or negative amounts are rejected here, which aborts the run.
                if (valor <= 0) throw new ApplicationException("No se puede reportar una prestación con valor menor o igual a cero");
                // Convert.ToInt32 rounds a decimal to the nearest integer, with halves going to
                // the even number: 1500.5 becomes 1500 and 1501.5 becomes 1502. Amounts beyond the
                // int range throw and are wrapped by the catch below.
                _valor = Convert.ToInt32(valor);
                // Joins surnames and given names with single spaces. One double space from an
                // empty part is collapsed, then the ends are trimmed, so an empty second surname
                // still gives "A B C".
                _nombreCompleto = (pagoFalloItem.PrestacionInfo.APELLIDO1 + " " + pagoFalloItem.PrestacionInfo.APELLIDO2 + " " + pagoFalloItem.PrestacionInfo.NOMBRE1 + " " + pagoFalloItem.PrestacionInfo.NOMBRE2).Replace("  ", " ").Trim();

                #region Detalle TER_STG
                // NATIONAL_ID_TYPE uses the document type formatted with "#0" (3 becomes "3") as
                // the alias key and must exist, otherwise the row fails. The document number and
                // name pass through ReemplazarNoAlfanumericos.
                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                {
                    #region Ajustar 19-08-2020
                    FI_CONS_TERCERO = (_conTercero += 1).ToString(),
                    NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoFalloItem.PrestacionInfo.CODTIPODOCUMENTO.ToString("#0"), true),
                    #endregion
                    NATIONAL_ID = ReemplazarNoAlfanumericos(pagoFalloItem.PrestacionInfo.NUMDOCUMENTO),
                    BRANCH_NAME = ValorAlias("PAGFSMCAM", "DET_BRANCH_NAME"),
                    FI_ID_PAGO_ARCH_EX = ValorAlias("PAGFSMCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                    MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                    DESCR254 = ReemplazarNoAlfanumericos(_nombreCompleto),
                    ADDRESS1 = ValorAlias("PAGFSMCAM", "DET_ADDRESS1"),
                    ADDRESS2 = ValorAlias("PAGFSMCAM", "DET_ADDRESS2"),
                    ADDRESS3 = ValorAlias("PAGFSMCAM", "DET_ADDRESS3"),
                });
                #endregion

                // Adds the rounded amount, so the total equals the sum of the MONETARY_AMOUNT
                // values sent.
                _total += _valor;
            }
            catch (Exception e)
            {
                var mensajeOrigen = UtilHGPrc.ObtenerCadenaMensajeException(e);
                throw new ApplicationException("Error: Prestación(" + informacion + "). Mensaje: " + mensajeOrigen);
            }
        }

        /// <summary>
        /// Returns the CODSALIDA of the first entry matching both alias code and input code. When
        /// nothing matches, or the list is null, it returns an empty string, or throws when
        /// validarExistencia is true.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
            {
                if (validarExistencia) throw new ApplicationException("No se pudo resolver la homologación: Alias=" + codAliasNumero + ", Entrada=" + codEntrada);
                return string.Empty;
            }

            // If duplicates exist for the same pair, the first one loaded wins; table order
            // follows the loading order in the send step.
            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        #endregion

        /// <summary>
        /// Calls ReversarPagoFallo for every row in the list, in the same entity-grouped order as
        /// the build loop, with the same progress rule (rows 1, every 100th and the last).
        /// </summary>
        private void ReversarDetallePagos(List<FalloPago> prestacionLista)
        {
            var porAvance = 0;
            var numReportado = 0;

            var entidadLista = prestacionLista.Select(x => x.CodEntidad).Distinct();

            foreach (var entidad in entidadLista)
            {
                foreach (var item in prestacionLista.Where(x => x.CodEntidad == entidad))
                {
                    numReportado++;
                    porAvance = (numReportado * 100) / _totalRegistros;
                    if (numReportado == 1 || numReportado % 100 == 0 || numReportado == _totalRegistros)
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Reversando prestación {1}.", _mensajeGeneral, item.Fallo.CODPRESTACION), porAvance, false);

                    #region Reportando
                    // Passes the row's own schedule code from the ruling data, not the run's
                    // schedule parameter.
                    ReversarPagoFallo(item.Fallo.CODPRESTACION, item.Fallo.CODCRONOGRAMAPAGO);
                    #endregion
                }
            }
        }

        /// <summary>
        /// Reads endpoint and retry settings from app settings and calls the payment client. It
        /// never throws: configuration or call failures come back as a response with ESTADO "-1"
        /// and the error text in DESCRIPCION.
        /// </summary>
        async Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            String peopleSoftUrl;
            String peopleSoftUriPagosMasivos;
            PollyConfig pollyConfig;

            try
            {
                #region Ajusste Servicios Nuevo Endpoint
                peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriPagosPrestacion"];
                #endregion

                // Convert.ToInt32 turns a missing setting into 0 and throws on non-numeric text,
                // which the catch below converts into a "-1" response.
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
                    ETY_COMPROBANTES_AP_RS = new DetalleRespuestaPagoPrestacion()
                    {
                        ESTADO = "-1",
                        DESCRIPCION = "Error configurando el llamado a servicios GALBEDEX. " + mensaje
                    }
                };
            }

            try
            {
                #region Ajusste Servicios Nuevo Endpoint
                // The client gets the base URL and retry settings; the resource path for the
                // payment call is passed to ReportarPagoPrestacion.
                var cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
                var respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos, null);
                #endregion

                return respuesta;
            }
            catch (Exception ex)
            {
                // Any exception from the call, including after retries, is turned into a "-1"
                // response, so Ejecutar takes its reversal branch.
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return new RespuestaPagoPrestacion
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
        /// Maps Spanish accented vowels and ñ/Ñ to plain letters, then drops anything that is not
        /// an ASCII letter, digit or whitespace. For example, "Peña-Gómez, José" becomes "PenaGomez
        /// Jose".
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            valor = valor.Replace("ñ", "n").Replace("Ñ", "N").Replace("á", "a").Replace("Á", "A").Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U");
            valor = Regex.Replace(valor, @"[^a-zA-Z0-9\s]", string.Empty);

            return valor;
        }

        #endregion

        #region Proceso

        #region Funciones

        #region Ajustar 19-08-2020
        /// <summary>
        /// Builds a Motor for the general schema from the CONEXION_GEN setting and its stored
        /// connection record. The stored password is decrypted with SeguridadBD.Desencriptar before
        /// the Certificado is created.
        /// </summary>
        private static Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                // A blank setting stops here, as does a missing connection record below. Both
                // messages end up inside the wrapping exception of the catch.
                var eConexion = motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (String.IsNullOrWhiteSpace(eConexion))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");
                using (var conexionBD = new EvbeLio.FM.BD.ConexionBD(motor))
                {
                    var conexionDTO = conexionBD.Seleccionar(eConexion);
                    if (conexionDTO == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    var tc = "CLAVE_DESENCRIPTADO_PLACEHOLDER";
                    var user = conexionDTO.USUARIOBD;
                    var pass = conexionDTO.CLAVEBD;
                    pass = SeguridadBD.Desencriptar(pass, tc);
                    var cadena = conexionDTO.CADENACONEXION;
                    var tipobd = Convert.ToInt32(conexionDTO.TIPOBD);
                    var proveedorbd = Convert.ToInt32(conexionDTO.PROVEEDORBD);

                    // The provider and database type are stored as numbers and cast to their
                    // enums. The connection name doubles as the certificate's identifier.
                    var cert = new Certificado(user, pass, cadena, (EnumProveedorBD)proveedorbd, (EnumTipoBD)tipobd, eConexion, string.Empty, string.Empty, string.Empty, 1);
                    var conex = new Motor(cert);
                    // Copies the user of the calling connection so work on the general schema runs
                    // under the same user.
                    conex.Certificado.Usuario = motor.Certificado.Usuario;
                    return conex;
                }
            }
            catch (Exception e)
            {
                // Every failure, including the ApplicationExceptions above, is rethrown with the
                // prefix "Error estableciendo la conexión: " and only the inner message.
                throw new ApplicationException("Error estableciendo la conexión: " + e.Message);
            }
        }
        #endregion
        #endregion

        #region HG
        /// <summary>
        /// Throws when the schedule is null; otherwise returns FalloBD's rows for the schedule
        /// code.
        /// </summary>
        public List<FalloPago> CargarParaPagoListaFallo(Cronograma_MFM cronograma, string codCronograma)
        {
            if (cronograma == null) throw new ApplicationException("No se encontró un cronograma con identificador " + codCronograma);

            return _falloBD.CargarParaPagoListaFallo(codCronograma);
        }
        /// <summary>
        /// Passes cargarBancoLista straight through to FalloBD along with the benefit code.
        /// </summary>
        public PagoFalloItem SeleccionarPagoFallo(decimal codPrestacion, bool cargarBancoLista)
        {
            return _falloBD.SeleccionarPagoFallo(codPrestacion, cargarBancoLista);
        }
        /// <summary>
        /// Marks one benefit as reported in the database; ReversarPagoFallo is its counterpart.
        /// </summary>
        public void ReportarPagoFallo(decimal codPrestacion)
        {
            _falloBD.ReportarPagoFallo(codPrestacion);
        }
        /// <summary>
        /// Undoes ReportarPagoFallo for one benefit, keyed by benefit code and schedule code.
        /// </summary>
        public void ReversarPagoFallo(decimal codPrestacion, string codCronograma)
        {
            _falloBD.ReversarPagoFallo(codPrestacion, codCronograma);
        }
        #endregion

        #endregion
    }
}
