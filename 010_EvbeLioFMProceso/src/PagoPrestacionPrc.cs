/*
 * Reports the payments of a schedule's benefits to an external accounting service and records the
 * outcome. Inicializar stores the process and schedule codes. Ejecutar then locks the schedule,
 * loads its benefits and builds one payment document: a header, one invoice line, one distribution
 * line, one payment line and dispersion entries for the payees. It sends the document through a
 * synchronous wrapper around an async client. Each payee's data is fetched per entity, over that
 * entity's HTTP API or through a direct database engine built from stored connection data, and the
 * reported amounts are written back the same way. A response state of "0" marks the schedule as
 * reported; any other state, or an error, reverses the payment marks. Instance fields carry the
 * alias table, bank list, totals and counters between the private methods, so the builders rely on
 * the order EnviarAPeopleSoft calls them in.
 */
using System;
using EvbeLio.FM.Modelo;
using System.Collections.Generic;
using EvbeLio.FM.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Configuration;
using System.Linq;
using EvbeLio.CL.Proceso;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoPrestacion_MFM = FendaNo.Modelo.FM.PagoPrestacion_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;

namespace EvbeLio.FM.Proceso
{
    // Clase c# para reportar a PeopleSoft el pago de las prestaciones de un cronograma
    public class PagoPrestacionPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Helpers built on the base Motor in the constructor and disposed in Dispose: the first
        /// writes process state and progress, the second reads entities and connections and calls
        /// entity APIs, the third reads and updates the schedule.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private CronogramaBD _cronogramaBD;

        /// <summary>
        /// Number of benefits loaded by Ejecutar and the divisor for progress percentages in both
        /// entity loops; it is never zero there because an empty list returns before them.
        /// </summary>
        private int _totalRegistros = 0;
        /// <summary>
        /// Running sum of every MONETARY_AMOUNT added to the dispersion; at the end it becomes
        /// GROSS_AMT and both MERCHANDISE_AMT values.
        /// </summary>
        private long _total = 0;
        private int _valor = 0;
        /// <summary>
        /// Pre-incremented for each dispersion entry, so FI_CONS_TERCERO runs 1, 2, 3 across all
        /// benefits of the document.
        /// </summary>
        private decimal _conTercero = 0;

        /// <summary>
        /// Set by Inicializar, which has to run before Ejecutar.
        /// </summary>
        private long _codProceso;
        private string _codCronogramaTexto;
        /// <summary>
        /// Prefix of every progress message, built at the start of Ejecutar.
        /// </summary>
        private string _mensajeGeneral;
        /// <summary>
        /// The alias table is filled by EnviarAPeopleSoft and read by ValorAlias, which finds
        /// nothing before that fill. The bank list is reset for each entity, filled from that
        /// entity's first benefit response and read by ObtenerCodSuperBancaria.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        private List<Banco_MPE> _bancoLista = null;

        private ActualizarRespuestaPagoRequest _actualizarRespuestaPagoRequest;
        /// <summary>
        /// Read from settings in ConstruirDetallePagos, so the API branch of
        /// ActualizarValorReportado depends on that method having run first.
        /// </summary>
        private string _uriActualizarRespuestaPago;

        /// <summary>
        /// Every helper is built on the Motor of the base class, so schedule, state and entity
        /// reads share one engine.
        /// </summary>
        public PagoPrestacionPrc(Motor MotorBD)
            :
            base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// Helpers are disposed only on an explicit dispose; the references are dropped in both
        /// cases before the base class releases its own resources.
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
        /// Returns the output code (CODSALIDA) for an alias group and input code. With no match, or
        /// before the table is loaded, it returns an empty string, so optional document fields go
        /// out blank. When validarExistencia is true it throws instead, naming the group and the
        /// input. With duplicate entries the first match wins.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
            {
                if (!validarExistencia)
                    return string.Empty;

                throw new ApplicationException("No se pudo resolver la homologación: Alias=" + codAliasNumero + ", Entrada=" + codEntrada);
            }

            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Builds an engine for the entity's own database. It reads the connection code from
        /// ENTIDAD_TH through the base Motor, loads that connection record and decrypts its
        /// password. It wraps user, password, connection string, provider and database type in a
        /// Certificado. Any failure, including an unknown entity, is rethrown as an
        /// ApplicationException with a fixed prefix.
        /// </summary>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            try
            {
                using (var conexionBD = new ConexionBD(Motor))
                {
                    // An empty or whitespace code means the entity row was not found, which is
                    // turned into an explicit error.
                    var codConexion = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", codEntidad), "").ToString(); ;
                    if (string.IsNullOrWhiteSpace(codConexion))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));

                    var conexion = conexionBD.Seleccionar(codConexion);
                    string FFEncripta = "<ENCRYPTION_KEY>";
                    string _Username = conexion.USUARIOBD;
                    string _Password = conexion.CLAVEBD;
                    // The stored password is encrypted and has to be decrypted before it goes into
                    // the certificate.
                    _Password = SeguridadBD.Desencriptar(_Password, FFEncripta);
                    string _Connection = conexion.CADENACONEXION;
                    // The stored numbers are cast straight to EnumTipoBD and EnumProveedorBD, so
                    // they have to match those enums' values.
                    int _TipoBD = Convert.ToInt32(conexion.TIPOBD);
                    int _ProveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                    // se arma el motor con la configuración leída
                    Certificado cert = new Certificado(_Username, _Password, _Connection, (EnumProveedorBD)_ProveedorBD, (EnumTipoBD)_TipoBD, codConexion);
                    var motorEntidad = new Motor(cert);

