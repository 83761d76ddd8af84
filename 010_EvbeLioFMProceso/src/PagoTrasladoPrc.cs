/*
 * Reports the payments of a transfer schedule to an external payment service and undoes the
 * per-payment report marks when the service does not accept them. Inicializar must run first to
 * set the process code, schedule code and user; Ejecutar then validates and locks the schedule and
 * loads its pending payments. It builds one voucher (header, one invoice line, one distribution
 * line, one payment line, and one dispersal entry per payment), sends it, and either records the
 * reported date or reverses. The private builders share state through fields: the alias table
 * feeds every ValorAlias lookup, and running totals and counters grow across per-payment calls.
 * Entity databases are reached through connections built from stored connection records.
 */
using Polly;
using Polly.Retry;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Run state lives in fields that the private builder methods read and update, so the builders
    /// must be called in the order EnviarAPeopleSoft uses.
    /// </summary>
    public class PagoTrasladoPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// These three helpers are created in the constructor and disposed in Dispose.
        /// </summary>
        private ProcesoEstadoPrc? _procesoEstadoPrc;
        private TrasladoAportePrc? _trasladoPrc;
        private CronogramaBD? _cronogramaBD;

        /// <summary>
        /// Set by Inicializar and read throughout Ejecutar and the builders.
        /// </summary>
        private long _codProceso;
        private string _codCronogramaTexto;
        private string _usuario;

        /// <summary>
        /// Divisor for every progress percentage; Ejecutar sets it from the list count only after
        /// returning early on an empty list, so it is not zero when the loops run.
        /// </summary>
        private int _totalRegistros = 0;
        /// <summary>
        /// Sum of the integer payment amounts, written into the header gross amount and both
        /// merchandise amounts once every dispersal entry has been added.
        /// </summary>
        private long _total = 0;
        private int _valor = 0;
        /// <summary>
        /// Pre-incremented for each dispersal entry, so the first entry gets "1", the second "2",
        /// and so on.
        /// </summary>
        private decimal _conTercero = 0;

        /// <summary>
        /// Bank list for the current entity; reset to null at the start of each entity so that
        /// entity's first selection asks for it.
        /// </summary>
        private List<PE.Modelo.Banco_MPE>? _bancoLista = null;

        private string _mensajeGeneral;

        /// <summary>
        /// Alias rows loaded by EnviarAPeopleSoft; every ValorAlias call searches this list.
        /// </summary>
        private List<Modelo.AliasNumeroDet_MFM>? _aliasLista;

        private string _nombreCompleto;

        private Motor _motoGeneral;

        /// <summary>
        /// Resolves the general-schema connection first, because the transfer helper runs on that
        /// connection while the status and schedule helpers use the motor passed in; a failure
        /// surfaces as ApplicationException from the static helper.
        /// </summary>
        public PagoTrasladoPrc(Motor MotorBD) : base(MotorBD)
        {
            _motoGeneral = ObtenerMotorGeneral(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _trasladoPrc = new TrasladoAportePrc(_motoGeneral);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// Helpers are disposed only when called from Dispose, but the fields are nulled on every
        /// call so later use fails on the null-forgiving accesses.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc?.Dispose();
                _trasladoPrc?.Dispose();
                _cronogramaBD?.Dispose();
            }

            _procesoEstadoPrc = null;
            _trasladoPrc = null;
            _cronogramaBD = null;

            base.Dispose(disposing);
        }
        /// <summary>
        /// Parameter position 0 is the schedule code and position 1 the user; each is cast to
        /// string, so a value of another type throws InvalidCastException.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro>? parametros)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _usuario = (string)parametros.ValorParametro(1);
        }

        /// <summary>
        /// Lets callers that pass a state object start the run; the argument is ignored.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        /// <summary>
        /// Status codes used: "P" while running, "T" when finished with nothing to report or on
        /// acceptance, "E" on rejection or error. The lock flag and the payment list decide what
        /// the catch and finally blocks undo.
        /// </summary>
        public void Ejecutar()
        {
            bool cronogramaBloqueado = false;
            List<PE.Modelo.TrasladoPago>? prestacionLista = null;
            try
            {
                // 1 - Inicializar el proceso
                _mensajeGeneral = $"Pago Prestaciones: CodCronograma = {_codCronogramaTexto}";
                // First status at 0 percent, before any database read, so a failure below still
                // has a process record to update.
                _procesoEstadoPrc!.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}.", 0, false);
                
                // 2 - Consultar y validar el cronograma
                Cronograma_MFM? cronograma = _cronogramaBD!.Seleccionar(_codCronogramaTexto);

                // A missing schedule throws before the lock is taken, so finally leaves the
                // schedule state untouched.
                if (cronograma == null)
                    throw new ApplicationException($"No se encontro el cronograma {_codCronogramaTexto}");

                // Only schedules of type 7 pass; the error message identifies these as transfer
                // schedules.
                if (cronograma!.CODTIPOCRONOGRAMA != 7M)
                    throw new ApplicationException("Solo es válido para cronogramas de Traslados");

                // A schedule already blocked is refused here, before the flag is set, so finally
                // never releases a lock held by another process.
                if (cronograma!.CODESTADOCRONOGRAMA == (int)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");
                    
                // 3 - Bloquear el cronograma de la aplicación
                _cronogramaBD!.ActualizarEstadoCronograma(_codCronogramaTexto, Modelo.EnumEstadoCronogramaFM.Bloqueado);
                // The flag is set only after the state update succeeds; if the update throws,
                // finally does not try to restore the state.
                cronogramaBloqueado = true;

                // 4 - Seleccionar las prestaciones
                prestacionLista = _trasladoPrc!.CargarParaPagoListaTraslado(cronograma, _codCronogramaTexto);
                    
                // An empty or null list ends the run with status "T" at 100 percent; the return
                // still passes through finally, which unlocks the schedule.
                if (prestacionLista == null || !prestacionLista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", $" No hay prestaciones para reportar asociadas al cronograma {_codCronogramaTexto}. Proceso Terminado.", 100, false);
                    return;
                }
                
                // One timestamp serves both header dates and the reported date stored on success.
                DateTime cronogramaFecha = DateTime.Now;
                // Must be set before EnviarAPeopleSoft, whose detail loop divides by it.
                _totalRegistros = prestacionLista.Count;
                
                // 5 - Construir el mensaje de envío y enviar
                PE.Modelo.PeopleSoft.RespuestaPagoPrestacion? respuestaPS = EnviarAPeopleSoft(prestacionLista, cronogramaFecha, _codCronogramaTexto);
                // The list is still set at this point, so the catch below reverses the payments
                // already marked while building the detail.
                if (respuestaPS is null)
                    throw new ApplicationException($"La respuesta recibida por la entidad es nula.");

                // 6 - Determinar la respuesta y realizar las acciones correctivas
                if (respuestaPS.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
                {
                    // Status "0" is the only value treated as acceptance.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Finalizando proceso.", 99, false);
                    // The list is cleared so that an error from here on does not reverse the
                    // payments the external service accepted.
                    prestacionLista = null;
                    _cronogramaBD!.ActualizarCronogramaFechaReportado(_codCronogramaTexto, cronogramaFecha);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", $" Proceso Terminado. Se procesaron {_totalRegistros} prestaciones correspondientes al cronograma {_codCronogramaTexto}. Respuesta: {respuestaPS.ETY_COMPROBANTES_AP_RS.ESTADO} - Correcta la transacción.", 100, false);
                }
                else
                {
                    // Any other status, including the "-1" that InteroperabilidadPeopleSoft
                    // returns for configuration or call failures, leads here.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Reversando proceso.", 99, false);

                    // Undoes the report mark placed on every payment while the detail was built.
                    ReversarDetallePagos(prestacionLista!);

                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", $" Proceso Terminado. Se procesaron {_totalRegistros} prestaciones correspondientes al cronograma {_codCronogramaTexto}. Respuesta: {respuestaPS.ETY_COMPROBANTES_AP_RS.ESTADO} - {respuestaPS.ETY_COMPROBANTES_AP_RS.DESCRIPCION}.", 100, false);
                }
            }
            catch (ApplicationException ex)
            {
                // Reversal runs only while the list is still set, which is false after acceptance
                // because the success branch clears it.
                try
                {
                    if (prestacionLista != null && prestacionLista.Any())
                        ReversarDetallePagos(prestacionLista);

                    _procesoEstadoPrc!.EstadoSet(_codProceso, "E", $" {ex.Message}.", 100, false);
                }
                catch (Exception ex1)
                {
                    // If reversal fails, its message is appended to the original one so both
                    // causes appear in the final status.
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex1);
                    UtilHG.EventoCatch(ex1);
                    _procesoEstadoPrc!.EstadoSet(_codProceso, "E", $" {ex.Message}. Reversando: {mensaje}.", 100, false);
                }

            }
            catch (Exception ex)
            {
                // Unexpected exceptions are also logged through EventoCatch, unlike the
                // ApplicationException branch.
                try
                {
                    if (prestacionLista != null && prestacionLista.Any())
                        ReversarDetallePagos(prestacionLista);
                    
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    UtilHG.EventoCatch(ex);
                    _procesoEstadoPrc!.EstadoSet(_codProceso, "E", $" {mensaje}.", 100, false);
                }
                catch (Exception ex1)
                {
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    string mensaje1 = UtilHGPrc.ObtenerCadenaMensajeException(ex1);
                    UtilHG.EventoCatch(ex);
                    UtilHG.EventoCatch(ex1);
                    _procesoEstadoPrc!.EstadoSet(_codProceso, "E", $" {mensaje}. Reversando: {mensaje1}", 100, false);
                }
            }
            finally
            {
                // Runs on every path once the lock was taken, including the early return for an
                // empty list, and puts the schedule back in the Generado state.
                if (cronogramaBloqueado)
                {
                    _cronogramaBD!.ActualizarEstadoCronograma(_codCronogramaTexto, Modelo.EnumEstadoCronogramaFM.Generado);
                }
            }
        }

        

        /// <summary>
        /// Loads the three alias groups, builds the header and the three one-row sections, then the
        /// per-payment detail, and sends the voucher synchronously. The detail must come last
        /// because it writes the totals into the invoice and distribution rows created just before.
        /// Building the detail also marks each payment as reported in its entity database, so this
        /// call changes data even if the send fails.
        /// </summary>
        private PE.Modelo.PeopleSoft.RespuestaPagoPrestacion? EnviarAPeopleSoft(List<PE.Modelo.TrasladoPago> prestacionLista, DateTime cronogramaFecha, string codCronogramaTexto)
        {
            AliasNumeroDetPrc aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);

            // A fresh list on each call; a group that returns nothing is skipped and its lookups
            // yield empty strings unless existence is required.
            _aliasLista = new List<Modelo.AliasNumeroDet_MFM>();

            // Alias general
            List<Modelo.AliasNumeroDet_MFM>? aliasNumeroDetLista = aliasNumeroDetPrc.SeleccionarLista("PAGTRACAM");
            if (aliasNumeroDetLista != null && aliasNumeroDetLista.Any())
                _aliasLista.AddRange(aliasNumeroDetLista);

            // Alias Tipo Documento
            aliasNumeroDetLista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
            if (aliasNumeroDetLista != null && aliasNumeroDetLista.Any())
                _aliasLista.AddRange(aliasNumeroDetLista);

            // Alias Tipo Cuenta
            aliasNumeroDetLista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
            if (aliasNumeroDetLista != null && aliasNumeroDetLista.Any())
                _aliasLista.AddRange(aliasNumeroDetLista);

            // Construimos la cabecera
            PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion = ConstruirCabecera(cronogramaFecha, codCronogramaTexto);
            // These three must run before ConstruirDetallePagos, which updates the merchandise
            // amount of their first rows.
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);

            // Construimos el detalle
            ConstruirDetallePagos(prestacionLista, pagoPrestacion);

            // Enviamos a PeopleSoft
            RespuestaPagoPrestacion respuesta = AsyncUtil.RunSync<RespuestaPagoPrestacion>(() => InteroperabilidadPeopleSoft(pagoPrestacion));

            // RunSync blocks until the task finishes; the response is never null when
            // InteroperabilidadPeopleSoft catches an error, because it builds a "-1" response.
            return respuesta;
        }

        /// <summary>
        /// Both dates use the year-month-day pattern with a four-digit year; the gross amount
        /// starts at "0" and is replaced after the detail totals are known. Every other field comes
        /// from a PAGTRACAM entry prefixed ENC_, and a missing entry leaves that field as an empty
        /// string.
        /// </summary>
        private PE.Modelo.PeopleSoft.PagoPrestacion ConstruirCabecera(DateTime cronogramaFecha, string codCronogramaTexto)
        {
            PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion = new PE.Modelo.PeopleSoft.PagoPrestacion
            {

                // Datos específicos de cabecera
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0",
                INVOICE_ID = codCronogramaTexto
            };

            pagoPrestacion.BUSINESS_UNIT = ValorAlias("PAGTRACAM", "ENC_BUSINESS_UNIT");
            pagoPrestacion.VCHR_BLD_KEY_N2 = ValorAlias("PAGTRACAM", "ENC_VCHR_BLD_KEY_N2");
            pagoPrestacion.VOUCHER_ID = ValorAlias("PAGTRACAM", "ENC_VOUCHER_ID");
            pagoPrestacion.ORIGIN = ValorAlias("PAGTRACAM", "ENC_ORIGIN");
            pagoPrestacion.TAX_EXEMPT = ValorAlias("PAGTRACAM", "ENC_TAX_EXEMPT");
            pagoPrestacion.MATCH_ACTION = ValorAlias("PAGTRACAM", "ENC_MATCH_ACTION");
            pagoPrestacion.VCHR_SRC = ValorAlias("PAGTRACAM", "ENC_VCHR_SRC");
            pagoPrestacion.VAT_CALC_TYPE = ValorAlias("PAGTRACAM", "ENC_VAT_CALC_TYPE");
            pagoPrestacion.VAT_ENTRD_AMT = ValorAlias("PAGTRACAM", "ENC_VAT_ENTRD_AMT");
            pagoPrestacion.VENDOR_ID = ValorAlias("PAGTRACAM", "ENC_VENDOR_ID"); 
            pagoPrestacion.DESCR254_MIXED = ValorAlias("PAGTRACAM", "ENC_DESCR254_MIXED"); 
            pagoPrestacion.BUSINESS_UNIT_PO = ValorAlias("PAGTRACAM", "ENC_BUSINESS_UNIT_PO");
            pagoPrestacion.PO_ID = ValorAlias("PAGTRACAM", "ENC_PO_ID");
            pagoPrestacion.DST_CNTRL_ID = ValorAlias("PAGTRACAM", "ENC_DST_CNTRL_ID");

            return pagoPrestacion;
        }

        /// <summary>
        /// Finds the row whose group and entry codes both match and returns its output value. With
        /// no match it returns an empty string, or throws ApplicationException when
        /// validarExistencia is true. With duplicate rows the first in list order wins, and the
        /// order follows the load order in EnviarAPeopleSoft.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA ==  codEntrada))
            {
                if (validarExistencia == true)
                    throw new ApplicationException($"No se pudo resolver la homologación: Alias={codAliasNumero}, Entrada={codEntrada}");

                return string.Empty;
            }
            
            // The null-forgiving operator relies on the Any check above having found a match.
            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada)!.CODSALIDA;
        }

        /// <summary>
        /// One invoice line whose fields come from PAGTRACAM entries prefixed LIN_.
        /// </summary>
        private void ConstruirLineaFactura(PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_LINEA = new PE.Modelo.PeopleSoft.DetalleLinea
            {
                LIN_STG = new List<PE.Modelo.PeopleSoft.Linea>
                {
                    new PE.Modelo.PeopleSoft.Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGTRACAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0", // Se actualiza al final de la construcción
                        VAT_USE_ID = ValorAlias("PAGTRACAM", "LIN_VAT_USE_ID")

                    }
                }
            };
        }

        /// <summary>
        /// Keys are "DIS_" + concepto + suffix; with concepto set to "NA" the account entry, for
        /// example, is looked up as "DIS_NA_ACCOUNT".
        /// </summary>
        private void ConstruirLineaDistribucion(PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion)
        {
            string concepto = "NA";

            pagoPrestacion.DETALLE_DISTRIBUCION = new PE.Modelo.PeopleSoft.DetalleDistribucion
            {
                DST_STG = new List<PE.Modelo.PeopleSoft.Distribucion>
                {
                    new PE.Modelo.PeopleSoft.Distribucion
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0", // Se actualiza al final de la construcción
                        CHARTFIELD1 = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGTRACAM", "DIS_" + concepto + "_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// One payment line whose fields all come from PAGTRACAM entries prefixed PAG_.
        /// </summary>
        private void ConstruirLineaPago(PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_PAGO = new PE.Modelo.PeopleSoft.DetallePago
            {
                PYM_STG = new List<PE.Modelo.PeopleSoft.Pago>
                {
                    new PE.Modelo.PeopleSoft.Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGTRACAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGTRACAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGTRACAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGTRACAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGTRACAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGTRACAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGTRACAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGTRACAM", "PAG_REMIT_VENDOR")

                    }
                }
            };
        }

        /// <summary>
        /// Reads the entity's connection code from ENTIDAD_TH, loads that connection record,
        /// decrypts its password and builds a Motor for it. Any failure, including the
        /// ApplicationExceptions thrown inside, is wrapped in a new ApplicationException whose
        /// message starts with the connection error text, so Ejecutar handles it in its first
        /// catch.
        /// </summary>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            try
            {
                using (ConexionBD conexionBD = new ConexionBD(Motor))
                {
                    string codConexionEntidad = Motor.LeerEscalar($"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {codEntidad}", "").ToString();

                    // A blank connection code means the entity row was not found, and the run
                    // stops.
                    if (string.IsNullOrWhiteSpace(codConexionEntidad))
                        throw new ApplicationException($"No existe la entidad con identificador {codEntidad}");

                    Conexion_MH? conexion = conexionBD.Seleccionar(codConexionEntidad);

                    if (conexion == null)
                        throw new ApplicationException($"No fue posible cargar la conexión de la entidad {codEntidad}");

                    string claveEncriptar = "CLAVE_CIFRADO_PLACEHOLDER";
                    string usuario = conexion.USUARIOBD;
                    string clave = conexion.CLAVEBD;
                    // The stored password is decrypted before the certificate is built.
                    clave = SeguridadBD.Desencriptar(clave, claveEncriptar);
                    string cadena = conexion.CADENACONEXION;
                    // The numeric type and provider codes are converted to int and cast to their
                    // enums; non-numeric values throw and are wrapped by the catch below.
                    int tipo = Convert.ToInt32(conexion.TIPOBD);
                    int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                    Certificado certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, codConexionEntidad, string.Empty, string.Empty, string.Empty, 1);

                    Motor motorEst = new Motor(certificado);
                    // The new connection carries the user of the current one.
                    motorEst.Certificado.Usuario = Motor.Certificado.Usuario;

                    return motorEst;
                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + ex.Message);
            }
        }

        /// <summary>
        /// Walks the payments grouped by entity, opening one connection and one transfer helper per
        /// entity. Each payment is checked, its details are loaded, it is marked as reported, and a
        /// dispersal entry is added. The progress counter runs across all entities: with 250
        /// payments, status is written at record 1 (0 percent), 100 (40), 200 (80) and 250 (100)
        /// under integer division.
        /// </summary>
        private void ConstruirDetallePagos(List<PE.Modelo.TrasladoPago> prestacionLista, PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_DISPERSION = new PE.Modelo.PeopleSoft.DetalleDispersion
            {
                TER_STG = new List<PE.Modelo.PeopleSoft.Dispersion>()
            };

            Modelo.PagoTrasladoItem pagoTrasladoItem;
            Motor? motorEntidad;
            int porcentajeActual = 0;
            int registroActual = 0;

            // Distinct keeps the order in which entities first appear; a null entity code makes
            // .Value throw InvalidOperationException.
            foreach (decimal? codEntidad in prestacionLista.Select(x => x.CodEntidad).Distinct())
            {
                motorEntidad = ObtenerMotorEntidad(codEntidad!.Value);

                // Cleared per entity so the first selection for this entity asks for its banks.
                _bancoLista = null;

                using (TrasladoAportePrc trasladoPrc2 = new TrasladoAportePrc(motorEntidad))
                {
                    foreach (PE.Modelo.TrasladoPago item in prestacionLista.Where(x => x.CodEntidad == codEntidad))
                    {
                        registroActual++;

                        porcentajeActual = (registroActual * 100) / _totalRegistros;

                        if (registroActual == 1 || registroActual % 100 == 0 || registroActual == _totalRegistros)
                            _procesoEstadoPrc!.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Procesando prestación {item.CodPrestacion}.", porcentajeActual, false);

                        // Any state other than 24 aborts the whole build; payments already marked
                        // earlier in this loop stay in the list, so Ejecutar's catch reverses
                        // them.
                        if (item.CodEstadoPrestacionTraslado != 24M)
                            throw new ApplicationException($"No se puede reportar una prestación en estado {item.CodEstadoPrestacionTraslado}");

                        // The second argument is true only while no bank list has been cached for
                        // the current entity.
                        pagoTrasladoItem = trasladoPrc2!.SeleccionarPagoTraslado(item.CodPrestacion, _bancoLista == null);

                        if (_bancoLista == null)
                            _bancoLista = pagoTrasladoItem.BancoLista;

                        // Marked before the voucher is sent; a rejection or later error relies on
                        // ReversarDetallePagos to undo this.
                        trasladoPrc2.ReportarPagoTraslado(item.CodPrestacion);

                        // A null payment value makes .Value throw here, which the caller's generic
                        // catch handles.
                        ConstruirDetallePagoPrestacion(pagoTrasladoItem, pagoPrestacion, item.ValorPago!.Value);
                    }
                }
            }

            // Actualizar totales en los registros de cabecera
            pagoPrestacion.GROSS_AMT = _total.ToString();
            // Both targets are the single rows created by ConstruirLineaFactura and
            // ConstruirLineaDistribucion.
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }
        
        /// <summary>
        /// Rejects non-positive values and converts the amount with Convert.ToInt32, which rounds
        /// to the nearest integer and to even on halves, so 1500.5 becomes 1500 and 1501.5 becomes
        /// 1502. The name is built from four parts; with parts "A", "", "B", "" it becomes "A  B ",
        /// then "A B " and finally "A B". Any error is rethrown as ApplicationException that names
        /// the prestación and employee.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(Modelo.PagoTrasladoItem pagoTrasladoItem, PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion, decimal valor)
        {
            string codPrestacion = $"Código={pagoTrasladoItem.Traslado.CODPRESTACION}, Empleado={pagoTrasladoItem.Prestacion.CODEMPLEADO}";
            string codBeneficiario = "";
            try
            {
                if (valor <= 0)
                    throw new ApplicationException("No se puede reportar una prestación con valor menor o igual a cero");

                _valor = Convert.ToInt32(valor);

                _nombreCompleto = $"{pagoTrasladoItem.PrestacionInfo.APELLIDO1} {pagoTrasladoItem.PrestacionInfo.APELLIDO2} {pagoTrasladoItem.PrestacionInfo.NOMBRE1} {pagoTrasladoItem.PrestacionInfo.NOMBRE2}".Replace("  ", " ").Trim();

                // Construcción del detalle de dispersión
                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new PE.Modelo.PeopleSoft.Dispersion
                {
                    FI_CONS_TERCERO = (++_conTercero).ToString(),
                    NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoTrasladoItem.PrestacionInfo.CODTIPODOCUMENTO.ToString("#0"), true),
                    NATIONAL_ID = ReemplazarNoAlfanumericos(pagoTrasladoItem.PrestacionInfo.NUMDOCUMENTO!),
                    BRANCH_NAME = ValorAlias("PAGTRACAM", "DET_BRANCH_NAME"),
                    FI_ID_PAGO_ARCH_EX = ValorAlias("PAGTRACAM", "DET_FI_ID_PAGO_ARCH_EX"),
                    MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                    DESCR254 = ReemplazarNoAlfanumericos(_nombreCompleto),
                    ADDRESS1 = ValorAlias("PAGTRACAM", "DET_ADDRESS1"),
                    ADDRESS2 = ValorAlias("PAGTRACAM", "DET_ADDRESS2"),
                    ADDRESS3 = ValorAlias("PAGTRACAM", "DET_ADDRESS3")
                });
                
                // Added only after the entry has been added, so a failed payment does not count
                // toward the totals.
                _total += _valor;
            }
            catch (Exception ex)
            {
                string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException($"Error: Prestación({codPrestacion})" + (!string.IsNullOrEmpty(codBeneficiario) ? $" Beneficiario({codBeneficiario})." : ".") + $" Mensaje: {msg}");
            }
        }

        /// <summary>
        /// Mirrors the detail loop's grouping by entity and its progress formula, and calls
        /// ReversarPagoTraslado for every payment in the list, whether or not the build reached it,
        /// passing each payment's own schedule code.
        /// </summary>
        private void ReversarDetallePagos(List<PE.Modelo.TrasladoPago> prestacionLista)
        {
            Motor? motorEntidad;
            int porcentajeActual = 0;
            int registroActual = 0;

            foreach (decimal? codEntidad in prestacionLista.Select(x => x.CodEntidad).Distinct())
            {
                motorEntidad = ObtenerMotorEntidad(codEntidad!.Value);

                using (TrasladoAportePrc trasladoPrc = new TrasladoAportePrc(motorEntidad))
                {
                    foreach (PE.Modelo.TrasladoPago item in prestacionLista.Where(x => x.CodEntidad == codEntidad))
                    {

                        registroActual++;

                        porcentajeActual = (registroActual * 100) / _totalRegistros;

                        if (registroActual == 1 || registroActual % 100 == 0 || registroActual == _totalRegistros)
                            _procesoEstadoPrc!.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Reversando prestación {item.CodPrestacion}.", porcentajeActual, false);

                        trasladoPrc.ReversarPagoTraslado(item.CodPrestacion, item.CodCronogramaPago);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the service URL, path and retry settings from app settings, then sends the
        /// voucher. A failure in either step becomes a response with ESTADO "-1" and a description
        /// instead of an exception, so Ejecutar treats it as a rejection. A missing numeric setting
        /// converts to 0, because Convert.ToInt32 of null returns 0.
        /// </summary>
        private async Task<PE.Modelo.PeopleSoft.RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PE.Modelo.PeopleSoft.PagoPrestacion pagoPrestacion)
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
                return new PE.Modelo.PeopleSoft.RespuestaPagoPrestacion()
                {
                    ETY_COMPROBANTES_AP_RS = new PE.Modelo.PeopleSoft.DetalleRespuestaPagoPrestacion()
                    {
                        ESTADO = "-1",
                        DESCRIPCION = $"Error configurando el llamado a servicios GALBEDEX. {mensaje}"
                    }
                };
            }

            try
            {
                // The retry settings read above are handed to the client together with the base
                // URL.
                ClientePeopleSoftPago cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
                RespuestaPagoPrestacion respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos, null);

                return respuesta;
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return new PE.Modelo.PeopleSoft.RespuestaPagoPrestacion()
                {
                    ETY_COMPROBANTES_AP_RS = new PE.Modelo.PeopleSoft.DetalleRespuestaPagoPrestacion()
                    {
                        ESTADO = "-1",
                        DESCRIPCION = mensaje
                    }
                };
            }
        }

        /// <summary>
        /// Reads the CONEXION_GEN setting through the current motor, loads that connection record
        /// and builds a Motor with the decrypted password and the current user; a blank setting or
        /// a missing record throws ApplicationException.
        /// </summary>
        private Motor ObtenerMotorGeneral()
        {
            try
            {
                string conexionGeneral = Motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(conexionGeneral))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (ConexionBD conexionBD = new ConexionBD(Motor))
                {
                    Conexion_MH? conexion = conexionBD.Seleccionar(conexionGeneral);

                    if(conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    string claveEncriptar = "CLAVE_CIFRADO_PLACEHOLDER";
                    string usuario = conexion.USUARIOBD;
                    string clave = conexion.CLAVEBD;
                    clave = SeguridadBD.Desencriptar(clave, claveEncriptar);
                    string cadena = conexion.CADENACONEXION;
                    int tipo = Convert.ToInt32(conexion.TIPOBD);
                    int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                    Certificado certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexionGeneral, string.Empty, string.Empty, string.Empty, 1);

                    Motor motorEst = new Motor(certificado);
                    motorEst.Certificado.Usuario = Motor.Certificado.Usuario;
     
                    return motorEst;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + ex.Message);
            }
        }

        /// <summary>
        /// First maps ñ and the acute-accented vowels, in either case, to plain letters, then
        /// deletes every character that is not an ASCII letter, digit or whitespace. For example
        /// "Ñandú-12" becomes "Nandu12". Other marked letters, such as ü, are removed, not mapped.
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            // Reemplazar caracteres específicos con caracteres alfanumericos
            valor = valor
                .Replace("ñ", "n")
                .Replace("Ñ", "N")
                .Replace("á", "a")
                .Replace("Á", "A")
                .Replace("é", "e")
                .Replace("É", "E")
                .Replace("í", "i")
                .Replace("Í", "I")
                .Replace("ó", "o")
                .Replace("Ó", "O")
                .Replace("ú", "u")
                .Replace("Ú", "U");

            // Esta regex conserva: letras del abecedario, números del 0 al 9 y espacios.
            valor = Regex.Replace(valor, @"[^a-zA-Z0-9\s]", string.Empty);
            // Whitespace, including tabs and line breaks, survives the regex.
            return valor;
        }

        /// <summary>
        /// Used by the constructor to build the general-schema connection from the motor passed in.
        /// It follows the same steps as the instance version and wraps any failure in
        /// ApplicationException with a general connection message.
        /// </summary>
        private static Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                string conexionGeneral = motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(conexionGeneral))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    Conexion_MH? conexion = conexionBD.Seleccionar(conexionGeneral);

                    if (conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    string claveEncriptar = "CLAVE_CIFRADO_PLACEHOLDER";
                    string usuario = conexion.USUARIOBD;
                    string clave = conexion.CLAVEBD;
                    clave = SeguridadBD.Desencriptar(clave, claveEncriptar);
                    string cadena = conexion.CADENACONEXION;
                    int tipo = Convert.ToInt32(conexion.TIPOBD);
                    int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                    Certificado certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexionGeneral, string.Empty, string.Empty, string.Empty, 1);

                    Motor motorEst = new Motor(certificado);
                    motorEst.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorEst;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }
    }
}
