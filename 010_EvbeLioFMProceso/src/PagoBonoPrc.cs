/*
 * Pays the bond benefits of one payment schedule through an external payment service and keeps the
 * local records in step with the result. Ejecutar checks the schedule and locks it. It loads the
 * approved benefits and hands them to EnviarAPeopleSoft, which builds one voucher request: a
 * header, one invoice line, one distribution line, one payment line, and one dispersion entry per
 * benefit. Building those entries marks each benefit as reported in its entity's database. If the
 * service does not answer with status "0", or any step throws, ReversarDetallePagos undoes the
 * reporting. The finally block unlocks the schedule again. Alias lookups, the running total and
 * the dispersion counter live in instance fields shared by these steps.
 */
using Newtonsoft.Json;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Proceso.PB.Rep;
using EvbeLio.SS.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Runs as one finance process. Inicializar must be called before Ejecutar, because Ejecutar
    /// reads the process id and schedule code that Inicializar stores.
    /// </summary>
    public class PagoBonoPrc : BasePrc, IProcesoFM
    {
        #region Atributos

        /// <summary>
        /// Records the progress percentage and the state of the running process (P, T or E) so it
        /// can be watched from outside.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        /// <summary>
        /// Works against the general schema motor built in the constructor. It loads the schedule's
        /// benefits to pay.
        /// </summary>
        private BonoPensionalPrc _bonoPrc;
        private CronogramaBD _cronogramaBD;
        private long _codProceso = 0;
        private string _codCronogramaTexto = "";
        private string _usuario = "";

        private string _mensajeGeneral;
        private int _totalRegistros = 0;
        private Int64 _total = 0;
        private int _valor = 0;
        /// <summary>
        /// Alias translation rows for the three alias groups, loaded once per request in
        /// EnviarAPeopleSoft and read by ValorAlias.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        /// <summary>
        /// Consecutive number of the third party in the dispersion, pre-incremented for each entry
        /// so the entries get 1, 2, 3 and so on.
        /// </summary>
        private decimal _conTercero = 0;
        private string _nombreCompleto = "";
        /// <summary>
        /// Bank list of the entity currently being processed. ConstruirDetallePagos resets it to
        /// null for each entity, so only the first benefit of each entity asks for the list.
        /// </summary>
        private List<Banco_MPE> _bancoLista = null;

        private Motor _motoGeneral;

        #endregion
        #region Constructor

        public PagoBonoPrc(Motor MotorBD) : base(MotorBD)
        {
            // The base constructor has already set Motor. From it the general schema connection is
            // resolved, and the bond process uses that connection instead of the process's own.
            _motoGeneral = ObtenerMotorGeneral(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _bonoPrc = new BonoPensionalPrc(_motoGeneral);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            // The helper objects are disposed only on an explicit dispose. The references are
            // cleared in either case.
            if (disposing)
            {

                _procesoEstadoPrc.Dispose();
                _bonoPrc.Dispose();
                _cronogramaBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _bonoPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }

        #endregion
        #region Métodos

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // Parameter 0 is the schedule code and parameter 1 the user, both cast directly to
            // string.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _usuario = (string)parametros.ValorParametro(1);
        }

        /// <summary>
        /// Lets the process run where a callback taking one object is expected. The argument is
        /// ignored.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        /// <summary>
        /// The schedule lock is released in finally only when this run set it, so a run that fails
        /// before locking never unlocks a schedule another process holds. Any failure after the
        /// list is loaded triggers a reversal of the whole loaded list, then sets state E with the
        /// message.
        /// </summary>
        public void Ejecutar()
        {
            bool lBloqueoCronograma = false;
            List<BonoPago> prestacionLista = null;

            try
            {
                _mensajeGeneral = "Pago Prestaciones: CodCronograma = " + _codCronogramaTexto;

                _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.P.ToString(), _mensajeGeneral + ".");

                Cronograma_MFM cronogramaFM = _cronogramaBD.Seleccionar(_codCronogramaTexto);

                if (cronogramaFM == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

                // Only bond payment schedules are accepted, and a schedule already marked
                // Bloqueado is refused so two runs never pay the same schedule.
                if (cronogramaFM.CODTIPOCRONOGRAMA != (int)EnumTipoCronogramaFM.PgBono)
                    throw new ApplicationException("Solo es válido para cronogramas de Bonos");

                if (cronogramaFM.CODESTADOCRONOGRAMA == (int)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);

                // Set right after the lock is written, so the finally block restores the schedule
                // to Activo from here on.
                lBloqueoCronograma = true;

                prestacionLista = _bonoPrc.CargarParaPagoListaBono(cronogramaFM, _codCronogramaTexto);

                // With nothing to pay, the process ends in state T at 100 percent. The return
                // still passes through finally, which unlocks the schedule.
                if (prestacionLista == null || !prestacionLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.T.ToString(), " No hay prestaciones para reportar asociadas al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100);
                    return;
                }

                // The same timestamp is sent as the payment and accounting date and, on success,
                // stored as the schedule's reported date.
                DateTime cronogramaFecha = DateTime.Now;
                _totalRegistros = prestacionLista.Count;

                // Marks every benefit as reported while building the request, before anything is
                // sent. A rejected or failed send therefore needs a reversal.
                RespuestaPagoPrestacion respuesta = EnviarAPeopleSoft(prestacionLista, cronogramaFecha, _codCronogramaTexto);

                if (respuesta == null)
                    throw new ApplicationException("La respuesta recibida por la entidad es nula.");

                // Status "0" is the only answer treated as accepted. Any other status, including
                // the "-1" that InteroperabilidadPeopleSoft builds for its own failures, takes the
                // reversal branch.
                if (respuesta.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.P.ToString(), _mensajeGeneral + ". Finalizando proceso.", 99);
                    // The list is cleared so that an error from here on does not reverse the
                    // payments the external service accepted.
                    prestacionLista = null;
                    _cronogramaBD.ActualizarCronogramaFechaReportado(_codCronogramaTexto, cronogramaFecha);

                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.T.ToString(), $" Proceso Terminado. Se procesaron {_totalRegistros} prestaciones correspondientes al cronograma {_codCronogramaTexto}. Respuesta: {respuesta.ETY_COMPROBANTES_AP_RS.ESTADO} - Correcta la transacción.", 100);
                }
                else
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.P.ToString(), _mensajeGeneral + ". Reversando proceso.", 99);
                    ReversarDetallePagos(prestacionLista);

                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.E.ToString(), $" Proceso Terminado. Se procesaron {_totalRegistros} prestaciones correspondientes al cronograma {_codCronogramaTexto}. Respuesta: {respuesta.ETY_COMPROBANTES_AP_RS.ESTADO} - {respuesta.ETY_COMPROBANTES_AP_RS.DESCRIPCION}.", 100);
                }
            }
            catch (ApplicationException aex)
            {
                // The reversal itself may fail. The inner catch then records both the original
                // message and the reversal error in the final E state.
                try
                {
                    if (prestacionLista != null && prestacionLista.Any())
                        ReversarDetallePagos(prestacionLista);

                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.E.ToString(), " " + aex.Message + ".", 100);
                }
                catch (Exception ex)
                {
                    string mensajeReversa = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    UtilHG.EventoCatch(ex);

                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.E.ToString(), " " + aex.Message + ". Reversando: " + mensajeReversa + ".", 100);
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors follow the same pattern. The reversal is attempted first, and
                // if it throws, both exceptions are logged and combined in the state message.
                try
                {
                    if (prestacionLista != null && prestacionLista.Any())
                        ReversarDetallePagos(prestacionLista);

                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    UtilHG.EventoCatch(ex);

                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.E.ToString(), " " + mensaje + ".", 100);
                }
                catch (Exception ex2)
                {
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    string mensajeReversa = UtilHGPrc.ObtenerCadenaMensajeException(ex2);
                    UtilHG.EventoCatch(ex);
                    UtilHG.EventoCatch(ex2);

                    _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.E.ToString(), " " + mensaje + ". Reversando: " + mensajeReversa, 100);
                }
            }
            finally
            {
                if (lBloqueoCronograma)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Activo);
                }
            }
        }

        #endregion Métodos

        #region Funciones Aux

        #region Construir Request

        /// <summary>
        /// Loads the alias rows for the header fields, document types and account types. It builds
        /// the fixed parts of the request, then adds one dispersion entry per benefit. It sends the
        /// request and blocks until the asynchronous call returns its response.
        /// </summary>
        private RespuestaPagoPrestacion EnviarAPeopleSoft(List<BonoPago> prestacionLista, DateTime cronogramaFecha, string codCronogramaTexto)
        {
            var aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
            _aliasLista = new List<AliasNumeroDet_MFM>();

            // A group with no rows is skipped. Lookups into it later return an empty string,
            // unless the caller demands the value exists.
            List<AliasNumeroDet_MFM> alias = aliasNumeroDetPrc.SeleccionarLista("PAGBONCAM");
            if (alias != null && alias.Any()) _aliasLista.AddRange(alias);

            alias = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
            if (alias != null && alias.Any()) _aliasLista.AddRange(alias);

            alias = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
            if (alias != null && alias.Any()) _aliasLista.AddRange(alias);

            PagoPrestacion pagoPrestacion = ConstruirCabecera(cronogramaFecha, codCronogramaTexto);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);

            ConstruirDetallePagos(prestacionLista, pagoPrestacion);

            RespuestaPagoPrestacion respuesta = AsyncUtil.RunSync(() => InteroperabilidadPeopleSoft(pagoPrestacion));

            return respuesta;
        }

        /// <summary>
        /// Every header field except the dates and the invoice id comes from the PAGBONCAM alias
        /// group under an ENC_ entry. GROSS_AMT starts at "0" and ConstruirDetallePagos overwrites
        /// it with the final total.
        /// </summary>
        private PagoPrestacion ConstruirCabecera(DateTime cronogramaFecha, string codCronogramaTexto)
        {
            PagoPrestacion pagoPrestacion = new PagoPrestacion()
            {
                BUSINESS_UNIT = ValorAlias("PAGBONCAM", "ENC_BUSINESS_UNIT"),
                VCHR_BLD_KEY_N2 = ValorAlias("PAGBONCAM", "ENC_VCHR_BLD_KEY_N2"),
                VOUCHER_ID = ValorAlias("PAGBONCAM", "ENC_VOUCHER_ID"),
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ORIGIN = ValorAlias("PAGBONCAM", "ENC_ORIGIN"),
                TAX_EXEMPT = ValorAlias("PAGBONCAM", "ENC_TAX_EXEMPT"),
                MATCH_ACTION = ValorAlias("PAGBONCAM", "ENC_MATCH_ACTION"),
                VCHR_SRC = ValorAlias("PAGBONCAM", "ENC_VCHR_SRC"),
                VAT_CALC_TYPE = ValorAlias("PAGBONCAM", "ENC_VAT_CALC_TYPE"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0",
                VAT_ENTRD_AMT = ValorAlias("PAGBONCAM", "ENC_VAT_ENTRD_AMT"),
                VENDOR_ID = ValorAlias("PAGBONCAM", "ENC_VENDOR_ID"),
                DESCR254_MIXED = ValorAlias("PAGBONCAM", "ENC_DESCR254_MIXED"),
                BUSINESS_UNIT_PO = ValorAlias("PAGBONCAM", "ENC_BUSINESS_UNIT_PO"),
                PO_ID = ValorAlias("PAGBONCAM", "ENC_PO_ID"),
                DST_CNTRL_ID = ValorAlias("PAGBONCAM", "ENC_DST_CNTRL_ID"),
                INVOICE_ID = codCronogramaTexto,
            };

            return pagoPrestacion;
        }

        /// <summary>
        /// Returns CODSALIDA of the first row matching both the alias group and the entry code.
        /// When no row matches, it returns string.Empty, or throws when validarExistencia is true.
        /// For example, document type 3 with no PEOPLESOFTTIPDOC row for "3" stops the whole run.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
            {
                if (validarExistencia)
                    throw new ApplicationException($"No se pudo resolver la homologación: Alias={codAliasNumero}, Entrada={codEntrada}");
                else
                    return string.Empty;
            }

            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// The request carries exactly one invoice line. Its amount stays "0" until
        /// ConstruirDetallePagos sets it to the total.
        /// </summary>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea()
            {
                LIN_STG = new List<Linea>
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGBONCAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias("PAGBONCAM", "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion)
        {
            // The entity part of the alias keys is fixed, so every lookup here reads keys such as
            // DIS_NA_ACCOUNT.
            string codEntidad = "NA";

            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion()
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGBONCAM", $"DIS_{codEntidad}_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// The single payment line is filled only from PAGBONCAM PAG_ entries. It carries no
        /// amount.
        /// </summary>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_PAGO = new DetallePago()
            {
                PYM_STG = new List<Pago>
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGBONCAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGBONCAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGBONCAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGBONCAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGBONCAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGBONCAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGBONCAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGBONCAM", "PAG_REMIT_VENDOR")
                    }
                }
            };
        }

        #endregion Construir Request

        #region Construir Items

        /// <summary>
        /// Builds a motor for one entity's own database. It reads the entity's connection code from
        /// ENTIDAD_TH, loads that connection record and decrypts its password. It carries over the
        /// current user. Any failure, including a missing entity or connection, is rethrown as an
        /// ApplicationException with the inner message.
        /// </summary>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            try
            {
                using (ConexionBD conexionBD = new ConexionBD(Motor))
                {
                    string codConexion = Motor.LeerEscalar($"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {codEntidad}", "").ToString();

                    if (string.IsNullOrWhiteSpace(codConexion))
                        throw new ApplicationException($"No existe la entidad con identificador {codEntidad}");

                    Conexion_MH conexionMH = conexionBD.Seleccionar(codConexion);
                    if (conexionMH == null)
                        throw new ApplicationException($"No fue posible cargar la conexión de la entidad {codEntidad}");

                    string clave = "<CLAVE_CONEXION>";
                    string usuario = conexionMH.USUARIOBD;
                    string pass = conexionMH.CLAVEBD;
                    pass = SeguridadBD.Desencriptar(pass, clave);
                    string cadenaConexion = conexionMH.CADENACONEXION;
                    int tipoBD = Convert.ToInt32(conexionMH.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexionMH.PROVEEDORBD);

                    Certificado cer = new Certificado(usuario, pass, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion, string.Empty, string.Empty, string.Empty, 1);
                    Motor motor = new Motor(cer);

                    motor.Certificado.Usuario = Motor.Certificado.Usuario;

                    return motor;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + ex.Message);
            }
        }

        /// <summary>
        /// Walks the benefits one entity at a time, opening that entity's database for its group.
        /// Each benefit must be in state AprobadaFondo. Each one is read, marked reported, and
        /// added to the dispersion. After the loop the accumulated total is written into the
        /// header, the invoice line and the distribution line, which must all carry the same
        /// amount.
        /// </summary>
        private void ConstruirDetallePagos(List<BonoPago> prestacionLista, PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>(),
            };

            int vPorcentaje = 0;
            int contador = 0;

            foreach (var prestacionEntidad in prestacionLista.Select(x => x.CodEntidad).Distinct().ToList())
            {
                Motor motor = ObtenerMotorEntidad(prestacionEntidad.Value);
                _bancoLista = null;

                using (BonoPensionalPrc bonoPensionalPrc = new BonoPensionalPrc(motor))
                {
                    foreach (var prestacionItem in prestacionLista.Where(x => x.CodEntidad == prestacionEntidad))
                    {
                        contador++;
                        // The counter runs across all entities, and integer division truncates.
                        // With 250 benefits, progress is written at counters 1, 100, 200 and 250,
                        // as 0, 40, 80 and 100 percent.
                        vPorcentaje = (contador * 100) / _totalRegistros;

                        if (contador == 1 || contador % 100 == 0 || contador == _totalRegistros)
                            _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.P.ToString(), $"{_mensajeGeneral}. Procesando prestación {prestacionItem.CodPrestacion}.", vPorcentaje);

                        // A single benefit in another state aborts the whole run. Ejecutar then
                        // reverses every benefit in the list.
                        if (prestacionItem.CodEstadoPrestacionBono != (int)EnumEstadoPrestacionBono.AprobadaFondo)
                            throw new ApplicationException($"No se puede reportar una prestación en estado {prestacionItem.CodEstadoPrestacionBono}");

                        // The second argument is true only while the cached bank list is null,
                        // which is the first benefit of each entity.
                        PagoBonoItem pagoBonoItem = bonoPensionalPrc.SeleccionarPagoBono(prestacionItem.CodPrestacion, _bancoLista == null);
                        if (_bancoLista == null) _bancoLista = pagoBonoItem.BancoLista;

                        // This is the step ReversarDetallePagos undoes when the send fails or is
                        // rejected.
                        bonoPensionalPrc.ReportarPagoBono(prestacionItem.CodPrestacion);

                        ConstruirDetallePagoPrestacion(pagoBonoItem, pagoPrestacion, ((decimal)prestacionItem.ValorPago));
                    }
                }
            }

            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Adds one dispersion entry and adds its amount to _total. Any error is rethrown as an
        /// ApplicationException naming the benefit code and employee, so the state message shows
        /// which benefit failed.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(PagoBonoItem pagoBonoItem, PagoPrestacion pagoPrestacion, decimal valor)
        {
            string id = $"Código={pagoBonoItem.Bono.CODPRESTACION}, Empleado={pagoBonoItem.Prestacion.CODEMPLEADO}";
            string beneficiario = "";

            try
            {
                // Zero or negative amounts stop the run, so the total never includes a
                // non-positive entry.
                if (valor <= 0)
                    throw new ApplicationException("No se puede reportar una prestación con valor menor o igual a cero");

                // Convert.ToInt32 on a decimal rounds to the nearest integer, with halves going to
                // the even neighbour. So 1500.5 becomes 1500 and 1501.5 becomes 1502. A value
                // beyond the int range throws and is wrapped by the catch below.
                _valor = Convert.ToInt32(valor);

                // Surnames come first, then given names. Doubled spaces from an empty part are
                // collapsed once and the ends trimmed. So "Gomez", "", "Ana", "Maria" gives "Gomez
                // Ana Maria".
                _nombreCompleto = (pagoBonoItem.PrestacionInfo.APELLIDO1 + " " + pagoBonoItem.PrestacionInfo.APELLIDO2 + " " + pagoBonoItem.PrestacionInfo.NOMBRE1 + " " + pagoBonoItem.PrestacionInfo.NOMBRE2).Replace("  ", " ").Trim();

                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                {
                    FI_CONS_TERCERO = (++_conTercero).ToString(),
                    NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", $"{pagoBonoItem.PrestacionInfo.CODTIPODOCUMENTO:#0}", true),
                    NATIONAL_ID = ReemplazarNoAlfanumericos(pagoBonoItem.PrestacionInfo.NUMDOCUMENTO),
                    BRANCH_NAME = ValorAlias("PAGBONCAM", "DET_BRANCH_NAME"),
                    FI_ID_PAGO_ARCH_EX = ValorAlias("PAGBONCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                    MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                    DESCR254 = ReemplazarNoAlfanumericos(_nombreCompleto),
                    ADDRESS1 = ValorAlias("PAGBONCAM", "DET_ADDRESS1"),
                    ADDRESS2 = ValorAlias("PAGBONCAM", "DET_ADDRESS2"),
                    ADDRESS3 = ValorAlias("PAGBONCAM", "DET_ADDRESS3")
                });

                _total += _valor;
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException($"Error: Prestación({id})" + (!string.IsNullOrEmpty(beneficiario) ? " Beneficiario(" + beneficiario + ")." : ".") + " Mensaje: " + mensaje);
            }
        }

        /// <summary>
        /// Undoes the reporting of every benefit in the list, group by group. It uses the general
        /// schema motor for each group and the schedule code stored on each benefit. Progress is
        /// written with the same rule and percentages as in ConstruirDetallePagos.
        /// </summary>
        private void ReversarDetallePagos(List<BonoPago> prestacionLista)
        {
            int vPorcentaje = 0;
            int contador = 0;

            foreach (var prestacionEntidad in prestacionLista.Select(x => x.CodEntidad).Distinct().ToList())
            {
                Motor motor = ObtenerMotorGeneral();

                using (var bonoPensionalPrc = new BonoPensionalPrc(motor))
                {
                    foreach (var prestacionItem in prestacionLista.Where(x => x.CodEntidad == prestacionEntidad))
                    {
                        contador++;
                        vPorcentaje = (contador * 100) / _totalRegistros;

                        if (contador == 1 || contador % 100 == 0 || contador == _totalRegistros)
                            _procesoEstadoPrc.EstadoSet(_codProceso, EnumProcesoEstadoFM.P.ToString(), $"{_mensajeGeneral}. Reversando prestación {prestacionItem.CodPrestacion}.", vPorcentaje);

                        bonoPensionalPrc.ReversarPagoBono(prestacionItem.CodPrestacion, prestacionItem.CodCronogramaPago);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the service address, the endpoint path, and the retry count and wait from the
        /// application settings. It then calls the client. Failures in either step are not thrown
        /// but returned as a response with status "-1" and the error text, so Ejecutar handles them
        /// as a rejection and reverses.
        /// </summary>
        private async Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            string peopleSoftUrl, peopleSoftUriPagosMasivos;
            PollyConfig pollyConfig;

            try
            {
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
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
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
                ClientePeopleSoftPago cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
                RespuestaPagoPrestacion respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos);

                return respuesta;
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);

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

        /// <summary>
        /// Builds a motor for the general schema, whose connection code is read from the
        /// CONEXION_GEN setting of the current motor. The connection is resolved the same way as in
        /// ObtenerMotorEntidad.
        /// </summary>
        private Motor ObtenerMotorGeneral()
        {
            try
            {
                string codConexion = Motor.LeerConfiguracion2("CONEXION_GEN", "");

                if (string.IsNullOrWhiteSpace(codConexion))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (ConexionBD conexionBD = new ConexionBD(Motor))
                {
                    Conexion_MH conexionMH = conexionBD.Seleccionar(codConexion);
                    if (conexionMH == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    string clave = "<CLAVE_CONEXION>";
                    string usuario = conexionMH.USUARIOBD;
                    string pass = conexionMH.CLAVEBD;
                    pass = SeguridadBD.Desencriptar(pass, clave);
                    string cadenaConexion = conexionMH.CADENACONEXION;
                    int tipoBD = Convert.ToInt32(conexionMH.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexionMH.PROVEEDORBD);

                    Certificado cer = new Certificado(usuario, pass, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion, string.Empty, string.Empty, string.Empty, 1);
                    Motor motor = new Motor(cer);

                    motor.Certificado.Usuario = Motor.Certificado.Usuario;

                    return motor;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + ex.Message);
            }
        }

        #endregion Construir Items

        /// <summary>
        /// Keeps only ASCII letters, digits and whitespace. The listed accented vowels and ñ are
        /// first mapped to their plain letters, then everything else that remains is removed. So
        /// "Núñez-Peña" becomes "NunezPena".
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            valor = valor.Replace("ñ", "n").Replace("Ñ", "N")
                         .Replace("á", "a").Replace("Á", "A")
                         .Replace("é", "e").Replace("É", "E")
                         .Replace("í", "i").Replace("Í", "I")
                         .Replace("ó", "o").Replace("Ó", "O")
                         .Replace("ú", "u").Replace("Ú", "U");

            valor = System.Text.RegularExpressions.Regex.Replace(valor, "[^a-zA-Z0-9\\s]", string.Empty);

            return valor;
        }

        /// <summary>
        /// Static form of ObtenerMotorGeneral, used by the constructor. It takes the motor to read
        /// from as an argument and copies that motor's user onto the new general schema motor.
        /// </summary>
        private static Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                string codConexion = motor.LeerConfiguracion2("CONEXION_GEN", "");

                if (string.IsNullOrWhiteSpace(codConexion))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    Conexion_MH conexionMH = conexionBD.Seleccionar(codConexion);
                    if (conexionMH == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    string clave = "<CLAVE_CONEXION>";
                    string usuario = conexionMH.USUARIOBD;
                    string pass = conexionMH.CLAVEBD;
                    pass = SeguridadBD.Desencriptar(pass, clave);
                    string cadenaConexion = conexionMH.CADENACONEXION;
                    int tipoBD = Convert.ToInt32(conexionMH.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexionMH.PROVEEDORBD);

                    Certificado cer = new Certificado(usuario, pass, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion, string.Empty, string.Empty, string.Empty, 1);
                    Motor motorGen = new Motor(cer);

                    motorGen.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorGen;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        #endregion Funciones Aux
    }
}