                    // se asume el usuario para los datos de auditoria
                    motorEntidad.Certificado.Usuario = Motor.Certificado.Usuario;

                    return motorEntidad;
                }
            }
            catch (Exception ex)
            {
                // The original exception is flattened into text so the single wrapped exception
                // still carries the cause.
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + mensaje);
            }
        }

        /// <summary>
        /// Keeps the process code used by every state update and takes the schedule code from
        /// parameter index 0 as a string.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }
        
        /// <summary>
        /// Runs one reporting pass for the schedule set by Inicializar. EstadoSet receives "P"
        /// while the run is in progress, "T" when it ends without error and "E" when it ends in
        /// error or rejection; the final message is written at 100. The schedule is locked before
        /// any benefit is touched and released in finally. The benefits are reversed on rejection
        /// or error unless the service has already accepted them.
        /// </summary>
        public void Ejecutar()
        {
            // Becomes true only after this run has locked the schedule, so a schedule that is
            // missing or locked by someone else is never unlocked here.
            bool rollbackCronograma = false;
            // Declared outside the try so the catch blocks can reverse whatever was loaded; null
            // means there is nothing to reverse.
            List<PagoPrestacion_MFM> prestacionLista = null;

            try
            {
                _mensajeGeneral = "Pago Prestaciones: CodCronograma = " + _codCronogramaTexto;
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".", 0M, false);

                Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronograma == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                // A Bloqueado schedule is held by another run, and failing here keeps two runs
                // from reporting the same benefits.
                if (cronograma.CODESTADOCRONOGRAMA == (decimal)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                // El proceso se inicia inhabilitando la edición del cronograma
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                rollbackCronograma = true;

                // Each loaded item carries its entity code, which later decides whether the item
                // goes through an API or a direct connection.
                prestacionLista = _cronogramaBD.CargarParaPagoPrestacionLista(_codCronogramaTexto);
                if (prestacionLista == null || !prestacionLista.Any())
                {
                    // Having nothing to report ends the run as terminated, not as an error;
                    // finally still releases the lock.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones para reportar asociadas al cronograma " + _codCronogramaTexto + ". Proceso Terminado.", 100M, false);
                    return;
                }

                // One timestamp serves as the document's payment and accounting dates and as the
                // stored reported date, so all three agree.
                DateTime cronogramaFecha = DateTime.Now;
                _totalRegistros = prestacionLista.Count;

                // Building the document already marks benefits as paid and records reported
                // amounts per entity, so any failure from here on needs the reversal in the catch
                // blocks.
                RespuestaPagoPrestacion respuesta = EnviarAPeopleSoft(prestacionLista, cronogramaFecha, _codCronogramaTexto, cronograma);

                // A null response is handled as an error and reaches the catch that reverses the
                // loaded benefits.
                if (respuesta == null)
                    throw new ApplicationException("La respuesta recibida por la entidad es nula.");

                // Only ESTADO "0" counts as accepted. The "-1" that InteroperabilidadPeopleSoft
                // returns on configuration or call failures, and every other value, take the
                // reversal branch.
                if (respuesta.ETY_COMPROBANTES_AP_RS.ESTADO == "0")
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Finalizando proceso.", 99M, false);
                    // The list is cleared so that an error from here on does not reverse the
                    // payments the external service accepted.
                    prestacionLista = null;
                    // This update and the reported-date update run only after acceptance, passing
                    // the codes "P" and "C" for the schedule's benefit assignments.
                    _cronogramaBD.ActualizarAsignarPagoPrestacion(_codCronogramaTexto, "P", "C");

                    // grabar la fecha de reportado
                    _cronogramaBD.ActualizarCronogramaFechaReportado(_codCronogramaTexto, cronogramaFecha);

                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones correspondientes al cronograma {1}. Respuesta: {2} - Correcta la transacción.",
                            _totalRegistros,
                            _codCronogramaTexto,
                            respuesta.ETY_COMPROBANTES_AP_RS.ESTADO
                        ), 100M, false);
                }
                else
                {
                    // A rejection is reversed first and then closed as "E", quoting the service's
                    // ESTADO and DESCRIPCION.
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Reversando proceso.", 99M, false);
                    // dejar el estado de las prestaciones en reportado = NO y estado Padre = Pendiente
                    ReversarDetallePagos(prestacionLista);

                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones correspondientes al cronograma {1}. Respuesta: {2} - {3}.",
                            _totalRegistros,
                            _codCronogramaTexto,
                            respuesta.ETY_COMPROBANTES_AP_RS.ESTADO,
                            respuesta.ETY_COMPROBANTES_AP_RS.DESCRIPCION
                        ), 100M, false);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages go into the state as they are, without an event
                // log entry. If the reversal fails too, its error is logged and appended to the
                // original message.
                try
                {
                    // dejar el estado de las prestaciones en reportado = NO y estado Padre = Pendiente
                    if (prestacionLista != null && prestacionLista.Any())
                        ReversarDetallePagos(prestacionLista);

                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100M, false);
                }
                catch (Exception exReversar)
                {
                    string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(exReversar);
                    UtilHG.EventoCatch(exReversar);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ". Reversando: " + mensajeError + ".", 100M, false);
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged through EventoCatch, and their flattened
                // message is written as the final state.
                try
                {
                    // dejar el estado de las prestaciones en reportado = NO y estado Padre = Pendiente
                    if (prestacionLista != null && prestacionLista.Any())
                        ReversarDetallePagos(prestacionLista);

                    string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    UtilHG.EventoCatch(ex);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensajeError + ".", 100M, false);
                }
                catch (Exception exReversar)
                {
                    // When the reversal also fails, both exceptions are logged and both messages
                    // are combined in the final state.
                    string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    string mensajeErrorReversar = UtilHGPrc.ObtenerCadenaMensajeException(exReversar);
                    UtilHG.EventoCatch(ex);
                    UtilHG.EventoCatch(exReversar);
                    _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensajeError + ". Reversando: " + mensajeErrorReversar, 100M, false);
                }
            }
            finally
            {
                // Only a lock taken by this run is released here, on success, rejection and error
                // alike.
                if (rollbackCronograma)
                {
                    // El proceso siempre termina habilitando la edición del cronograma
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Pendiente);
                }
            }
        }

        /// <summary>
        /// Builds the whole payment document and sends it. The three alias groups load first
        /// because every builder reads fixed values through ValorAlias. The header and the three
        /// single lines are created before ConstruirDetallePagos, because that method adds the
        /// dispersion entries and then writes the total into objects they create. The async call
        /// runs synchronously and its response is returned unchanged.
        /// </summary>
        private RespuestaPagoPrestacion EnviarAPeopleSoft(List<PagoPrestacion_MFM> prestacionLista, DateTime cronogramaFecha, string codCronogramaTexto, Cronograma_MFM cronograma)
        {
            AliasNumeroDetPrc aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
            // The alias table is rebuilt on every call. A group that returns null or nothing is
            // left out, so its lookups come back empty, or throw where existence is required.
            _aliasLista = new List<AliasNumeroDet_MFM>();

            List<AliasNumeroDet_MFM> lista = aliasNumeroDetPrc.SeleccionarLista("PAGPRECAM");
            if (lista != null && lista.Any())
                _aliasLista.AddRange(lista);

            lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
            if (lista != null && lista.Any())
                _aliasLista.AddRange(lista);

            lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
            if (lista != null && lista.Any())
                _aliasLista.AddRange(lista);

            PagoPrestacion pagoPrestacion = ConstruirCabecera(cronogramaFecha, codCronogramaTexto);

            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion, cronograma.CODTIPOPRESTACION);
            ConstruirLineaPago(pagoPrestacion);
            ConstruirDetallePagos(prestacionLista, pagoPrestacion);

            // InteroperabilidadPeopleSoft catches its own errors and returns ESTADO "-1", so this
            // normally yields a response rather than an exception.
            RespuestaPagoPrestacion respuesta = AsyncUtil.RunSync(() => InteroperabilidadPeopleSoft(pagoPrestacion));
            return respuesta;
        }

        /// <summary>
        /// Creates the header. Fixed fields come from PAGPRECAM keys starting with ENC_ and are
        /// blank when a key is missing. Both dates use the run timestamp in yyyy-MM-dd form, and
        /// the invoice id is the schedule code.
        /// </summary>
        private PagoPrestacion ConstruirCabecera(DateTime cronogramaFecha, string codCronogramaTexto)
        {
            PagoPrestacion result = new PagoPrestacion
            {
                BUSINESS_UNIT = ValorAlias("PAGPRECAM", "ENC_BUSINESS_UNIT"),
                VCHR_BLD_KEY_N2 = ValorAlias("PAGPRECAM", "ENC_VCHR_BLD_KEY_N2"),
                VOUCHER_ID = ValorAlias("PAGPRECAM", "ENC_VOUCHER_ID"),
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ORIGIN = ValorAlias("PAGPRECAM", "ENC_ORIGIN"),
                TAX_EXEMPT = ValorAlias("PAGPRECAM", "ENC_TAX_EXEMPT"),
                MATCH_ACTION = ValorAlias("PAGPRECAM", "ENC_MATCH_ACTION"),
                VCHR_SRC = ValorAlias("PAGPRECAM", "ENC_VCHR_SRC"),
                VAT_CALC_TYPE = ValorAlias("PAGPRECAM", "ENC_VAT_CALC_TYPE"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0", // El valor total se actualizará al final del proceso
                VAT_ENTRD_AMT = ValorAlias("PAGPRECAM", "ENC_VAT_ENTRD_AMT"),
                VENDOR_ID = ValorAlias("PAGPRECAM", "ENC_VENDOR_ID"),
                DESCR254_MIXED = ValorAlias("PAGPRECAM", "ENC_DESCR254_MIXED"),
                BUSINESS_UNIT_PO = ValorAlias("PAGPRECAM", "ENC_BUSINESS_UNIT_PO"),
                PO_ID = ValorAlias("PAGPRECAM", "ENC_PO_ID"),
                DST_CNTRL_ID = ValorAlias("PAGPRECAM", "ENC_DST_CNTRL_ID"),
                INVOICE_ID = codCronogramaTexto
            };

            return result;
        }

        /// <summary>
        /// Adds the single invoice line. ConstruirDetallePagos later overwrites its amount through
        /// FirstOrDefault, so that method relies on this line existing.
        /// </summary>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea
            {
                LIN_STG = new List<Linea>
                {
                    new Linea 
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGPRECAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0", // El valor total se actualizará al final del proceso
                        VAT_USE_ID = ValorAlias("PAGPRECAM", "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        /// <summary>
        /// Adds the single distribution line, whose accounting fields depend on the schedule's
        /// benefit type. The type is turned into text and placed between DIS_ and the field name,
        /// so a type of 3 reads keys such as DIS_3_ACCOUNT and DIS_3_DEPTID. A schedule without a
        /// type fails before any key is read; a type with no configured keys gives blank fields.
        /// </summary>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion, decimal? codTipoPrestacion)
        {
            if (!codTipoPrestacion.HasValue)
                throw new ApplicationException("El cronograma no tiene un tipo de prestación asociado");

            string sufijoTipoPrestacion = codTipoPrestacion.Value.ToString();

            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion
            {
                DST_STG = new List<Distribucion> 
                {
                    new Distribucion
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0", // El valor total se actualizará al final del proceso
                        CHARTFIELD1 = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGPRECAM", "DIS_" + sufijoTipoPrestacion + "_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// Adds the single payment line from PAG_ keys of PAGPRECAM; a missing key gives a blank
        /// field.
        /// </summary>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_PAGO = new DetallePago
            {
                PYM_STG = new List<Pago> 
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGPRECAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGPRECAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGPRECAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGPRECAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGPRECAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGPRECAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGPRECAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGPRECAM", "PAG_REMIT_VENDOR")
                    }
                }
            };
        }

        /// <summary>
        /// Fills the dispersion entity by entity. For an entity with USARAPI "S" and a known
        /// connection, each benefit is fetched over HTTP with ActualizarRespuesta set, and its
        /// amounts are written back over HTTP. Any other entity, including one missing from the
        /// entity list, gets a direct engine; each benefit is read, marked paid and flagged before
        /// its detail is built. Benefits of an API entity whose connection is not found are neither
        /// fetched nor added.
        /// </summary>
        private void ConstruirDetallePagos(List<PagoPrestacion_MFM> prestacionLista, PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion 
            {
                TER_STG = new List<Dispersion>()
            };

            int paso = 0;
            int progreso = 0;

            // identificar la conexión de cada prestación
            IEnumerable<decimal> entidadLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct(); 

            // Both URIs come from application settings; the second is kept in a field for
            // ActualizarValorReportado.
            string uriPagoPrestacion = ConfigurationManager.AppSettings["UriPagoPrestacion"];
            _uriActualizarRespuestaPago = ConfigurationManager.AppSettings["UriActualizarRespuestaPago"];

            foreach (decimal codEntidad in entidadLista)
            {
                // The entity list is fetched again for each distinct entity code, and the first
                // entity with a matching code is used.
                Entidad_MH entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                if (entidad != null && entidad.USARAPI == "S")
                {
                    Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                    if (conexion != null)
                    {
                        // Clearing the list makes the first request of each entity ask for that
                        // entity's banks, so bank codes are resolved against the list of the
                        // entity the benefit belongs to.
                        _bancoLista = null;
                        IEnumerable<PagoPrestacion_MFM> entidadPrestacionLista = prestacionLista.Where(x => x.CODENTIDAD == codEntidad);

                        foreach (PagoPrestacion_MFM codPrestacion in entidadPrestacionLista)
                        {
                            paso++;
                            // Integer percentage of the whole run: step 100 of 250 gives 40. Only
                            // this API branch reports progress.
                            progreso = paso * 100 / _totalRegistros;
                            // para no rellenar el log de eventos
                            if (paso == 1 || paso % 100 == 0 || paso == _totalRegistros)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando prestación {1}.", _mensajeGeneral, codPrestacion.CODPRESTACIONECONOMICA), progreso, false);

                            var request = new PagoPrestacionRequest
                            {
                                CodPrestacionEconomica = codPrestacion.CODPRESTACIONECONOMICA,
                                ActualizarRespuesta = true,
                                CargarBancoLista = _bancoLista == null // En la primera llamada se retorna la lista de bancos
                            };
                            // Returns the benefit with its payees and bank data and, on the
                            // entity's first call, its bank list.
                            PagoPrestacionItem pagoPrestacionItem = _prestacionEconomicaPrc.ClienteHttpPrestaciones<PagoPrestacionItem, PagoPrestacionRequest>(uriPagoPrestacion, request, conexion);
                                
                            // Only the first response per entity sets the list, matching the
                            // CargarBancoLista flag sent with that request.
                            if (_bancoLista == null)
                                _bancoLista = pagoPrestacionItem.BancoLista;

                            ConstruirDetallePagoPrestacion(pagoPrestacionItem, pagoPrestacion, conexion);
                        }
                    }
                }
                else
                {
                    // Each non-API entity gets its own engine, and the helper built on it below is
                    // disposed when that entity's loop ends.
                    Motor motor = ObtenerMotorEntidad(codEntidad);                        
                    {
                        using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
                        {
                            _bancoLista = null;
                            IEnumerable<PagoPrestacion_MFM> entidadPrestacionLista = prestacionLista.Where(x => x.CODENTIDAD == codEntidad);

                            foreach (PagoPrestacion_MFM codPrestacion in entidadPrestacionLista)
                            {
                                // The second argument asks for the bank list only while it is
                                // still empty for this entity.
                                PagoPrestacionItem pagoPrestacionItem = prestacionEconomicaPrc.SeleccionarPagoPrestacion(codPrestacion.CODPRESTACIONECONOMICA, _bancoLista == null);
                                if (_bancoLista == null)
                                    _bancoLista = pagoPrestacionItem.BancoLista;

                                // Este ajuste antes de consultar la prestación asegura que en caso de ser prestación inscrita con IBR no se vuelva a 
                                // marcar que ya fue reportada en el ajuste posterior usuado para prestaciones normales.
                                prestacionEconomicaPrc.ActualizarRespuestaPago(codPrestacion.CODPRESTACIONECONOMICA, null, (decimal)EnumEstadoPrestacion.Pagada, null);

                                // Sets the payment flag on the benefit's state;
                                // ReversarDetallePagos clears the same flag with
                                // RemoverPrestacionEstado.
                                prestacionEconomicaPrc.ActualizarPrestacionEstado(codPrestacion.CODPRESTACIONECONOMICA, false, false, true); // Pagos

                                // Passing the entity helper and no connection makes
                                // ActualizarValorReportado write the amounts through that helper's
                                // database.
                                ConstruirDetallePagoPrestacion(pagoPrestacionItem, pagoPrestacion, null, prestacionEconomicaPrc);
                            }
                        }
                    }                        
                }
            }
            // Written only after every entity is done: payees of 334, 333 and 333 give 1000 in the
            // header, the invoice line and the distribution line.
            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Undoes the payment marks entity by entity, mirroring ConstruirDetallePagos. API entities
        /// get one request per benefit at the reversal URI. Direct entities have each benefit put
        /// back to PendientePago and its payment flag removed. API entities whose connection is not
        /// found are skipped. Every loaded benefit is processed, however far the build got.
        /// </summary>
        private void ReversarDetallePagos(List<PagoPrestacion_MFM> prestacionLista)
        {
            int paso = 0;
            int progreso = 0;

            // identificar la conexión de cada prestación
            IEnumerable<decimal> entidadLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct();

            string uriPagoPrestacion = ConfigurationManager.AppSettings["UriReversarPagoPrestacion"];

            foreach (decimal codEntidad in entidadLista)
            {
                Entidad_MH entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                if (entidad != null && entidad.USARAPI == "S")
                {
                    Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                    if (conexion != null)
                    {                        
                        IEnumerable<PagoPrestacion_MFM> entidadPrestacionLista = prestacionLista.Where(x => x.CODENTIDAD == codEntidad);

                        foreach (PagoPrestacion_MFM codPrestacion in entidadPrestacionLista)
                        {
                            paso++;
                            // Progress starts again at step 1 and is measured against the same
                            // total as the build.
                            progreso = paso * 100 / _totalRegistros;
                            // para no rellenar el log de eventos
                            if (paso == 1 || paso % 100 == 0 || paso == _totalRegistros)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando prestación {1}.", _mensajeGeneral, codPrestacion.CODPRESTACIONECONOMICA), progreso, false);

                            var request = new PagoPrestacionRequest
                            {
                                CodPrestacionEconomica = codPrestacion.CODPRESTACIONECONOMICA
                            };
                            // The response is not read; only the call is needed.
                            PagoPrestacionItem pagoPrestacionItem = _prestacionEconomicaPrc.ClienteHttpPrestaciones<PagoPrestacionItem, PagoPrestacionRequest>(uriPagoPrestacion, request, conexion);
                        }
                    }
                }
                else
                {
                    Motor motor = ObtenerMotorEntidad(codEntidad);
                    {
                        using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
                        {
                            IEnumerable<PagoPrestacion_MFM> entidadPrestacionLista = prestacionLista.Where(x => x.CODENTIDAD == codEntidad);

                            foreach (PagoPrestacion_MFM codPrestacion in entidadPrestacionLista)
                            {
                                // The same two updates as in the build, undone in the same order:
                                // state back to PendientePago, then the payment flag removed.
                                prestacionEconomicaPrc.ActualizarRespuestaPago(codPrestacion.CODPRESTACIONECONOMICA, null, (decimal)EnumEstadoPrestacion.PendientePago, null);

                                prestacionEconomicaPrc.RemoverPrestacionEstado(codPrestacion.CODPRESTACIONECONOMICA, false, false, true); // Pagos
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the amount reported for a benefit or a beneficiary. A connection takes
        /// precedence: the value and the type code go to the entity API at the URI stored by
        /// ConstruirDetallePagos. Otherwise the helper writes it directly, "PV" to the benefit and
        /// "BV" to the beneficiary. Any other type, or no connection and no helper, writes nothing.
        /// </summary>
        private void ActualizarValorReportado(decimal codPrestacionEconomica, decimal valorReportado, string tipo, Conexion_MH conexion = null, PrestacionEconomicaPrc prestacionEconomicaPrc = null)
        {
            if (conexion != null)
            {
                // The request is kept in a field but rebuilt for every call.
                _actualizarRespuestaPagoRequest = new ActualizarRespuestaPagoRequest
                {
                    CodPrestacionEconomica = codPrestacionEconomica,
                    Mensaje = null,
                    Tipo = tipo,
                    ValorReportado = valorReportado
                };
                _prestacionEconomicaPrc.ClienteHttpPrestaciones<ActualizarRespuestaPagoResponse, ActualizarRespuestaPagoRequest>(_uriActualizarRespuestaPago, _actualizarRespuestaPagoRequest, conexion);
            }
            else if (prestacionEconomicaPrc != null)
            {
                if (tipo == "PV")
                    prestacionEconomicaPrc.ActualizarValorReportado(codPrestacionEconomica, valorReportado);
                else if (tipo == "BV")
                    prestacionEconomicaPrc.ActualizarValorReportadoBeneficiario(codPrestacionEconomica, valorReportado);
            }
        }

        /// <summary>
        /// Adds the dispersion entries for one benefit according to its type, records each reported
        /// amount and adds it to the running total. The benefit needs a non-zero VALORFOMAG, and
        /// types not listed in the switch add nothing. Any exception, including a failed alias or
        /// bank lookup, is rethrown as an ApplicationException carrying the benefit code, the
        /// employee and, once one was reached, the beneficiary.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(PagoPrestacionItem pagoPrestacionItem, PagoPrestacion pagoPrestacion, Conexion_MH conexion = null, PrestacionEconomicaPrc prestacionEconomicaPrc = null)
        {
            string cadenaPrestacion = string.Format("Código={0}, Empleado={1}", pagoPrestacionItem.PrestacionEconomica_MPE.CODPRESTACIONECONOMICA, pagoPrestacionItem.PrestacionEconomica_MPE.CODEMPLEADO);
            string cadenaBeneficiario = "";

            // paso counts beneficiaries seen so the last one can be recognised; valorFraccionar
            // sums the rounded shares given so far.
            int paso = 0;
            int valorFraccionar = 0;

            try
            {
                if (!pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.HasValue || pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value == 0)
                    throw new ApplicationException("No se puede reportar una prestación sin valor");

                switch ((EnumTipoPrestacion)pagoPrestacionItem.PrestacionEconomica_MPE.CODTIPOPRESTACION)
                {
                    case EnumTipoPrestacion.ReconocimientoDocente:
                    case EnumTipoPrestacion.AuxiliarFunerario:
                        cadenaBeneficiario = "";
                        // Convert.ToInt32 rounds the decimal to the nearest whole number with ties
                        // to even: 1234.6 becomes 1235 and 1500.5 becomes 1500.
                        _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value);
                        // A value that rounds to zero, such as 0.4, is rejected here although it
                        // passed the non-zero check.
                        if (_valor <= 0)
                            throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                        // A single entry pays the benefit holder. Document type and account type
                        // have to map through their alias groups. Document, account number and
                        // name lose accents and symbols, and the bank is resolved through the
                        // entity's bank list.
                        pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion 
                        {
                            FI_CONS_TERCERO = (++_conTercero).ToString(),
                            NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoPrestacionItem.PrestacionInformacion_MPE.CODTIPODOCUMENTO.ToString("#0"), true),
                            NATIONAL_ID = ReemplazarNoAlfanumericos(pagoPrestacionItem.PrestacionInformacion_MPE.NUMDOCUMENTO),
                            BNK_ID_NBR = ObtenerCodSuperBancaria(pagoPrestacionItem.InformacionBancariaSolicitud_MPE.CODBANCO.GetValueOrDefault()),
                            BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                            FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                            BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", pagoPrestacionItem.InformacionBancariaSolicitud_MPE.CODCUENTATIPO, true),
                            BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(pagoPrestacionItem.InformacionBancariaSolicitud_MPE.NUMCUENTA),
                            MONETARY_AMOUNT = _valor.ToString(),
                            DESCR254 = ReemplazarNoAlfanumericos(pagoPrestacionItem.PrestacionInformacion_MPE.APELLIDOS + " " + pagoPrestacionItem.PrestacionInformacion_MPE.NOMBRES),
                            ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                            ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                            ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                        });

                        // The amount is recorded against the benefit itself (PV) before it joins
                        // the total.
                        ActualizarValorReportado(pagoPrestacionItem.PrestacionEconomica_MPE.CODPRESTACIONECONOMICA, _valor, "PV", conexion, prestacionEconomicaPrc);

                        _total += _valor;
                        break;
                    // The value is split among beneficiaries by percentage. Suspended
                    // beneficiaries get nothing, and a representative payment uses the applicant's
                    // document and name.
                    case EnumTipoPrestacion.SubsidioMortuoria:
                        if (pagoPrestacionItem.BeneficiarioEducacionLista == null || !pagoPrestacionItem.BeneficiarioEducacionLista.Any())
                            throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");

                        foreach (BeneficiarioEducacion beneficiario in pagoPrestacionItem.BeneficiarioEducacionLista)
                        {
                            paso++;

                            // paso was already incremented, so a suspended beneficiary still takes
                            // up a position; if the last list entry is suspended, no rounding
                            // adjustment happens.
                            if (beneficiario.SUSPENDIDO == "S")
                                continue;

                            cadenaBeneficiario = string.Format("Código={0}, Documento={1}, Tipo={2}", beneficiario.CODBENEFICIARIOSOLICITUD, beneficiario.NUMDOCUMENTO, beneficiario.TIPOPAGO);

                            decimal codTipoDocumento = beneficiario.CODTIPODOCUMENTO;
                            string codTipoDocumentoAlias = codTipoDocumento.ToString("#0");
                            string numDocumento = beneficiario.NUMDOCUMENTO;
                            string Nombre = beneficiario.NOMBRECOMPLETO;

                            // With TIPOPAGO "R" the beneficiary's bank and account stay, but
                            // document and name come from the external user record.
                            if (beneficiario.TIPOPAGO == "R")
                            {
                                if (pagoPrestacionItem.UsuarioExterno_MPE == null)
                                    throw new ApplicationException("Para pago a cuenta del representante se requiere la información del solicitante (usuario externo)");

                                codTipoDocumento = pagoPrestacionItem.UsuarioExterno_MPE.CODTIPODOCUMENTO;
                                codTipoDocumentoAlias = codTipoDocumento.ToString("#0");
                                numDocumento = pagoPrestacionItem.UsuarioExterno_MPE.NUMERODOCUMENTO;
                                Nombre = pagoPrestacionItem.UsuarioExterno_MPE.NOMBRE1 + " " + pagoPrestacionItem.UsuarioExterno_MPE.NOMBRE2 + " " + pagoPrestacionItem.UsuarioExterno_MPE.APELLIDO1 + " " + pagoPrestacionItem.UsuarioExterno_MPE.APELLIDO2;
                                // Joining four parts leaves a double space when one is empty: an
                                // empty NOMBRE2 gives "ANA  PEREZ GOMEZ", which trimming and the
                                // replace turn into "ANA PEREZ GOMEZ".
                                Nombre = Nombre.Trim().Replace("  ", " ");
                            }

                            // Every paid beneficiary needs a positive percentage; a missing or
                            // zero one stops the whole build.
                            if (!beneficiario.PORCENTAJE.HasValue || beneficiario.PORCENTAJE.Value <= 0)
                                throw new ApplicationException("No se puede reportar una prestación a un beneficiario que no tiene un porcentaje definido");

                            // The share is VALORFOMAG times the percentage over 100, rounded to a
                            // whole number: 1000 at 33.33 gives 333.3, which becomes 333.
                            _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value * (beneficiario.PORCENTAJE.Value / 100));

                            // The share is added before any adjustment, so on the last beneficiary
                            // this holds the sum of all rounded shares.
                            valorFraccionar += _valor;

                            // Ajustar los decimales del valor a girar sumado todos los porcentajes sea el 100% (dejar como último giro)
                            if (paso == pagoPrestacionItem.BeneficiarioEducacionLista.Count)
                            {
                                int decimales = 0;
                                // The difference between the rounded value and the summed shares:
                                // three shares of 333 from 1000 leave 1, so the last beneficiary
                                // gets 334. A zero difference, or one beyond 10 either way, leaves
                                // the last share as it is; 50 and 40 percent of 1000 give 500 and
                                // 400 with no change.
                                decimales = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value) - valorFraccionar;
                                if ((decimales > 0 && decimales <= 10) || (decimales >= -10 && decimales < 0))
                                    _valor = _valor + decimales;
                            }

                            // Checked after the adjustment, so a negative correction that takes
                            // the last share to zero or below is also rejected.
                            if (_valor <= 0)
                                throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                            // Same entry layout as for a single holder, using the payee document
                            // and name chosen above.
                            pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion 
                            {
                                FI_CONS_TERCERO = (++_conTercero).ToString(),
                                NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", codTipoDocumentoAlias, true),
                                NATIONAL_ID = ReemplazarNoAlfanumericos(numDocumento),
                                BNK_ID_NBR = ObtenerCodSuperBancaria(beneficiario.CODBANCO.GetValueOrDefault()),
                                BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                                FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                                BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", beneficiario.CODCUENTATIPO, true),
                                BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(beneficiario.NUMCUENTA),
                                MONETARY_AMOUNT = _valor.ToString(),
                                DESCR254 = ReemplazarNoAlfanumericos(Nombre),
                                ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                                ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                                ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                            });

                            // Beneficiary amounts are recorded against the beneficiary code (BV),
                            // not against the benefit.
                            ActualizarValorReportado(beneficiario.CODBENEFICIARIOSOLICITUD, _valor, "BV", conexion, prestacionEconomicaPrc);

                            _total += _valor;
                        }
                        break;

                    // These four enrolment types split by percentage like the mortuary subsidy,
                    // but there is no suspension check and no representative option; the name
                    // comes from NOMBRETERCERO.
                    case EnumTipoPrestacion.EInscripcion60:
                    case EnumTipoPrestacion.EInscripcion65:
                    case EnumTipoPrestacion.EInscripcion70:
                    case EnumTipoPrestacion.EInscripcion75:                    
                        if (pagoPrestacionItem.BeneficiarioEducacionLista == null || !pagoPrestacionItem.BeneficiarioEducacionLista.Any())
                            throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");

                        foreach (BeneficiarioEducacion beneficiario in pagoPrestacionItem.BeneficiarioEducacionLista)
                        {
                            paso++;
                            cadenaBeneficiario = string.Format("Código={0}, Documento={1}", beneficiario.CODBENEFICIARIOSOLICITUD, beneficiario.NUMDOCUMENTO);

                            if (!beneficiario.PORCENTAJE.HasValue || beneficiario.PORCENTAJE.Value <= 0)
                                throw new ApplicationException("No se puede reportar una prestación a un beneficiario que no tiene un porcentaje definido");

                            // Same rounding and last-share adjustment as above: 900 split 50 and
                            // 50 gives 450 and 450, with no adjustment.
                            _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value * (beneficiario.PORCENTAJE.Value / 100));

                            valorFraccionar += _valor;

                            // Ajustar los decimales del valor a girar sumado todos los porcentajes sea el 100% (dejar como último giro)
                            if (paso == pagoPrestacionItem.BeneficiarioEducacionLista.Count)
                            {
                                int decimales = 0;
                                decimales = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value) - valorFraccionar;

                                if ((decimales > 0 && decimales <= 10) || (decimales >= -10 && decimales < 0))
                                    _valor = _valor + decimales;
                            }

                            if (_valor <= 0)
                                throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                            pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion 
                            {
                                FI_CONS_TERCERO = (++_conTercero).ToString(),
                                NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", beneficiario.CODTIPODOCUMENTO.ToString("#0"), true),
                                NATIONAL_ID = ReemplazarNoAlfanumericos(beneficiario.NUMDOCUMENTO),
                                BNK_ID_NBR = ObtenerCodSuperBancaria(beneficiario.CODBANCO.GetValueOrDefault()),
                                BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                                FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                                BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", beneficiario.CODCUENTATIPO, true),
                                BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(beneficiario.NUMCUENTA),
                                MONETARY_AMOUNT = _valor.ToString(),
                                DESCR254 = ReemplazarNoAlfanumericos(beneficiario.NOMBRETERCERO),
                                ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                                ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                                ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                            });

                            ActualizarValorReportado(beneficiario.CODBENEFICIARIOSOLICITUD, _valor, "BV", conexion, prestacionEconomicaPrc);

                            _total += _valor;
                        }
                        break;

                    // Each beneficiary is paid the benefit value capped at its own VALOR, with no
                    // percentages and no last-share adjustment: VALORFOMAG 500000 and VALOR 300000
                    // give 300000.
                    case EnumTipoPrestacion.EInscripcionPA:
                        if (pagoPrestacionItem.BeneficiarioEducacionLista == null || !pagoPrestacionItem.BeneficiarioEducacionLista.Any())
                            throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");

                        foreach (BeneficiarioEducacion beneficiario in pagoPrestacionItem.BeneficiarioEducacionLista)
                        {
                            cadenaBeneficiario = string.Format("Código={0}, Documento={1}", beneficiario.CODBENEFICIARIOSOLICITUD, beneficiario.NUMDOCUMENTO);
                            _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value);                            
                            
                            // VALOR is rounded the same way; a VALOR of zero or less takes the
                            // amount to zero or below and fails the next check.
                            if (_valor > Convert.ToInt32(beneficiario.VALOR))
                                _valor = Convert.ToInt32(beneficiario.VALOR); // Ajustar en caso que el valor fraccionado por el método de cálculo sea mayor a lo que realmente se debe girar al beneficiario.

                            if (_valor <= 0)
                                throw new ApplicationException("No se puede reportar un pago con valor menor a cero");

                            pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion 
                            {
                                FI_CONS_TERCERO = (++_conTercero).ToString(),
                                NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", beneficiario.CODTIPODOCUMENTO.ToString("#0"), true),
                                NATIONAL_ID = ReemplazarNoAlfanumericos(beneficiario.NUMDOCUMENTO),
                                BNK_ID_NBR = ObtenerCodSuperBancaria(beneficiario.CODBANCO.GetValueOrDefault()),
                                BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                                FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                                BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", beneficiario.CODCUENTATIPO, true),
                                BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(beneficiario.NUMCUENTA),
                                MONETARY_AMOUNT = _valor.ToString(),
                                DESCR254 = ReemplazarNoAlfanumericos(beneficiario.NOMBRECOMPLETO),
                                ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                                ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                                ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                            });

                            ActualizarValorReportado(beneficiario.CODBENEFICIARIOSOLICITUD, _valor, "BV", conexion, prestacionEconomicaPrc);

                            _total += _valor;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The original exception is flattened and the benefit context added in front; the
                // beneficiary part appears only once a beneficiary was reached.
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error: Prestación(" + cadenaPrestacion + ")" + (!string.IsNullOrEmpty(cadenaBeneficiario) ? " Beneficiario(" + cadenaBeneficiario + ")" : "") + " Mensaje=" + mensaje);
            }
        }

        /// <summary>
        /// Sends the document to the external service. Configuration and call errors are turned
        /// into a response with ESTADO "-1" and a description, which Ejecutar handles as a
        /// rejection. The base URL, the resource path, the retry count and the wait time come from
        /// application settings.
        /// </summary>
        private async System.Threading.Tasks.Task<RespuestaPagoPrestacion> InteroperabilidadPeopleSoft(PagoPrestacion pagoPrestacion)
        {
            string peopleSoftUrl;
            string peopleSoftUriPagosMasivos;
            PollyConfig pollyConfig;
            try
            {
                peopleSoftUrl = ConfigurationManager.AppSettings["PeopleSoftUrl"];
                peopleSoftUriPagosMasivos = ConfigurationManager.AppSettings["PeopleSoftUriPagosPrestacion"];
                // A missing numeric setting reads as null, which Convert.ToInt32 turns into 0; a
                // non-numeric one throws and produces the "-1" response.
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
                // The client's response is returned as received, so a null result reaches
                // Ejecutar's null check.
                var cliente = new ClientePeopleSoftPago(peopleSoftUrl, pollyConfig, "");
                RespuestaPagoPrestacion respuesta = await cliente.ReportarPagoPrestacion(pagoPrestacion, peopleSoftUriPagosMasivos, null);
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
        /// Turns an entity bank code into the code the service expects. It finds the bank in the
        /// current entity's list, takes its CODSUPERBANCARIA and maps that through the PAGPRECAM
        /// key CODSUPBAN- plus the code, so 7 reads CODSUPBAN-7, which has to exist. It fails when
        /// the list is missing, when the bank is absent (a null bank code arrives as 0) or when the
        /// bank has no code.
        /// </summary>
        private string ObtenerCodSuperBancaria(decimal codBanco)
        {
            if (_bancoLista != null && _bancoLista.Any(x => x.CODBANCO == codBanco))
            {
                string codSuperBancaria = _bancoLista.FirstOrDefault(x => x.CODBANCO == codBanco).CODSUPERBANCARIA;
                if (string.IsNullOrWhiteSpace(codSuperBancaria))
                    throw new ApplicationException(string.Format("No fue posible cargar el código de superbancaria del banco {0}", codBanco));

                return ValorAlias("PAGPRECAM", "CODSUPBAN-" + codSuperBancaria, true);
            }
            else
                throw new ApplicationException("No fue posible cargar la lista de bancos");
        }

        /// <summary>
        /// Replaces ñ and the acute vowels with plain letters, then removes everything that is not
        /// an ASCII letter, digit or whitespace: "Peña-Ruíz, José" becomes "Pena-Ruiz, Jose" and
        /// then "PenaRuiz Jose". Other accented letters such as ü are removed rather than replaced.
        /// A null value throws on the first Replace, and the caller wraps that error with the
        /// benefit context.
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            valor = valor.Replace("ñ", "n").Replace("Ñ", "N").Replace("á", "a").Replace("Á", "A")
                    .Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I")
                    .Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U");

            valor = System.Text.RegularExpressions.Regex.Replace(valor, @"[^a-zA-Z0-9\s]", string.Empty);

            return valor;
        }        
    }
}
