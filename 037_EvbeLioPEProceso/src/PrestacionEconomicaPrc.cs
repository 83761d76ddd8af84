/*
 * Business layer for economic benefit claims that wraps a PrestacionEconomicaBD object, built on
 * the shared Motor in the constructor and released in Dispose; most public methods pass straight
 * through to it. On top of that it creates claims with their first workflow step, advances steps
 * through configured process actions, builds a salary history window, reads FNA balances, stores
 * liquidated values, picks assignee users and calls a remote benefits API with a retry policy and
 * a login token. AsignarPagoPrestacion and RemoverPagoPrestacion run their work inside a
 * transaction opened on that BD object. The garnishment fields are reset by AsignarPagoPrestacion
 * and then read and updated by ProcesarNovedadNoLiquidada once per novelty. Most rules come from
 * aliases and configuration keys read through Motor at call time, so behaviour changes with
 * configuration rather than code.
 */
using Newtonsoft.Json;
using Polly.Retry;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using BeneficiarioRegla_MPE = EvbeLio.PE.Modelo.BeneficiarioRegla_MPE;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using FiltroItem = EvbeLio.FM.Modelo.FiltroItem;
using HistoriaSalarialListas = EvbeLio.PE.Modelo.HistoriaSalarialListas;
using PagoCesantia_M = EvbeLio.PE.Modelo.PagoCesantia_M;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;
using ResultadoPrestacion_MPE = EvbeLio.PE.Modelo.ResultadoPrestacion_MPE;
using SituacionLaboral_MPE = EvbeLio.PE.Modelo.SituacionLaboral_MPE;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using InformacionGeneral = FendaNo.Modelo.PE.TO.InformacionGeneral_TO;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
using EnumTipoTramite = EvbeLio.PE.Modelo.EnumTipoTramite;
using EnumEstadoPrestacion = EvbeLio.PE.Modelo.EnumEstadoPrestacion;
using EnumTipoPrestacion = EvbeLio.PE.Modelo.EnumTipoPrestacion;
using PagoCesantiaItem_M = EvbeLio.PE.Modelo.PagoCesantiaItem_M;
using EnumTipoSolicitante = EvbeLio.FM.Modelo.EnumTipoSolicitante;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using FNA_MCL = EvbeLio.CL.Modelo.FNA_MCL;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;
using GenerarTokenEntrada = EVROLIN.HG.Proceso.ClienteHttp.GenerarTokenEntradaFM;
using PrestacionLoginRespuesta_M = EVROLIN.HG.Proceso.ClienteHttp.LoginRespuestaFM;
using ConfiguracionEntrada = FendaNo.Modelo.PE.TO.ConfiguracionEntrada_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Gets Motor from BasePrc and owns one PrestacionEconomicaBD for its whole life. The three
    /// garnishment fields are plain instance state, so every schedule assignment made on the same
    /// instance writes to the same accumulators.
    /// </summary>
    public class PrestacionEconomicaPrc : BasePrc
    {
        /// <summary>
        /// Passed, cast to int, as the method argument of Util.Redondeo when the garnishment caps
        /// are rounded in ProcesarNovedadNoLiquidada. Changing it changes how every cap is rounded.
        /// </summary>
        private readonly decimal _metodoRedondeo = 3;
        /// <summary>
        /// Passed with _metodoRedondeo as the decimals argument of Util.Redondeo; both caps in
        /// ProcesarNovedadNoLiquidada use the same pair.
        /// </summary>
        private readonly decimal _decRedondeo = 1;
        /// <summary>
        /// Data access object behind nearly every method here, including the transaction calls.
        /// Dispose sets it to null, so any call made on this instance after Dispose fails with a
        /// NullReferenceException.
        /// </summary>
        private PrestacionEconomicaBD _prestacionEconomicaBD;
        /// <summary>
        /// Amount already applied in the current run for each garnishment code.
        /// AsignarPagoPrestacion creates a new dictionary only when there are unliquidated
        /// novelties, and ProcesarNovedadNoLiquidada indexes it without a null check, so it must
        /// not be called before that reset.
        /// </summary>
        private Dictionary<decimal, decimal> _acumuladoEmbargos;
        /// <summary>
        /// Next consecutive number for liquidation messages. It starts at 501 for each run and is
        /// post-incremented each time a cap message is inserted. The cleanup call in
        /// AsignarPagoPrestacion uses the same starting value 501.
        /// </summary>
        private decimal _consecutivoMensaje;
        /// <summary>
        /// Running total of everything applied to garnishments in the current run, across all
        /// garnishment codes. It is subtracted from the percentage limit computed from the claim
        /// value, so the limit covers the whole run and not a single garnishment.
        /// </summary>
        private decimal _valorAcumuladoEmbargos;

        /// <summary>
        /// base(MotorBD) runs first, so this.Motor is already set when the BD object is built on
        /// it.
        /// </summary>
        public PrestacionEconomicaPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _prestacionEconomicaBD = new PrestacionEconomicaBD(this.Motor);
        }

        /// <summary>
        /// The BD object is released only on an explicit dispose, but the field is nulled in both
        /// cases before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionEconomicaBD.Dispose();
            }
            _prestacionEconomicaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the claim row by key. Callers such as CrearPrestacionEconomicaCes and
        /// RecargarPrestacionInformacion check the result for null themselves.
        /// </summary>
        public PrestacionEconomica_MPE Seleccionar(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.Seleccionar(codPrestacionEconomica);
        }

        public List<PrestacionEconomica_MPE> SeleccionarXEmpleado(decimal codEmpleado, EnumTipoEstadoPrestacion tipoEstadoPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarXEmpleado(codEmpleado, tipoEstadoPrestacion);
        }

        public AliasNumeroDet_MH SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            return _prestacionEconomicaBD.SeleccionarAlias(codAliasNumero, codEntrada);
        }

        public List<PrestacionEconomica_MPE> SeleccionarListaXCronograma(string codCronograma)
        {
            return _prestacionEconomicaBD.SeleccionarListaXCronograma(codCronograma);
        }

        public PrestacionInformacion_MPE SeleccionarPrestacionInformacion(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionInformacion(codPrestacionEconomica);
        }

        public List<PrestacionEconomica_MPE> SeleccionarLista(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.SeleccionarLista(codEmpleado);
        }

        public List<PagoPrestacionItem> SeleccionarPagoPrestacionLista(string codCronogramaTexto, List<decimal> listaEstados)
        {
            return _prestacionEconomicaBD.SeleccionarPagoPrestacionLista(codCronogramaTexto, listaEstados);
        }

        public PagoPrestacionItem SeleccionarPagoPrestacion(decimal codPrestacionEconomica, bool cargarBancoLista)
        {
            return _prestacionEconomicaBD.SeleccionarPagoPrestacion(codPrestacionEconomica, cargarBancoLista);
        }

        public List<PrestacionEconomica_MPE> SeleccionarRadicadoPrevio(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.SeleccionarRadicadoPrevio(codEmpleado);
        }

        public decimal SeleccionarConsecutivoRadicado(string numero)
        {
            return _prestacionEconomicaBD.SeleccionarConsecutivoRadicado(numero);
        }

        public Inconsistencia_MPE SeleccionarInconsistencia(decimal codInconsistencia)
        {
            return _prestacionEconomicaBD.SeleccionarInconsistencia(codInconsistencia);
        }

        public List<PrestacionObservacion_MPE> SeleccionarPrestacionObservacion(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionObservacion(codPrestacionEconomica);
        }

        public List<PagoCesantia_MCL> SeleccionarPagosCesantias(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.SeleccionarPagosCesantias(codEmpleado);
        }

        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            return _prestacionEconomicaBD.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
        }

        public void ActualizarCargarHistoria(decimal codPrestacionEconomica, string cargarHistoria, string esHisLabConsolidada)
        {
            _prestacionEconomicaBD.ActualizarCargarHistoria(codPrestacionEconomica, cargarHistoria, esHisLabConsolidada);
        }

        public InformacionEscalafon CargarInformacionEscalafon(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.CargarInformacionEscalafon(codEmpleado);
        }

        public List<Inconsistencia_MPE> CargarInconsistencias(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.CargarInconsistencias(codPrestacionEconomica);
        }

        /// <summary>
        /// Goes through the same BD call as SeleccionarInconsistencia, so both names return the
        /// same record for a given code.
        /// </summary>
        public Inconsistencia_MPE CargarInconsistencia(decimal codInconsistencia)
        {
            return _prestacionEconomicaBD.SeleccionarInconsistencia(codInconsistencia);
        }

        /// <summary>
        /// Returns the same instance it was given, so the caller sees whatever the insert left on
        /// that object.
        /// </summary>
        public Inconsistencia_MPE InsertarInconsistencia(Inconsistencia_MPE inconsistencia)
        {
            _prestacionEconomicaBD.InsertarInconsistencia(inconsistencia);
            return inconsistencia;
        }
        public void InsertarPrestacionObservacion(decimal codPrestacionEconomica, string observacion)
        {
            _prestacionEconomicaBD.InsertarPrestacionObservacion(codPrestacionEconomica, observacion);
        }

        public void ActualizarInconsistencia(Inconsistencia_MPE inconsistencia)
        {
            _prestacionEconomicaBD.ActualizarInconsistencia(inconsistencia);
        }

        public void ActualizarInconsistenciaArchivo(decimal codInconsistencia, string ruta, string nombreActual, string nuevoNombre)
        {
            _prestacionEconomicaBD.ActualizarInconsistenciaArchivo(codInconsistencia, ruta, nombreActual, nuevoNombre);
        }

        /// <summary>
        /// Builds a model that holds only the key and the new state and hands it to
        /// ActualizarEstadoPrestacion; the existing row is not read first.
        /// </summary>
        public void ActualizarEstado(decimal codPrestacionEconomica, decimal codEstadoPrestacion)
        {
            var prestacionEconomica = new PrestacionEconomica_MPE
                                          {
                                              CODPRESTACIONECONOMICA = codPrestacionEconomica,
                                              CODESTADOPRESTACION = codEstadoPrestacion
                                          };
            _prestacionEconomicaBD.ActualizarEstadoPrestacion(prestacionEconomica);
        }

        /// <summary>
        /// Same pattern as ActualizarEstado: a model with only the key and the end date is built
        /// and passed to the BD update, without loading the claim.
        /// </summary>
        public void ActualizarFechaFin(decimal codPrestacionEconomica, DateTime fechaFin)
        {
            var prestacionEconomica = new PrestacionEconomica_MPE
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                FECHAFIN = fechaFin
            };
            _prestacionEconomicaBD.ActualizarFechaFin(prestacionEconomica);
        }

        public void EliminarInconsistencia(decimal codInconsistencia)
        {
            _prestacionEconomicaBD.EliminarInconsistencia(codInconsistencia);
        }

        /// <summary>
        /// Creates a claim from scratch. It resolves the current entity, fills the claim with the
        /// fixed initial state 98 and CARGARHISTORIA "S", builds the first process step, snapshots
        /// the employee's personal and labour data, and hands all three objects to one BD create
        /// call that returns the new key. Any of the lookups can throw before that call, so a claim
        /// is never sent for creation without an entity or employee data.
        /// </summary>
        public decimal CrearPrestacionEconomica(decimal codEmpleado, decimal codTipoPrestacion, decimal codTipoTramite, decimal codProcesoPasoInicial,
            decimal codSolicitante, string solicitante, decimal codTipoSolicitante, string solicitudInicia = null)
        {
            // The current entity is the one whose CODCONEXION equals the entity on the caller's
            // certificate; with no match the method throws before building anything.
            var listaEntidad = SeleccionarEntidadLista();
            var entidad = listaEntidad.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad);
            if (entidad == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

            PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE
            {
                CODTIPOPRESTACION = codTipoPrestacion,
                CODEMPLEADO = codEmpleado,
                CODTIPOSOLICITANTE = codTipoSolicitante,
                CODSOLICITANTE = codSolicitante,
                SOLICITANTE = solicitante,
                CODTIPOTRAMITE = codTipoTramite,
                CARGARHISTORIA = "S",
                CODESTADOPRESTACION = 98,
                CODENTIDAD = entidad.CODENTIDAD,
                FECHACREACION = DateTime.Now,
                FECHAESTADO = DateTime.Now,
                CODTIPOFUNCIONARIO = 2,
                RADICADOPOROFICIO = solicitudInicia
            };

            // When a company row exists its NIT is copied onto the claim; otherwise
            // RADICADOPOROFICIONIT keeps its default value.
            var empresa =  _prestacionEconomicaBD.cargarEmpresa();
            if(empresa != null)
            {
                prestacionEconomica.RADICADOPOROFICIONIT =  empresa.NITEMPRESA;
            }
            // The first step starts with step state 1 and carries the same claim state 98 as the
            // claim itself, so claim and step agree from the start.
            ProcesoPrestacion_MPE procesoPrestacion = new ProcesoPrestacion_MPE
            {
                CODPROCESOPASO = codProcesoPasoInicial,
                CODESTADOPASO = 1,
                CODESTADOPRESTACION = 98
            };

            // CargarPrestacionInformacion throws when the employee or their labour situation is
            // missing, which stops the creation before the BD call.
            PrestacionInformacion_MPE prestacionInformacion = CargarPrestacionInformacion(prestacionEconomica.CODEMPLEADO);

            decimal codPrestacionEconomica = _prestacionEconomicaBD.CrearPrestacionEconomica(
                prestacionEconomica, procesoPrestacion, prestacionInformacion);

            return codPrestacionEconomica;
        }

        /// <summary>
        /// Reuses the claim linked to the employee's newest approved severance certification
        /// instead of building a new one. It requires at least one approved certification with an
        /// approval date, rejects the newest one if it is older than CERCES_ULTAPRDIA days, rejects
        /// a claim already in progress, then overwrites type, requester, procedure and state with
        /// AdmitidaFormulario and saves through CrearPrestacionEconomicaCes on the BD object.
        /// </summary>
        public decimal CrearPrestacionEconomicaCes(decimal codEmpleado, decimal codTipoPrestacion, decimal codTipoTramite, decimal codProcesoPasoInicial,
            decimal codSolicitante, string solicitante, decimal codTipoSolicitante, string solicitudInicia = null)
        {
            //Buscar certificacion de cesantias
            CertificacionCesantias_MPE certificacionCesantias = null;
            using (CertificacionCesantiasPrc certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
            {
                // Only the certifications returned by SeleccionarListaLibre are considered for
                // this employee.
                var certificacionCesantiasLista = certificacionCesantiasPrc.SeleccionarListaLibre(codEmpleado);
                // A null list and a list without any approved certification that has an approval
                // date fail the same way, with the text of message CERCES_NOCERAPR read from
                // MENSAJE_TPE.
                if (certificacionCesantiasLista == null ||
                    !certificacionCesantiasLista.Exists(
                        x => x.CODCERTIFICACIONCESESTADO == (decimal)EnumEstadoCertificacionCesantias.Aprobada && x.FECHAAPROBACION != null))
                {
                    string mensajeCERCES_NOCERAPR = ObtenerMensaje("CERCES_NOCERAPR");
                    throw new ApplicationException(mensajeCERCES_NOCERAPR);
                }
                // Maximum age in days of the latest approval, default 30. Convert.ToInt32 throws a
                // FormatException if the setting is not an integer.
                var cerCesUltApr = Convert.ToInt32(Motor.LeerConfiguracion2("CERCES_ULTAPRDIA", "30"));

                // Picks the most recently approved certification. It cannot be null here, because
                // the Exists check above already proved at least one item matches the same
                // condition.
                certificacionCesantias = certificacionCesantiasLista.Where(
                        x => x.CODCERTIFICACIONCESESTADO == (decimal)EnumEstadoCertificacionCesantias.Aprobada && x.FECHAAPROBACION != null)
                        .OrderByDescending(x => x.FECHAAPROBACION).FirstOrDefault();

                // The comparison uses fractional days. With the default 30, an approval made 30
                // days and two hours ago gives 30.08, which is over 30 and throws, so the window
                // closes during the thirtieth day.
                if ((DateTime.Now - (certificacionCesantias.FECHAAPROBACION ?? DateTime.MinValue)).TotalDays > cerCesUltApr)
                {
                    string mensajeCERCES_ULTAPRVEN = ObtenerMensaje("CERCES_ULTAPRVEN");
                    throw new ApplicationException(mensajeCERCES_ULTAPRVEN);
                }
            }
            //Buscar prestacion
            PrestacionEconomica_MPE prestacionEconomica = this.Seleccionar(certificacionCesantias.CODPRESTACIONECONOMICA);
            // The certification points to a claim key; if that claim row no longer exists the
            // method stops with a message that includes the key.
            if (prestacionEconomica == null) throw new ApplicationException(
                    string.Format("No se ha encontrado la prestación económica asociada a la certificación de cesantías. Código: {0}.", certificacionCesantias.CODPRESTACIONECONOMICA));

            using (var procesoPrestacionBD = new ProcesoPrestacionBD(this.Motor))
            {
                // The in-progress check runs only when the reused claim already has a non-zero
                // type. A claim whose type is still 0 skips it and is overwritten straight away.
                if (prestacionEconomica.CODTIPOPRESTACION != 0 && procesoPrestacionBD.ExisteSolicitudPrestacionEnCurso(certificacionCesantias.CODPRESTACIONECONOMICA))
                    throw new ApplicationException(string.Format("La prestación {0} ya esta en curso.", certificacionCesantias.CODPRESTACIONECONOMICA));
            }

            // These assignments replace the values on the row loaded above; CODEMPLEADO,
            // CODENTIDAD and the key stay as they were in the stored claim.
            prestacionEconomica.CODTIPOPRESTACION = codTipoPrestacion;
            prestacionEconomica.CODTIPOSOLICITANTE = codTipoSolicitante;
            prestacionEconomica.CODSOLICITANTE = codSolicitante;
            prestacionEconomica.SOLICITANTE = solicitante;
            prestacionEconomica.CODTIPOTRAMITE = codTipoTramite;
            // Unlike CrearPrestacionEconomica, which uses the fixed state 98, this path starts
            // claim and first step in AdmitidaFormulario.
            prestacionEconomica.CODESTADOPRESTACION = (decimal)EnumEstadoPrestacion.AdmitidaFormulario;
            prestacionEconomica.FECHACREACION = DateTime.Now;
            prestacionEconomica.FECHAESTADO = DateTime.Now;
            prestacionEconomica.CODTIPOFUNCIONARIO = 2;
            prestacionEconomica.RADICADOPOROFICIO = solicitudInicia;

            var empresa =  _prestacionEconomicaBD.cargarEmpresa();
            if(empresa != null)
            {
                prestacionEconomica.RADICADOPOROFICIONIT = empresa.NITEMPRESA;
            }
            ProcesoPrestacion_MPE procesoPrestacion = new ProcesoPrestacion_MPE
            {
                CODPROCESOPASO = codProcesoPasoInicial,
                CODESTADOPASO = 1,
                CODESTADOPRESTACION = (decimal)EnumEstadoPrestacion.AdmitidaFormulario
            };

            // The personal and labour snapshot is taken again from the employee's current data,
            // not copied from the earlier claim.
            PrestacionInformacion_MPE prestacionInformacion = CargarPrestacionInformacion(prestacionEconomica.CODEMPLEADO);

            decimal codPrestacionEconomica = _prestacionEconomicaBD.CrearPrestacionEconomicaCes(
                prestacionEconomica, procesoPrestacion, prestacionInformacion);

            return codPrestacionEconomica;
        }

        public void GuardarRespuestaHistoriaLaboral(decimal codPrestacionEconomica, decimal? codEstadoPrestacion, decimal codProcesoPrestacion, decimal codEstadoPaso,
            ProcesoPrestacion_MPE procesoPrestacionNuevo)
        {
            _prestacionEconomicaBD.GuardarRespuestaHistoriaLaboral(codPrestacionEconomica, codEstadoPrestacion,
                codProcesoPrestacion, codEstadoPaso, procesoPrestacionNuevo);
        }

        public void GuardarRespuestaSolicitudPrestacionDefinitiva(decimal codPrestacionEconomica, decimal? codEstadoPrestacion, decimal codProcesoPrestacion, decimal codEstadoPaso,
            ProcesoPrestacion_MPE procesoPrestacion)
        {
            _prestacionEconomicaBD.GuardarRespuestaSolicitudPrestacionDefinitiva(codPrestacionEconomica, codEstadoPrestacion,
                codProcesoPrestacion, codEstadoPaso, procesoPrestacion);
        }

        public List<HistoriaLaboral_MPE> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarHistoriaLaboral(codPrestacionEconomica);
        }

        public void InsertarHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista)
        {
            _prestacionEconomicaBD.InsertarHistoriaLaboral(historiaLaboralLista);
        }
        public void InsertarPrestacionAnticipo(List<PrestacionAnticipo_MPE> prestacionAnticipoLista)
        {
            _prestacionEconomicaBD.InsertarPrestacionAnticipo(prestacionAnticipoLista);
        }
        public void InsertarPrestacionPagoCesantia(List<PrestacionPagoCesantia_MPE> prestacionPagoCesantiaLista)
        {
            _prestacionEconomicaBD.InsertarPrestacionPagoCesantia(prestacionPagoCesantiaLista);
        }
        public void EliminarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            _prestacionEconomicaBD.EliminarHistoriaLaboral(codPrestacionEconomica);
        }
        public void EliminarHistoriaLaboralItem(decimal codHistoriaLaboral)
        {
            _prestacionEconomicaBD.EliminarHistoriaLaboralItem(codHistoriaLaboral);
        }
        public void EliminarHistoriaLaboralLista(decimal codPrestacionEconomica, List<decimal> codHistoriaLabConsolidadaLista)
        {
            _prestacionEconomicaBD.EliminarHistoriaLaboralLista(codPrestacionEconomica, codHistoriaLabConsolidadaLista);
        }
        public void EliminarPrestacionAnticipo(decimal codPrestacionEconomica)
        {
            _prestacionEconomicaBD.EliminarPrestacionAnticipo(codPrestacionEconomica);
        }
        public void EliminarPrestacionPagoCesantia(decimal codPrestacionEconomica)
        {
            _prestacionEconomicaBD.EliminarPrestacionPagoCesantia(codPrestacionEconomica);
        }

        /// <summary>
        /// Reads labour history through the BD object built on this instance's Motor.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad)
        {
            return _prestacionEconomicaBD.CargarHistoriaLaboral(codPrestacionEconomica, codEmpleado, codEntidad);
        }
        public List<TiempoVinculacion> CargarTiempoVinculacion(decimal codEmpleado, decimal codEntidad, bool cargarVinculacionesInactivas, decimal codPrestacionEconomicaActual, DateTime fechaFin)
        {
            return _prestacionEconomicaBD.CargarTiempoVinculacion(codEmpleado, codEntidad, cargarVinculacionesInactivas, codPrestacionEconomicaActual, fechaFin);
        }
        public List<VinculacionDetAusencia> CargarVinculacionDetAusencia(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, string situacionesLaboralesAusenciasl)
        {
            return _prestacionEconomicaBD.CargarVinculacionDetAusencia(numVinculacion, fechaIni, fechaFin, situacionesLaboralesAusenciasl);
        }

        /// <summary>
        /// Same query as the other overload, but the given motor is passed into the BD call while
        /// the BD object itself stays the one built on this instance's Motor.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(EVROLIN.HG.BD.Motor motor, decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad)
        {
            return _prestacionEconomicaBD.CargarHistoriaLaboral(motor, codPrestacionEconomica, codEmpleado, codEntidad);
        }

        /// <summary>
        /// Returns filter items for the information-validation screen. The permission check is used
        /// as a test: any exception from Permiso for CoordinarCertificado with "U" marks the caller
        /// as an employee rather than a coordinator, and that flag plus a state fragment are passed
        /// to the BD query.
        /// </summary>
        public List<FiltroItem> CargarFiltroValidacionInformacion(FiltroViewModel filtro)
        {
            bool empleado;
            try
            {
                Motor.Seguridad.Permiso("CoordinarCertificado", "U");
                empleado = false;
            }
            catch
            {
                empleado = true;
            }

            // Fragment of SQL built only from enum values. TipoConsulta "G" gives IN with the two
            // validated states, "C" gives NOT IN with the same two, and any other value leaves it
            // empty.
            string codEstados = "";
            if (filtro.TipoConsulta == "G")
            {
                codEstados = string.Format("IN ({0}, {1})", (decimal)EnumEstadoPrestacion.ValidadaInformacion, (decimal)EnumEstadoPrestacion.ValidadoCertificado);
            }
            else if (filtro.TipoConsulta == "C")
            {
                codEstados = string.Format("NOT IN ({0}, {1})", (decimal)EnumEstadoPrestacion.ValidadaInformacion, (decimal)EnumEstadoPrestacion.ValidadoCertificado);
            }

            return _prestacionEconomicaBD.CargarFiltroValidacionInformacion(filtro, empleado, codEstados);
        }

        /// <summary>
        /// Same scheme as CargarFiltroValidacionInformacion, with the CoordinarDocumentos
        /// permission deciding the employee flag and a single state, ValidadasDocumentos, in the IN
        /// or NOT IN fragment.
        /// </summary>
        public List<FiltroItem> CargarFiltroValidacionDocumental(FiltroViewModel filtro)
        {
            bool empleado;
            try
            {
                Motor.Seguridad.Permiso("CoordinarDocumentos", "U");
                empleado = false;
            }
            catch
            {
                empleado = true;
            }
            string codEstados = "";
            if (filtro.TipoConsulta == "G")
            {
                codEstados = string.Format("IN ({0})", (decimal)EnumEstadoPrestacion.ValidadasDocumentos);
            }
            else if (filtro.TipoConsulta == "C")
            {
                codEstados = string.Format("NOT IN ({0})", (decimal)EnumEstadoPrestacion.ValidadasDocumentos);
            }

            return _prestacionEconomicaBD.CargarFiltroValidacionDocumental(filtro, empleado, codEstados);
        }

        /// <summary>
        /// Requires the ValidarInformacionPrestacion permission; whatever Permiso throws is not
        /// caught here. When actualizarAprobacion is true, both certificate approvals on the
        /// assignment are set to "S" and saved first; SeleccionarPrestacionAsignacion throws if
        /// there is no assignment. The claim is then advanced with a model that carries only its
        /// key.
        /// </summary>
        public void ValidarInformacionPrestacion(decimal codPrestacionEconomica, decimal codProcesoPrestacion, EnumEstadoPaso estadoPaso, bool actualizarAprobacion)
        {
            Motor.Seguridad.Permiso("ValidarInformacionPrestacion", "U");

            if (actualizarAprobacion)
            {
                PrestacionAsignacion_MPE prestacionAsignacion = this.SeleccionarPrestacionAsignacion(codPrestacionEconomica);
                prestacionAsignacion.APROBADOCERLABORAL = "S";
                prestacionAsignacion.APROBADOCERSALARIAL = "S";
                this.EditarPrestacionAsignacion(prestacionAsignacion);
            }

            PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica
            };
            TransaccionSiguientePaso(prestacionEconomica, codProcesoPrestacion, estadoPaso, true);
        }

        /// <summary>
        /// Advances the workflow from a given process step. It loads that step, looks up the action
        /// configured for its step and the given step state, and takes the claim state and optional
        /// next step from that action. With no action found the claim state stays null and no next
        /// step is built, but the BD transaction is still called so the step state is recorded.
        /// </summary>
        public void TransaccionSiguientePaso(decimal codPrestacionEconomica, decimal codProcesoPrestacion, EnumEstadoPaso estadoPaso)
        {
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                decimal? codEstadoPrestacion = null;
                ProcesoPrestacion_MPE procesoPrestacionSiguiente = null;
                decimal codEstadoPaso = (decimal)estadoPaso;

                // The step row is dereferenced right away, so codProcesoPrestacion must point to
                // an existing step.
                ProcesoPrestacion_MPE procesoPrestacion = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
                ProcesoAccion_MPE procesoAccion = procesoPrestacionPrc.SeleccionarProcesoAccion(
                    procesoPrestacion.CODPROCESOPASO, codEstadoPaso);
                if (procesoAccion != null)
                {
                    codEstadoPrestacion = procesoAccion.CODESTADOPRESTACION;
                    if (procesoAccion.CODPROCESOPASOSIGUIENTE != null)
                    {
                        // A following step is only created when the action names one; it starts
                        // with step state 1 and the state the action assigns to the claim.
                        procesoPrestacionSiguiente = new ProcesoPrestacion_MPE
                        {
                            CODPRESTACIONECONOMICA = codPrestacionEconomica,
                            CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                            CODESTADOPASO = 1,
                            CODESTADOPRESTACION = codEstadoPrestacion.Value
                        };
                    }
                }

                _prestacionEconomicaBD.TransaccionSiguientePaso(codPrestacionEconomica, codEstadoPrestacion, codProcesoPrestacion,
                    codEstadoPaso, procesoPrestacionSiguiente);
            }
        }

        /// <summary>
        /// Same lookup as the overload above, with two differences. The new claim state is written
        /// onto the model the caller passed in, and the method returns without saving anything if
        /// the latest recorded step already matches the one it would create. The boolean flags are
        /// forwarded untouched for the BD transaction to decide which extra columns to update.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionEconomica_MPE prestacionEconomica, decimal codProcesoPrestacion, EnumEstadoPaso estadoPaso, bool actualizarEstadoPrestacion = true,
            bool actualizarFechaSolicitud = false, bool actualizarRadicadoYAsignacion = false, bool actualizarUsuarioCertificado = false,
            bool actualizarUsuarioDocumentos = false, bool actualizarUsuarioGalbedex = false)
        {
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                ProcesoPrestacion_MPE procesoPrestacionSiguiente = null;
                decimal codEstadoPaso = (decimal)estadoPaso;

                ProcesoPrestacion_MPE procesoPrestacion = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
                ProcesoAccion_MPE procesoAccion = procesoPrestacionPrc.SeleccionarProcesoAccion(
                    procesoPrestacion.CODPROCESOPASO, codEstadoPaso);
                if (procesoAccion != null)
                {
                    // This changes the caller's object, so after the call the model carries the
                    // state chosen by the action even if nothing is saved.
                    prestacionEconomica.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                    if (procesoAccion.CODPROCESOPASOSIGUIENTE != null)
                    {
                        procesoPrestacionSiguiente = new ProcesoPrestacion_MPE
                        {
                            CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA,
                            CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                            CODESTADOPASO = 1,
                            CODESTADOPRESTACION = prestacionEconomica.CODESTADOPRESTACION
                        };

                        // The latest step is the one with the highest CODPROCESOPRESTACION. For
                        // example, if that row has step 12 and claim state 5 and the action also
                        // leads to step 12 with state 5, the method returns and no duplicate step
                        // is written.
                        List<ProcesoPrestacion_MPE> procesoPrestacionLista = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionEconomica.CODPRESTACIONECONOMICA);
                        ProcesoPrestacion_MPE ultimo = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                        if (ultimo.CODPROCESOPASO == procesoPrestacionSiguiente.CODPROCESOPASO && ultimo.CODESTADOPRESTACION == procesoPrestacionSiguiente.CODESTADOPRESTACION)
                            return;
                    }
                }

                _prestacionEconomicaBD.TransaccionSiguientePaso(prestacionEconomica, codProcesoPrestacion,
                    codEstadoPaso, procesoPrestacionSiguiente, actualizarEstadoPrestacion, actualizarFechaSolicitud,
                    actualizarRadicadoYAsignacion, actualizarUsuarioCertificado, actualizarUsuarioDocumentos, actualizarUsuarioGalbedex);
            }
        }

        /// <summary>
        /// Guards a form against moving a claim that is not at the expected step. The configuration
        /// named by codConfiguracion holds the step that must be current; with value 0, or the
        /// default when unset, nothing is checked.
        /// </summary>
        public void ValidarSiguientePaso(decimal codPrestacionEconomica, string codConfiguracion)
        {
            decimal codProcesoPasoValidar = Convert.ToDecimal(Motor.LeerConfiguracion2(codConfiguracion, "0"));
            if (codProcesoPasoValidar == 0)
                return;//No hay configuración, no hace nada

            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                // Current step is the row with the highest CODPROCESOPRESTACION. If the
                // configuration says 7 and that row is at step 9, the method throws.
                ProcesoPrestacion_MPE procesoPrestacionActual = procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica).OrderBy(x => x.CODPROCESOPRESTACION)
                    .LastOrDefault();
                if (procesoPrestacionActual.CODPROCESOPASO != codProcesoPasoValidar)
                    throw new ApplicationException("No se puede mover el proceso. El paso actual del flujo no coincide con este formulario");
            }
        }

        public void EliminarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            _prestacionEconomicaBD.EliminarHistoriaSalarial(codPrestacionEconomica);
        }

        /// <summary>
        /// Uses this instance's Motor for both the query and the window calculation of the other
        /// overload.
        /// </summary>
        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad)
        {
            //Historia salarial
            var historiaSalarialLista = CargarHistoriaSalarial(Motor, codPrestacionEconomica, codEmpleado, codEntidad);

            return historiaSalarialLista;
        }

        /// <summary>
        /// Builds the salary history for a three-year window ending at the last salary date. It
        /// opens its own BD object on the given motor and disposes it at the end. When there is no
        /// last date the result is null, not an empty list.
        /// </summary>
        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(EVROLIN.HG.BD.Motor motor, decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad)
        {

            List<HistoriaSalarial_MPE> historiaSalarialLista = null;
            using (PrestacionEconomicaBD peBD = new PrestacionEconomicaBD(motor))
            {
                var fechaHasta = peBD.HistoriaSalarialFechaHasta(motor, codEmpleado);
                if (fechaHasta != null)
                {
                    using (ValidacionInformacionPrc vipPrc = new ValidacionInformacionPrc(motor))
                    {
                        // The window starts on day 1 of the same month three years earlier: a last
                        // date in month M of year Y gives day 1 of month M of year Y-3. Using day
                        // 1 means the result is a valid date for every month, including February.
                        var fechaDesde = new DateTime(fechaHasta.Value.Year - 3, fechaHasta.Value.Month, 1);
                        historiaSalarialLista = peBD.CargarHistoriaSalarial(motor, codPrestacionEconomica, codEmpleado, codEntidad, fechaDesde, fechaHasta.Value);
                    }
                }
            }
            return historiaSalarialLista;
        }

        public void InsertarHistoriaSalarial(List<HistoriaSalarial_MPE> historiaSalarialLista)
        {
            _prestacionEconomicaBD.InsertarHistoriaSalarial(historiaSalarialLista);
        }

        public void InsertarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion)
        {
            _prestacionEconomicaBD.InsertarPrestacionInformacion(prestacionInformacion);
        }
        public void ActualizarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion)
        {
            _prestacionEconomicaBD.ActualizarPrestacionInformacion(prestacionInformacion);
        }
        public List<HistoriaSalarial_MPE> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarHistoriaSalarial(codPrestacionEconomica);
        }

        /// <summary>
        /// Returns the salary history rows and, when consolidated labour history does not apply,
        /// the detail behind the basic average of the last twelve months. An empty or missing
        /// salary history returns the holder right away with only that list set. When consolidated
        /// history applies, LiqVinculacionDetLista is left unset.
        /// </summary>
        public HistoriaSalarialListas SeleccionarHistoriaSalarialListas(decimal codPrestacionEconomica)
        {
            HistoriaSalarialListas hsl = new HistoriaSalarialListas();
            hsl.HistoriaSalarialLista = _prestacionEconomicaBD.SeleccionarHistoriaSalarial(codPrestacionEconomica);

            if (hsl.HistoriaSalarialLista == null || !hsl.HistoriaSalarialLista.Any()) return hsl;
            using (LiquidacionFactorDetallePrc liquidacionFactorDetallePrc = new LiquidacionFactorDetallePrc(this.Motor))
            {
                if (!HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(this.Motor))
                {
                    using (ValidacionInformacionPrc vipPrc = new ValidacionInformacionPrc(this.Motor))
                    {
                        var prestacionActual = this.Seleccionar(codPrestacionEconomica);
                        // FECHAFIN of the claim is preferred; only when it is null is the end date
                        // computed by ValidacionInformacionPrc.
                        DateTime fechaFinal = prestacionActual.FECHAFIN ?? vipPrc.CargarFechaFinPrestacion(codPrestacionEconomica, Motor);
                        // Twelve months back from the end date, so an end in month M of year Y
                        // gives a start in month M of year Y-1.
                        DateTime fechaIni = fechaFinal.AddMonths(-12);
                        var res = liquidacionFactorDetallePrc.ObtenerBasicoPromedio(codPrestacionEconomica, fechaIni, fechaFinal);
                        // Only Item2 of the average result is kept; if it is null the list stays
                        // null.
                        hsl.LiqVinculacionDetLista = res.Item2?.ToList();
                    }
                }

                return hsl;
            }
        }

        public InformacionGeneral CargarInformacionGeneral(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.CargarInformacionGeneral(codEmpleado);
        }

        /// <summary>
        /// Relies on the stateful API of SolicitarPrestacionPrc: Seleccionar loads the claim and
        /// Existe tells whether its properties may be read, and CargarInformacionDocente works the
        /// same way with ExisteInformacionDocente. If the claim does not exist the result is an
        /// empty object, not null.
        /// </summary>
        public InformacionPrestacion CargarInformacionPrestacion(decimal codPrestacionEconomica)
        {
            InformacionPrestacion informacionPrestacion = new InformacionPrestacion();
            using (SolicitarPrestacionPrc spPrc = new SolicitarPrestacionPrc(this.Motor))
            {
                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                {
                    spPrc.Seleccionar(codPrestacionEconomica);
                    if (spPrc.Existe)
                    {
                        informacionPrestacion.CODEMPLEADO = spPrc.CodEmpleado;
                        informacionPrestacion.EMPLEADO = clasesGeneralesPrc.ValidarEmpleado(spPrc.CodEmpleado.ToString());
                        informacionPrestacion.GENERICOPRESTACION = spPrc.ObtenerTipoPrestacion(spPrc.CodTipoPrestacionPadre);
                        informacionPrestacion.PRESTACIONPRINCIPAL = spPrc.ObtenerTipoPrestacion(spPrc.CodTipoPrestacion);
                        spPrc.CargarInformacionDocente(spPrc.CodEmpleado);
                        if (spPrc.ExisteInformacionDocente)
                        {
                            informacionPrestacion.GRADOESCALAFON = spPrc.ID_Grado;
                            informacionPrestacion.CARGO = spPrc.Cargo;
                            // Each nullable teaching field is copied only when its Is...Null flag
                            // is false, so missing values keep the defaults of
                            // InformacionPrestacion.
                            if (!spPrc.IsRegimenPensionesNull)
                                informacionPrestacion.REGIMENPENSIONES = spPrc.ID_RegimenPensiones;
                            if (!spPrc.IsRegimenCesantiasNull)
                                informacionPrestacion.REGIMENCESANTIAS = spPrc.ID_RegimenCesantias;
                            if (!spPrc.IsTipoVinculacionNull)
                                informacionPrestacion.TIPOVINCULACION = spPrc.ID_TipoVinculacion;
                            if (!spPrc.IsConPasivoNull)
                                informacionPrestacion.CONPASIVO = spPrc.ID_ConPasivo;
                            if (!spPrc.IsSituadoFiscalNull)
                                informacionPrestacion.SITUADOFISCAL = spPrc.ID_SituadoFiscal;
                        }
                    }
                }
            }
            return informacionPrestacion;
        }

        public TipoPrestacion_MPE SeleccionarTipoPrestacion(decimal codTipoPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarTipoPrestacion(codTipoPrestacion);
        }

        public EstadoPrestacion_MPE SeleccionarEstadoPrestacion(decimal codEstadoPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarEstadoPrestacion(codEstadoPrestacion);
        }

        public List<EstadoPrestacion_MPE> SeleccionarEstadoPrestacionLista()
        {
            return _prestacionEconomicaBD.SeleccionarEstadoPrestacionLista();
        }

        public TipoTramite_MPE SeleccionarTipoTramite(decimal codTipoTramite)
        {
            return _prestacionEconomicaBD.SeleccionarTipoTramite(codTipoTramite);
        }

        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _prestacionEconomicaBD.SeleccionarEntidad(codEntidad);
        }

        public List<Entidad_MH> SeleccionarEntidadLista()
        {
            return _prestacionEconomicaBD.SeleccionarEntidadLista();
        }

        public List<Tuple<Entidad_MH, Conexion_MH>> SeleccionarEntidadConexionLista()
        {
            return _prestacionEconomicaBD.SeleccionarEntidadConexionLista();
        }

        public Tuple<Entidad_MH, Conexion_MH> SeleccionarEntidadConexion(decimal codEntidad)
        {
            return _prestacionEconomicaBD.SeleccionarEntidadConexion(codEntidad);
        }

        public void ActualizarDesistimiento(decimal codPrestacionEconomica, decimal codMotivoDesistimiento, string obsDesistimiento, string usuarioDesiste)
        {
            _prestacionEconomicaBD.ActualizarDesistimiento(codPrestacionEconomica, codMotivoDesistimiento, obsDesistimiento, usuarioDesiste);
        }

        public List<InformacionEmbargo> CargarEmbargos(decimal codTipoDocumento, string numDocumento)
        {
            return _prestacionEconomicaBD.CargarEmbargos(codTipoDocumento, numDocumento);
        }

        public List<InformacionNovedades> CargarNovedades(decimal codTipoDocumento, string numDocumento)
        {
            return _prestacionEconomicaBD.CargarNovedades(codTipoDocumento, numDocumento);
        }

        /// <summary>
        /// Returns the employee's other claims that are in a final state, that is a state whose
        /// ESESTADOFINAL is "S". The current claim is excluded, and when nothing qualifies the
        /// result is a new empty list, not null.
        /// </summary>
        public List<PrestacionEconomica_MPE> CargarAnticipos(decimal codEmpleado, decimal codPrestacionEconomicaActual)
        {
            var estadoFinalLista = _prestacionEconomicaBD.SeleccionarEstadoLista().Where(x => x.ESESTADOFINAL == "S").ToList();

            var prestacionEconomicaLista = SeleccionarLista(codEmpleado);
            if (prestacionEconomicaLista.Any(x => x.CODPRESTACIONECONOMICA != codPrestacionEconomicaActual && estadoFinalLista != null && estadoFinalLista.Any(y => y.CODESTADOPRESTACION == x.CODESTADOPRESTACION)))
            {
                return
                    prestacionEconomicaLista.Where(
                        x =>
                            x.CODPRESTACIONECONOMICA != codPrestacionEconomicaActual && estadoFinalLista != null &&
                            estadoFinalLista.Any(y => y.CODESTADOPRESTACION == x.CODESTADOPRESTACION)).ToList();
            }

            return new List<PrestacionEconomica_MPE>();
        }

        /// <summary>
        /// Combines advances recorded locally with external ones, local first. The two settings
        /// CESANT_TIPPRE and CESANT_TIPTRA are comma lists turned into decimals; an empty or
        /// non-numeric element makes Convert.ToDecimal throw. A null result from either source is
        /// skipped.
        /// </summary>
        public List<Anticipo> CargarAnticipos2(decimal codEmpleado, decimal codPrestacionEconomicaActual)
        {
            var configAnticiposTiempoServicioTipoTramite = this.Motor.LeerConfiguracion2("CESANT_TIPPRE", "5,7,30,31,32,33,34").Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            var configAnticiposTiempoServicio = this.Motor.LeerConfiguracion2("CESANT_TIPTRA", "1").Split(',').Select(x => Convert.ToDecimal(x)).ToList();

            var anticipoLista = new List<Anticipo>();

            var anticipoBDlista = _prestacionEconomicaBD.SeleccionarAnticiposTS(codEmpleado, configAnticiposTiempoServicioTipoTramite, configAnticiposTiempoServicio);
            if (anticipoBDlista != null)
                anticipoLista.AddRange(anticipoBDlista);

            using (ValidacionInformacionBD viBD = new ValidacionInformacionBD(this.Motor))
            {
                var anticipoExternoBDlista = viBD.SeleccionarAnticiposExternos(codEmpleado, configAnticiposTiempoServicioTipoTramite, configAnticiposTiempoServicio);
                if (anticipoExternoBDlista != null)
                    anticipoLista.AddRange(anticipoExternoBDlista);
            }

            return anticipoLista;
        }

        /// <summary>
        /// Same combination as CargarAnticipos2, but it reads the CERT_TIPPRE and CERT_TIPTRA
        /// settings, so the two lists can be configured apart.
        /// </summary>
        public List<Anticipo> CargarAnticiposTiempoServicio(decimal codEmpleado)
        {
            var configAnticiposTiempoServicioTipoTramite = this.Motor.LeerConfiguracion2("CERT_TIPPRE", "5,7,30,31,32,33,34").Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            var configAnticiposTiempoServicio = this.Motor.LeerConfiguracion2("CERT_TIPTRA", "1").Split(',').Select(x => Convert.ToDecimal(x)).ToList();

            var anticipoLista = new List<Anticipo>();

            var anticipoBDlista = _prestacionEconomicaBD.SeleccionarAnticiposTS(codEmpleado, configAnticiposTiempoServicioTipoTramite, configAnticiposTiempoServicio);
            if (anticipoBDlista != null)
                anticipoLista.AddRange(anticipoBDlista);

            using (ValidacionInformacionBD viBD = new ValidacionInformacionBD(this.Motor))
            {
                var anticipoExternoBDlista = viBD.SeleccionarAnticiposExternos(codEmpleado, configAnticiposTiempoServicioTipoTramite, configAnticiposTiempoServicio);
                if (anticipoExternoBDlista != null)
                    anticipoLista.AddRange(anticipoExternoBDlista);
            }

            return anticipoLista;
        }

        public List<PagoCesantia_MCL> CargarPagosCesantias(decimal codEmpleado)
        {
            var pagosCesantiasLista = SeleccionarPagosCesantias(codEmpleado);

            return pagosCesantiasLista;
        }

        /// <summary>
        /// Summarises severance payments per period, local rows first and external rows after. Type
        /// 1 values go to ValorCesantias and type 2 to ValorIntereses. Each source gets its own
        /// per-period items, so a period present in both sources shows up twice instead of being
        /// merged. For example, local rows for period P of type 1 with 100 and 50 and type 2 with
        /// 12 produce one item (P, 150, 12).
        /// </summary>
        public PagoCesantia_M CargarPagosCesantias2(decimal codEmpleado)
        {
            var pagosCesantiasLista = SeleccionarPagosCesantias(codEmpleado);

            PagoCesantia_M pagoCesantia_M = new PagoCesantia_M();
            // Both lists are created up front, so callers get empty lists rather than null when
            // neither source has rows.
            pagoCesantia_M.PagoCesantiaLista = new List<PagoCesantiaItem_M>();
            pagoCesantia_M.PagoCesantiaLista2 = new List<PagoCesantia_MCL>();
            if (pagosCesantiasLista != null && pagosCesantiasLista.Any())
            {
                // This keeps the same list object that SeleccionarPagosCesantias returned, so the
                // external rows added later with AddRange are appended to that list too.
                pagoCesantia_M.PagoCesantiaLista2 = pagosCesantiasLista;

                var listaPeriodos = pagosCesantiasLista.Select(x => x.PERIODO).Distinct();
                foreach (var periodo in listaPeriodos)
                {
                    var valorCesantias = pagosCesantiasLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR);
                    var valorInteres = pagosCesantiasLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR);

                    pagoCesantia_M.PagoCesantiaLista.Add(new PagoCesantiaItem_M
                    {
                        Periodo = periodo,
                        ValorCesantias = valorCesantias ?? 0,
                        ValorIntereses = valorInteres ?? 0,
                    });
                }

                pagoCesantia_M.TotalCesantias = pagosCesantiasLista.Where(x => x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR) ?? 0;
                pagoCesantia_M.TotalIntereses = pagosCesantiasLista.Where(x => x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR) ?? 0;
            }

            using (ValidacionInformacionBD viBD = new ValidacionInformacionBD(this.Motor))
            {
                pagosCesantiasLista = viBD.SeleccionarPagosCesantiasExternas(codEmpleado);
                if (pagosCesantiasLista != null && pagosCesantiasLista.Any())
                {
                    pagoCesantia_M.PagoCesantiaLista2.AddRange(pagosCesantiasLista);

                    var listaPeriodos = pagosCesantiasLista.Select(x => x.PERIODO).Distinct();
                    foreach (var periodo in listaPeriodos)
                    {
                        var valorCesantias = pagosCesantiasLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR);
                        var valorInteres = pagosCesantiasLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR);

                        pagoCesantia_M.PagoCesantiaLista.Add(new PagoCesantiaItem_M
                        {
                            Periodo = periodo,
                            ValorCesantias = valorCesantias ?? 0,
                            ValorIntereses = valorInteres ?? 0,
                        });
                    }

                    // The external totals are added to the local ones, giving one total per value
                    // type across both sources.
                    pagoCesantia_M.TotalCesantias += pagosCesantiasLista.Where(x => x.CODTIPOVALORCESANTIA == 1)?.Sum(x => x.VALOR) ?? 0;
                    pagoCesantia_M.TotalIntereses += pagosCesantiasLista.Where(x => x.CODTIPOVALORCESANTIA == 2)?.Sum(x => x.VALOR) ?? 0;
                }
            }

            return pagoCesantia_M;
        }

        /// <summary>
        /// Chooses how the FNA balance is computed. SALDO_FNA "1" sums the SALDO of the stored FNA
        /// payment records and ignores periodoCorte and validarPeriodo; any other value, including
        /// the default "2", asks InteresesCesantiasPrc.
        /// </summary>
        public decimal? SaldoFNA(decimal codPrestacionEconomica, int? periodoCorte = null, bool validarPeriodo = false)
        {
            string activarValidacionSaldoFNA = this.Motor.LeerConfiguracion2("SALDO_FNA", "2");
            return activarValidacionSaldoFNA == "1" ? SaldoFNA_v1(codPrestacionEconomica) : SaldoFNA_v2(codPrestacionEconomica, periodoCorte, validarPeriodo);
        }

        /// <summary>
        /// Same switch as SaldoFNA, but keyed by document type and number instead of a claim.
        /// </summary>
        public decimal? SaldoFNACes(decimal codTipoDocumento, string numeroDocumento, int? periodoCorte = null, bool validarPeriodo = false)
        {
            string activarValidacionSaldoFNA = this.Motor.LeerConfiguracion2("SALDO_FNA", "2");
            return activarValidacionSaldoFNA == "1" ? SaldoFNA_v1(codTipoDocumento, numeroDocumento) : SaldoFNA_v2(codTipoDocumento, numeroDocumento, periodoCorte, validarPeriodo);
        }

        /// <summary>
        /// Null when the claim has no stored information, so no document can be read.
        /// </summary>
        private decimal? SaldoFNA_v1(decimal codPrestacionEconomica)
        {
            var pi = SeleccionarPrestacionInformacion(codPrestacionEconomica);
            if (pi == null) return null;
            return SaldoFNA_v1(pi.CODTIPODOCUMENTO, pi.NUMDOCUMENTO);
        }

        /// <summary>
        /// A document number that is not numeric gives null, as does a null record list; otherwise
        /// the result is the sum of SALDO.
        /// </summary>
        private decimal? SaldoFNA_v1(decimal codTipoDocumento, string numeroDocumento)
        {
            if (!Validar.EsNumero(numeroDocumento)) return null;
            var pagosCesantiasLista = SeleccionarPagosCesantiasFNA(codTipoDocumento, Convert.ToDecimal(numeroDocumento));
            return pagosCesantiasLista?.Sum(x => x.SALDO);
        }

        private decimal? SaldoFNA_v2(decimal codPrestacionEconomica, int? periodoCorte = null, bool validarPeriodo = false)
        {
            var pi = SeleccionarPrestacionInformacion(codPrestacionEconomica);
            if (pi == null) return null;
            return SaldoFNA_v2(pi.CODTIPODOCUMENTO, pi.NUMDOCUMENTO, periodoCorte, validarPeriodo);
        }

        /// <summary>
        /// Null only for a non-numeric document. A null service result or a null SaldoTotalFNA
        /// becomes 0 through GetValueOrDefault, so callers cannot tell a zero balance from a
        /// missing one.
        /// </summary>
        private decimal? SaldoFNA_v2(decimal codTipoDocumento, string numeroDocumento, int? periodoCorte = null, bool validarPeriodo = false)
        {
            if (!Validar.EsNumero(numeroDocumento))
            {
                return null;
            }

            using (CL.Proceso.InteresesCesantiasPrc icPrc = new CL.Proceso.InteresesCesantiasPrc(Motor))
            {
                CL.Modelo.ValoresInteresesFNAVM res = icPrc.ObtenerInteresesFNA(codTipoDocumento, Convert.ToDecimal(numeroDocumento), periodoCorte, validarPeriodo);
                decimal? saldoTotalFNA = res?.SaldoTotalFNA;
                return saldoTotalFNA.GetValueOrDefault();
            }
        }

        public PrestacionInformacion_MPE ObtenerPrestacionInformacion(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.ObtenerPrestacionInformacion(codPrestacionEconomica);
        }

        /// <summary>
        /// Copies only the identity and contact fields of the stored claim information into an
        /// Empleado; no data is read.
        /// </summary>
        public Empleado ObtenerEmpleadoInfo(PrestacionInformacion_MPE prestacionInformacion)
        {
            var empleado = new Empleado
            {
                CODEMPLEADO = prestacionInformacion.CODEMPLEADO,
                NOMBRES = prestacionInformacion.NOMBRES,
                APELLIDOS = prestacionInformacion.APELLIDOS,
                CODTIPODOCUMENTO = prestacionInformacion.CODTIPODOCUMENTO,
                EMAIL = prestacionInformacion.EMAIL,
                MOVIL = prestacionInformacion.MOVIL,
                NUMDOCUMENTO = prestacionInformacion.NUMDOCUMENTO,
                TIPODOCUMENTO = prestacionInformacion.TIPODOCUMENTO
            };
            return empleado;
        }

        /// <summary>
        /// Copies the labour fields of the stored claim information into a SituacionLaboral_MPE; no
        /// data is read.
        /// </summary>
        public SituacionLaboral_MPE ObtenerSituacionLaboralInfo(PrestacionInformacion_MPE prestacionInformacion)
        {
            var situacionLaboral = new SituacionLaboral_MPE
            {
                CARGOEMPRESA = prestacionInformacion.CARGOEMPRESA,
                CARGONIVEL = prestacionInformacion.CARGONIVEL,
                CIUDAD = prestacionInformacion.CIUDAD,
                CODEMPLEADO = prestacionInformacion.CODEMPLEADO,
                DEPARTAMENTO = prestacionInformacion.DEPARTAMENTO,
                DEPENDENCIA = prestacionInformacion.DEPENDENCIA,
                REGIMENCESANTIA = prestacionInformacion.REGIMENCESANTIA,
                REGIMENPENSION = prestacionInformacion.REGIMENPENSION,
                REGIMENCESANTIASFG = prestacionInformacion.REGIMENCESANTIASFG
            };
            return situacionLaboral;
        }

        /// <summary>
        /// Picks the user to manage a claim. The role object is built from the claim type and
        /// procedure; type 5 with procedure 1 gives "GestionarPrestacion-5-1". The BD call gets
        /// permission "U", the Administracion and Supervisor permission types and the column
        /// USUARIOASIGNADO, and a blank result throws with the role object in the message.
        /// </summary>
        public string BuscarUsuarioAsignar(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
            var objeto = string.Format("GestionarPrestacion-{0}-{1}", prestacionEconomica.CODTIPOPRESTACION,
                prestacionEconomica.CODTIPOTRAMITE);
            var permiso = "U";
            var filtroSolicitante = new List<decimal>
            {
                 (decimal)EnumTipoPermiso.Administracion,
                 (decimal)EnumTipoPermiso.Supervisor
            };
            var usuario = _prestacionEconomicaBD.BuscarUsuarioAsignar(objeto, permiso, filtroSolicitante, "USUARIOASIGNADO");
            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException(
                    "Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " +
                    objeto + ".");
            return usuario;
        }

        /// <summary>
        /// Picks the certificate users. When CERMULASI is "S", separate role objects and columns
        /// are used for the labour and the salary certificate. Otherwise one user from the
        /// GestionarCertificado role fills both positions of the tuple.
        /// </summary>
        public Tuple<string, string> BuscarUsuarioCertificado(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
            var cerMula = ConfiguracionPrestacion(Motor, "CERMULASI", "N") == "S";

            if (cerMula)
            {
                var objeto = string.Format("GestionarCertificadoLaboral-{0}-{1}", prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
                var permiso = "U";
                var usuarioLaboral = BuscarUsuarioCertificado(objeto, permiso, "USUARIOCERLABORAL");

                objeto = string.Format("GestionarCertificadoSalarial-{0}-{1}", prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
                permiso = "U";
                var usuarioSalarial = BuscarUsuarioCertificado(objeto, permiso, "USUARIOCERSALARIAL");

                return new Tuple<string, string>(usuarioLaboral, usuarioSalarial);
            }
            else
            {
                var objeto = string.Format("GestionarCertificado-{0}-{1}", prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
                var permiso = "U";
                var usuario = BuscarUsuarioCertificado(objeto, permiso, "USUARIOCERLABORAL");
                return new Tuple<string, string>(usuario, usuario);
            }
        }

        /// <summary>
        /// Shared by both modes of the public overload; it uses BuscarUsuarioAsignar2 with the
        /// certificate administration and supervisor permission types and throws when no user comes
        /// back.
        /// </summary>
        private string BuscarUsuarioCertificado(string objeto, string permiso, string campoUsuario)
        {
            var filtroSolicitante = new List<decimal>
                                    {
                                         (decimal) EnumTipoPermiso.AdministracionCertificado,
                                         (decimal) EnumTipoPermiso.SupervisorCertificado
                                    };

            var usuario = _prestacionEconomicaBD.BuscarUsuarioAsignar2(objeto, permiso, filtroSolicitante, campoUsuario);
            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException(
                    "Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " +
                    objeto + ".");
            return usuario;
        }

        /// <summary>
        /// Same pattern as BuscarUsuarioAsignar, with the GestionarDocumentos role object, only the
        /// AdministracionDocumentos permission type and the USUARIODOCUMENTOS column.
        /// </summary>
        public string BuscarUsuarioDocumentos(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
            var objeto = string.Format("GestionarDocumentos-{0}-{1}", prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
            var permiso = "U";
            var filtroSolicitante = new List<decimal>
            {
                 (decimal)EnumTipoPermiso.AdministracionDocumentos,
            };

            var usuario = _prestacionEconomicaBD.BuscarUsuarioAsignar(objeto, permiso, filtroSolicitante, "USUARIODOCUMENTOS");
            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException(
                    "Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " +
                    objeto + ".");
            return usuario;
        }

        /// <summary>
        /// Uses a separate BD search without a permission letter, only the AdministracionGalbedex
        /// permission type, and throws when no user is returned.
        /// </summary>
        public string BuscarUsuarioGalbedex(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
            var objeto = string.Format("GestionarPECesantias-{0}-{1}", prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
            var filtroSolicitante = new List<decimal>
                                    {
                                         (decimal) EnumTipoPermiso.AdministracionGalbedex
                                    };
            var usuario = _prestacionEconomicaBD.BuscarUsuarioGalbedexAsignar(objeto, filtroSolicitante, "USUARIOFOMAG");
            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException(
                    "Error asignando usuario a la prestación. No existen usuarios asignados al rol " + objeto + ".");
            return usuario;
        }

        /// <summary>
        /// Builds the filing number: entity SIGLA, today's date as yyyyMMdd, the letter of the
        /// claim type, the letter of the procedure, then the claim key with no decimals. With sigla
        /// "ABC", letters "C" and "T" and key 1234 it gives "ABC" plus the eight date digits plus
        /// "CT1234". The date is the day of the call, not the creation date.
        /// </summary>
        public string ObtenerNumeroRadicado(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);

            var entidad = SeleccionarEntidad(prestacionEconomica.CODENTIDAD);
            var tipoPrestacion = SeleccionarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION);
            var tipoTramite = SeleccionarTipoTramite(prestacionEconomica.CODTIPOTRAMITE);
            string identificadorRadicado = entidad.SIGLA + DateTime.Now.ToString("yyyyMMdd") + tipoPrestacion.LETRA + tipoTramite.LETRA;
            identificadorRadicado += codPrestacionEconomica.ToString("#0");
            return identificadorRadicado;
        }

        /// <summary>
        /// Only the exact value "S" turns the menu on; anything else, including the default, hides
        /// it.
        /// </summary>
        public bool MostrarMenuNovedadesGALBEDEX()
        {
            var mostrarNovedadesGALBEDEXString = Motor.LeerConfiguracion((int)EnumConfiguracion.MenuNovedadesGALBEDEX, "N");
            var mostrarMenuNovedadesGALBEDEX = mostrarNovedadesGALBEDEXString == "S";
            return mostrarMenuNovedadesGALBEDEX;
        }

        /// <summary>
        /// The menu is shown only when MenuPrestaciones is "S". When
        /// MenuPrestacionesSolicitarValidarEmpleado is also "S", the employee must also have a row
        /// from SeleccionarEmpleadoPrestacion.
        /// </summary>
        public bool MostrarMenuPrestaciones(decimal codEmpleado)
        {
            var mostrarPrestacionesString = Motor.LeerConfiguracion((int)EnumConfiguracion.MenuPrestaciones, "N");
            var valValidarEmpSolicitante = Motor.LeerConfiguracion((int)EnumConfiguracion.MenuPrestacionesSolicitarValidarEmpleado, "N");
            var mostrarPrestaciones = mostrarPrestacionesString == "S";

            var cargoEmpleadoSolicitante = true;
            if (valValidarEmpSolicitante == "S")
            {
                var resultEmpSolicitante = _prestacionEconomicaBD.SeleccionarEmpleadoPrestacion(codEmpleado);
                cargoEmpleadoSolicitante = resultEmpSolicitante != null;
            }

            return mostrarPrestaciones && cargoEmpleadoSolicitante;
        }

        public void ActualizarAsignacionCronograma(decimal codPrestacionEconomica, string codCronogramaTexto,
            decimal valorGalbedex, string codigosAplicadosCadena, List<PrestacionDescuentoGALBEDEX_MPE> prestacionDescuentoGALBEDEXLista)
        {
            _prestacionEconomicaBD.ActualizarAsignacionCronograma(codPrestacionEconomica, codCronogramaTexto, valorGalbedex, codigosAplicadosCadena, prestacionDescuentoGALBEDEXLista);
        }

        public void ActualizarValorIntereses(decimal codPrestacionEconomica, decimal? valorIntereses)
        {
            _prestacionEconomicaBD.ActualizarValorIntereses(codPrestacionEconomica, valorIntereses);
        }

        public void ActualizarRespuestaPago(decimal codPrestacionEconomica, string respuesta, decimal? codEstado = null, DateTime? fechaPago = null)
        {
            _prestacionEconomicaBD.ActualizarRespuestaPago(codPrestacionEconomica, respuesta, codEstado, fechaPago);
        }

        public void ActualizarValorReportado(decimal codPrestacionEconomica, decimal valorReportado)
        {
            _prestacionEconomicaBD.ActualizarValorReportado(codPrestacionEconomica, valorReportado);
        }

        public void ActualizarRespuestaPagoBeneficiario(decimal codBeneficiarioSolicitud, string respuesta, DateTime? fechaPago = null)
        {
            _prestacionEconomicaBD.ActualizarRespuestaPagoBeneficiario(codBeneficiarioSolicitud, respuesta, fechaPago);
        }

        public void ActualizarValorReportadoBeneficiario(decimal codBeneficiarioSolicitud, decimal valorReportado)
        {
            _prestacionEconomicaBD.ActualizarValorReportadoBeneficiario(codBeneficiarioSolicitud, valorReportado);
        }

        /// <summary>
        /// Sends one BD update per key with the same response, state and date; nothing here groups
        /// them in a transaction.
        /// </summary>
        public void ActualizarRespuestaPago(List<decimal> codPrestacionEconomicaLista, string respuesta, decimal? codEstado, DateTime? fechaPago = null)
        {
            foreach (var codPrestacionEconomica in codPrestacionEconomicaLista)
            {
                _prestacionEconomicaBD.ActualizarRespuestaPago(codPrestacionEconomica, respuesta, codEstado, fechaPago);
            }
        }

        public PrestacionEconomica_MPE BuscarPrestacionXDocumento(string numeroDocumento, string codCronogramaTexto)
        {
            return _prestacionEconomicaBD.BuscarPrestacionXDocumento(numeroDocumento, codCronogramaTexto);
        }

        public string DireccionEmpleado(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.DireccionEmpleado(codEmpleado);
        }

        /// <summary>
        /// Tells whether the claim's current state allows an action. The PREESTEFE alias for
        /// codEntrada holds a comma list of states, compared as text with the state code's
        /// ToString. With CODSALIDA "3,5,7" and state 5 the result is true; with "3, 5" the item "
        /// 5" does not match.
        /// </summary>
        public bool ValidarEstadoEfecto(decimal codPrestacionEconomica, string codEntrada)
        {
            PrestacionEconomica_MPE prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
            var alias = _prestacionEconomicaBD.SeleccionarAlias("PREESTEFE", codEntrada);
            if (alias == null) throw new ApplicationException("Debe parametrizar el alias PREESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");
            var codSalidaLista = alias.CODSALIDA.Split(',');
            var estadoEjecuta = codSalidaLista.Any(x => x == prestacionEconomica.CODESTADOPRESTACION.ToString());
            return estadoEjecuta;
        }

        /// <summary>
        /// Same test on its own instance, which is disposed afterwards. When the state is not
        /// allowed it throws only if retornarError is set, the procedure is UsoAdministrador and
        /// the state is not Subsanacion; in every other case it just returns false.
        /// </summary>
        public static bool ValidarEstadoEfecto(EVROLIN.HG.BD.Motor motor, decimal codPrestacionEconomica, string codEntrada, bool retornarError)
        {
            using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
            {
                PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                var alias = prestacionEconomicaPrc.SeleccionarAlias("PREESTEFE", codEntrada);
                if (alias == null) throw new ApplicationException("Debe parametrizar el alias PREESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");
                var codSalidaLista = alias.CODSALIDA.Split(',');
                var estadoEjecuta = codSalidaLista.Any(x => x == prestacionEconomica.CODESTADOPRESTACION.ToString());

                if (!estadoEjecuta && retornarError && prestacionEconomica.CODTIPOTRAMITE == (decimal)EnumTipoTramite.UsoAdministrador &&
                    prestacionEconomica.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.Subsanacion)
                    throw new ApplicationException("El estado actual de la prestación no permite la ejecución de esta acción");

                return estadoEjecuta;
            }
        }

        /// <summary>
        /// Returns the raw comma list of allowed states for the action, and throws when the alias
        /// is not configured.
        /// </summary>
        public static string ObtenerEstadoEfectoLista(EVROLIN.HG.BD.Motor motor, string codEntrada)
        {
            using (var prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
            {
                var alias = prestacionEconomicaPrc.SeleccionarAlias("PREESTEFE", codEntrada);
                if (alias == null) throw new ApplicationException("Debe parametrizar el alias PREESTEFE-" + codEntrada + " para identificar los estados validos de dicha acción");
                return alias.CODSALIDA;
            }
        }

        /// <summary>
        /// Decides whether a claim may be handled now or must wait for earlier ones. esHumanoEL
        /// true, or holding permission "U" on objeto, returns true at once. Otherwise the PREVALORD
        /// alias for aliasOrden plus "-APLICA" must exist; with "S" the check picked by aliasOrden
        /// must find no earlier pending item, and any other value allows the claim.
        /// </summary>
        public bool EsOrdenValido(decimal codPrestacionEconomica, string objeto, string aliasOrden, bool esHumanoEL = false)
        {
            //Revisa si es el administrador
            if (!esHumanoEL)
            {
                try
                {
                    this.Motor.Seguridad.Permiso(objeto, "U");
                    return true;
                }
                catch
                { }
            }
            else
            {
                return true;
            }

            var configAplica = SeleccionarAlias("PREVALORD", aliasOrden + "-APLICA");
            if (configAplica == null || string.IsNullOrWhiteSpace(configAplica.CODSALIDA))
                throw new ApplicationException("No se ha configurado la regla que valida el orden de atención de las solicitudes. AliasNumeo: 'PREVALORD', CodEntrada: " + aliasOrden + "-APLICA");

            if (configAplica.CODSALIDA == "S")
            {
                bool existePrestacionAnterior;
                // The kind is only checked when ordering applies, so an unknown aliasOrden throws
                // only if its configuration is "S".
                switch (aliasOrden)
                {
                    case "GES":
                        existePrestacionAnterior = _prestacionEconomicaBD.ExistePrestacionAnteriorXOrden(codPrestacionEconomica, true);
                        break;
                    case "CER":
                        existePrestacionAnterior = _prestacionEconomicaBD.ExisteCertificacionAnteriorXOrden(codPrestacionEconomica, true);
                        break;
                    case "DOC":
                        existePrestacionAnterior = _prestacionEconomicaBD.ExisteValDocumentosAnteriorXOrden(codPrestacionEconomica, true);
                        break;
                    default:
                        throw new ApplicationException("Tipo de orden desconocido");
                }
                return !existePrestacionAnterior;
            }
            return true;
        }

        /// <summary>
        /// Updates one beneficiary's percentage only if the sum over the claim stays at or under
        /// 100. The beneficiary's old value is taken out and the new one added. With 40, 30 and 20
        /// and the 30 changed to 45, the total is 90 - 30 + 45 = 105, so it throws. An unknown
        /// beneficiary code does nothing.
        /// </summary>
        public void ActualizarPorcentaje(decimal codBeneficiarioSolicitud, decimal porcentaje)
        {
            BeneficiarioEducacion beneficiarioEducacion = _prestacionEconomicaBD.SeleccionarBeneficiario(codBeneficiarioSolicitud);
            if (beneficiarioEducacion != null)
            {//validar que no supere el 100 el porcentaje total
                List<BeneficiarioEducacion> beneficiarioEducacionLista = _prestacionEconomicaBD.SeleccionarBeneficiarioLista(beneficiarioEducacion.CODPRESTACIONECONOMICA);
                // Null percentages count as 0 both in the sum and as the old value being replaced.
                decimal porcentajeTotal = beneficiarioEducacionLista.Sum(x => x.PORCENTAJE ?? 0) - (beneficiarioEducacion.PORCENTAJE ?? 0) + porcentaje;
                if (porcentajeTotal > 100)
                    throw new ApplicationException("El porcentaje total asignado a los beneficiarios no puede superar el 100%");
                _prestacionEconomicaBD.ActualizarPorcentaje(codBeneficiarioSolicitud, porcentaje);
            }
        }

        public BeneficiarioEducacion SeleccionarBeneficiario(decimal codBeneficiarioSolicitud)
        {
            return _prestacionEconomicaBD.SeleccionarBeneficiario(codBeneficiarioSolicitud);
        }

        public List<BeneficiarioEducacion> SeleccionarBeneficiarioLista(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarBeneficiarioLista(codPrestacionEconomica);
        }

        /// <summary>
        /// Requires at least one beneficiary except for SustitucionPension.
        /// </summary>
        public bool ValidarBeneficiarios(decimal codPrestacionEconomica, decimal codTipoPrestacion)
        {
            if (codTipoPrestacion == (decimal)EnumTipoPrestacion.SustitucionPension)
                return true; //No aplica para sustitución por tanto siempre retorna true
            var beneficiarioEducacionLista = _prestacionEconomicaBD.SeleccionarBeneficiarioLista(codPrestacionEconomica);
            return beneficiarioEducacionLista != null && beneficiarioEducacionLista.Any();
        }

        /// <summary>
        /// False when there are no beneficiaries, and false when any of them has a null or zero
        /// percentage. SustitucionPension and IndemnizacionSustitutiva skip the test.
        /// </summary>
        public bool ValidarBeneficiariosMayorACero(decimal codPrestacionEconomica, decimal codTipoPrestacion)
        {
            if (codTipoPrestacion == (decimal)EnumTipoPrestacion.SustitucionPension || 
                codTipoPrestacion == (decimal)EnumTipoPrestacion.IndemnizacionSustitutiva)
                return true; //No aplica para sustitución o ind-sustitutIva por tanto siempre retorna true
            var beneficiarioEducacionLista = _prestacionEconomicaBD.SeleccionarBeneficiarioLista(codPrestacionEconomica);
            if (beneficiarioEducacionLista != null && beneficiarioEducacionLista.Any())
                return !beneficiarioEducacionLista.Any(x => (x.PORCENTAJE ?? 0) == 0);
            return false;
        }

        /// <summary>
        /// Requires the percentages to add up to exactly 100, so 33.33 three times gives 99.99 and
        /// fails. Survivors' pension, substitution and substitute indemnity skip the test.
        /// </summary>
        public bool ValidarBeneficiariosPorcentajeTotal(decimal codPrestacionEconomica, decimal codTipoPrestacion)
        {
            if (codTipoPrestacion == (decimal)EnumTipoPrestacion.PensionSobrevivientes ||
                codTipoPrestacion == (decimal)EnumTipoPrestacion.SustitucionPension ||
                codTipoPrestacion == (decimal)EnumTipoPrestacion.IndemnizacionSustitutiva)
                return true;
            var beneficiarioEducacionLista = _prestacionEconomicaBD.SeleccionarBeneficiarioLista(codPrestacionEconomica);
            if (beneficiarioEducacionLista != null && beneficiarioEducacionLista.Any())
                return beneficiarioEducacionLista.Sum(x => x.PORCENTAJE ?? 0) == 100;
            return false;
        }

        /// <summary>
        /// Only for PensionSobrevivientes: adds up the beneficiary percentages of the employee's
        /// other claims in the Enviadas group. Two other claims with 50 and 30 in total return 80;
        /// any other benefit type returns 0.
        /// </summary>
        public decimal PorcentajeOtrasPrestacionesEnCurso(decimal codPrestacionEconomica, decimal codTipoPrestacion, decimal codEmpleado)
        {
            if (codTipoPrestacion != (decimal)EnumTipoPrestacion.PensionSobrevivientes)
                return 0;

            var prestacionEconomicaLista = SeleccionarXEmpleado(codEmpleado, EnumTipoEstadoPrestacion.Enviadas);
            if (prestacionEconomicaLista != null && prestacionEconomicaLista.Any(x => x.CODPRESTACIONECONOMICA != codPrestacionEconomica))
            {
                decimal porcentajeTotal = 0;
                List<BeneficiarioEducacion> beneficiarioEducacionLista;
                foreach (PrestacionEconomica_MPE item in prestacionEconomicaLista.Where(x => x.CODPRESTACIONECONOMICA != codPrestacionEconomica))
                {
                    beneficiarioEducacionLista = _prestacionEconomicaBD.SeleccionarBeneficiarioLista(item.CODPRESTACIONECONOMICA);
                    if (beneficiarioEducacionLista != null && beneficiarioEducacionLista.Any())
                        porcentajeTotal += beneficiarioEducacionLista.Sum(x => x.PORCENTAJE ?? 0);
                }
                return porcentajeTotal;
            }
            return 0;
        }

        /// <summary>
        /// A username made only of digits skips the check; any other user goes through Permiso, and
        /// its exception reaches the caller.
        /// </summary>
        public static void ValidarPermiso(EVROLIN.HG.BD.Motor motor, string objeto, string permiso)
        {
            if (Validar.EsNumero(motor.Certificado.Usuario))//Cuando es empleado o pensionado
            {
                return;
            }
            motor.Seguridad.Permiso(objeto, permiso);
        }

        /// <summary>
        /// Stores the liquidated values of a claim and the FNA discount. Errors are returned as
        /// text instead of thrown, so "" means success. It reads the factor codes for claim value,
        /// payment and garnishments, sums the matching factors, adds a JSON map of the PRECESVAL
        /// totals, saves them, and then records the FNA discount against the claim value.
        /// </summary>
        public string ActualizarValores(decimal codPrestacionEconomica, List<LiquidacionFactorDetalle_MPE> factores, int periodoCalculoFNA)
        {
            try
            {
                //factores de las configuraciones
                string codFactorValor = this.Motor.LeerConfiguracion((int)EnumConfiguracion.FactorValorPrestacion, "");
                if (string.IsNullOrWhiteSpace(codFactorValor))
                    throw new ApplicationException("No se ha configurado el factor que refleja el valor de la prestación. Consulte con su proveedor");
                string codFactorValorPago = this.Motor.LeerConfiguracion((int)EnumConfiguracion.FactorValorPago, "");
                if (string.IsNullOrWhiteSpace(codFactorValorPago))
                    throw new ApplicationException("No se ha configurado el factor que refleja el valor del pago. Consulte con su proveedor");
                string codFactorEmbargos = PrestacionEconomicaPrc.ConfiguracionPrestacion(this.Motor, ConfiguracionEntrada.CodFactorEmbargos, "");
                if (string.IsNullOrWhiteSpace(codFactorEmbargos))
                    throw new ApplicationException("No se ha configurado el factor que refleja el valor de los embargos. Consulte con su proveedor");

                //Calcular valores
                decimal? valorPrestacion = factores.Where(x => x.CODFACTOR == codFactorValor).Sum(x => x.VALOR);
                decimal? valorPago = factores.Where(x => x.CODFACTOR == codFactorValorPago).Sum(x => x.VALOR);
                decimal? valorEmbargos = factores.Where(x => x.CODFACTOR == codFactorEmbargos).Sum(x => x.VALOR);

                //Calcular valores de los factores configurados
                List<AliasNumeroDet_MH> aliasLista = _prestacionEconomicaBD.SeleccionarAliasLista("PRECESVAL");
                if (aliasLista == null || !aliasLista.Any())
                    throw new ApplicationException("No se han configurado los valores del proceso que se van a almacenar. Alias PRECESVAL. Consulte con su proveedor");
                var dict = new Dictionary<string, decimal>();
                foreach (AliasNumeroDet_MH item in aliasLista)
                {
                    // Both sides are wrapped in commas so only whole codes match. CODSALIDA
                    // "F1,F2" becomes ",F1,F2,": factor "F1" matches as ",F1,", while a factor "F"
                    // (",F,") does not.
                    decimal? valor = factores.Where(x => ("," + item.CODSALIDA + ",").Contains("," + x.CODFACTOR + ",")).Sum(x => x.VALOR);
                    // Only positive totals are kept. Dictionary.Add throws on a repeated
                    // CODENTRADA, and the catch below turns that into the returned error text.
                    if (valor != null && valor > 0)
                        dict.Add(item.CODENTRADA, (decimal)valor);
                }
                string valoresAdicionales = null;
                if (dict.Any())
                    valoresAdicionales = JsonConvert.SerializeObject(dict);

                // The values are written before the payment check that follows, so a zero payment
                // still leaves them stored.
                _prestacionEconomicaBD.ActualizarValores(codPrestacionEconomica, valorPrestacion, valorPago, valoresAdicionales, valorEmbargos);

                //El factor de pago no se generó
                if (valorPago == null || valorPago == 0)
                    throw new ApplicationException("El valor de pago no fue liquidado (Factor: " + codFactorValorPago + "). Si la prestación no generaba pago ignore este mensaje");

                //Calcular descuento Fondo de cesantias
                if (valorPrestacion != null && valorPrestacion > 0)
                {
                    //Buscar acumulado
                    decimal? acumulado = SaldoFNA(codPrestacionEconomica, periodoCalculoFNA, true);
                    // A null balance counts as 0. With a claim value of 10,000,000 and a balance
                    // of 4,000,000, the discount is 4,000,000 and the net is 6,000,000; with a
                    // balance of 12,000,000, the discount is 10,000,000 and the net is 0.
                    decimal acumuladoFNA = acumulado.GetValueOrDefault();
                    var valorDescuento = valorPrestacion.Value > acumuladoFNA ? acumuladoFNA : valorPrestacion.Value;
                    var valorPagoNeto = valorPrestacion.Value > acumuladoFNA ? valorPrestacion.Value - acumuladoFNA : 0;

                    //Guardar por si hay un error para revisar
                    _prestacionEconomicaBD.ActualizarPrestacionDescuento(codPrestacionEconomica, valorDescuento, valorPagoNeto);

                    //Insertar el descuento FNA
                    if (valorDescuento > 0)
                    {
                        // The FNA row is tied to the current entity, resolved the same way as when
                        // a claim is created.
                        var entidadLista = SeleccionarEntidadLista();
                        var entidad = entidadLista.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad);
                        if (entidad == null) throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

                        _prestacionEconomicaBD.InsertarFNA(codPrestacionEconomica, valorDescuento, entidad.CODENTIDAD);
                    }
                }

                return "";
            }
            catch (Exception ex)
            {
                // Every exception, including the configuration errors thrown above, becomes a
                // message with this prefix.
                return "Error en ActualizarValores: " + UtilHGPrc.ObtenerCadenaMensajeException(ex);
            }
        }

        public void LimpiarValores(decimal codPrestacionEconomica)
        {
            _prestacionEconomicaBD.LimpiarValores(codPrestacionEconomica);
        }

        public decimal? ObtenerCodRegimenCesantias(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.ObtenerCodRegimenCesantias(codEmpleado);
        }

        public PrestacionFallo_MPE SeleccionarPrestacionFallo(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionFallo(codPrestacionEconomica);
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _prestacionEconomicaBD.SeleccionarConexion(codConexion);
        }

        /// <summary>
        /// Calls the remote benefits API. The URL is the UrlEndpointBasePrestacion setting joined
        /// to urlSolicitud by plain concatenation, so exactly one of them must supply the
        /// separating slash. A token is fetched first with the same retry policy, then the object
        /// is posted with it as bearer. The async work runs in Task.Run and is waited on with
        /// GetAwaiter().GetResult(), which rethrows the original exception instead of an
        /// AggregateException.
        /// </summary>
        public TSalida ClienteHttpPrestaciones<TSalida, TEntrada>(string urlSolicitud, TEntrada objeto, Conexion_MH conexion)
        {
            string urlEndpointBase = ConfigurationManager.AppSettings["UrlEndpointBasePrestacion"];

            var uriSolicitud = new Uri(urlEndpointBase + urlSolicitud);
            ClienteHttpGeneral chg = new ClienteHttpGeneral(string.Format(CultureInfo.InvariantCulture, urlEndpointBase), "");

            // Convert.ToInt32 gives 0 for a missing setting, so an absent IntentosMaximos or
            // TiempoEsperaPolly becomes 0.
            var pollyConfig = new PollyConfig
            {
                IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"])
            };
            pollyConfig.PoliticaReintentos = pollyConfig.ObtenerPoliticaReintentos(
                pollyConfig.IntentosMaximos,
                pollyConfig.TiempoEspera);

            var bearerToken = ObtenerToken(chg, pollyConfig, conexion);

            // The result stays default(TSalida) only if the post itself returns nothing; a failure
            // after the retries reaches the caller as an exception.
            TSalida resultado = default(TSalida);
            Task.Run(async () => 
            {
                resultado = await pollyConfig.PoliticaReintentos
                .ExecuteAsync(async () => await chg.PostAsync<TSalida, TEntrada>(uriSolicitud, objeto, null, bearerToken));
            }).GetAwaiter().GetResult();

            return resultado;
        }

        /// <summary>
        /// Logs in to the API with the database connection data of the given entity and returns its
        /// access_token. The login request has an empty bearer and uses the same retry policy as
        /// the main call.
        /// </summary>
        private string ObtenerToken(ClienteHttpGeneral clienteHttp, PollyConfig pollyConfig, Conexion_MH conexion)
        {
            var urlEndpointBase = ConfigurationManager.AppSettings["UrlEndpointBasePrestacion"];
            var ExtUriPrestacionLogin = ConfigurationManager.AppSettings["UriPrestacionLogin"];
            var uriSolicitud = new Uri(urlEndpointBase + ExtUriPrestacionLogin);
            var CadenaConexion = conexion.CADENACONEXION;
            // With APIPE_FORCON "2" the report connection string is sent instead, with its
            // "jdbc:oracle:thin:@" prefix turned into "Data Source=". For example,
            // "jdbc:oracle:thin:@host:1521/svc" becomes "Data Source=host:1521/svc".
            if (this.Motor.LeerConfiguracion2EF("APIPE_FORCON", "1") == "2") CadenaConexion = conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=");
            var objeto = new GenerarTokenEntrada
            {
                CadenaConexion = CadenaConexion,
                UsuarioBD = conexion.USUARIOBD,
                ClaveBD = conexion.CLAVEBD,
                ProveedorBD = conexion.PROVEEDORBD.ToString(),
                TipoBD = conexion.TIPOBD.ToString(),
                Usuario = "humano",
                Entidad = conexion.CODCONEXION
            };


            PrestacionLoginRespuesta_M respuesta = null;
            Task.Run(async () =>
            {
                respuesta = await pollyConfig.PoliticaReintentos
                .ExecuteAsync(async () => await clienteHttp.PostAsync<PrestacionLoginRespuesta_M, GenerarTokenEntrada>(uriSolicitud, objeto, null, ""));

            }).GetAwaiter().GetResult();
            return respuesta.access_token;
        }

        public ResultadoPrestacion_M ObtenerResultadoPrestacion(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.ObtenerResultadoPrestacion(codPrestacionEconomica);
        }

        public ResultadoPrestacion_MPE ObtenerResultadoSecretaria(decimal codResultado)
        {
            return _prestacionEconomicaBD.ObtenerResultadoSecretaria(codResultado);
        }

        public List<NovPeriodica_MFM> ObtenerNovPeriodicaNoLiquidadaLista(decimal codPrestacionEconomica, bool validaQueAplicaACesantias = false)
        {
            return _prestacionEconomicaBD.ObtenerNovPeriodicaNoLiquidadaLista(codPrestacionEconomica, validaQueAplicaACesantias);
        }

        public List<NovPeriodicaInfo_M> ObtenerNovPeriodicaInfoNoLiquidadaLista(decimal codPrestacionEconomica, bool validaQueAplicaACesantias = false)
        {
            return _prestacionEconomicaBD.ObtenerNovPeriodicaInfoNoLiquidadaLista(codPrestacionEconomica, validaQueAplicaACesantias);
        }

        /// <summary>
        /// Returns an age in whole years as text. Input that is not a date gives "", and a future
        /// date throws. Under one year the result is "0", and mensajeConfirmar gets message
        /// DIAMINEDAD when the child is younger than BeneficiarioDiaMinEdad days, default 15.
        /// </summary>
        public string CalcularEdad(string fechaNacimiento, out string mensajeConfirmar)
        {
            mensajeConfirmar = "";
            if (!Validar.EsFecha(fechaNacimiento))
                return "";
            var fechaNac = Fecha.ParseFecha(fechaNacimiento);
            if (fechaNac > DateTime.Now)
                throw new ApplicationException("La fecha de nacimiento no puede ser mayor a la fecha actual");

            if (fechaNac.AddYears(1) > DateTime.Now)
            {
                var diaMinEdadConfiguracion =
                        ConfiguracionPrestacion(this.Motor, ConfiguracionEntrada.BeneficiarioDiaMinEdad, "15");
                // Convert.ToInt32 throws if the configured number of days is not an integer.
                var diaMinEdad = Convert.ToInt32(diaMinEdadConfiguracion);

                if (fechaNac.AddDays(diaMinEdad) > DateTime.Now)
                {
                    mensajeConfirmar = ObtenerMensaje("DIAMINEDAD");
                }
                return "0";
            }

            var edad = DateTime.Now.Year - fechaNac.Year;
            // The year difference drops by one when this year's birthday has not come yet: born in
            // June and checked in March ten calendar years later gives 10, then 9.
            if (fechaNac.AddYears(edad) > DateTime.Now) edad--;
            return edad.ToString();
        }

        /// <summary>
        /// Checks the mandatory documents first, then that there is at least one beneficiary,
        /// stopping at the first failure. The finally block disposes the document helper whether or
        /// not a check throws.
        /// </summary>
        public void ValidarSolicitud(decimal codPrestacionEconomica)
        {
            bool cumple;
            PrestacionDocumentoPrc prcDoc = new PrestacionDocumentoPrc(this.Motor);
            try
            {
                cumple = prcDoc.ValidarDocumentosPrestacion(codPrestacionEconomica);
                if (!cumple) throw new ApplicationException("Debe incluir los documentos obligatorios.");

                var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
                cumple = this.ValidarBeneficiarios(codPrestacionEconomica, prestacionEconomica.CODTIPOPRESTACION);
                if (!cumple)
                    throw new ApplicationException("Debe incluir por lo menos un beneficiario.");
            }
            finally
            {
                prcDoc.Dispose();
            }
        }

        /// <summary>
        /// Checks that every beneficiary has a non-zero percentage before checking that the total
        /// is 100, so the first message wins when both fail.
        /// </summary>
        public void ValidarAprobacion(decimal codPrestacionEconomica)
        {
            bool cumple;
            var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);

            //Beneficiarios
            cumple = this.ValidarBeneficiariosMayorACero(codPrestacionEconomica, prestacionEconomica.CODTIPOPRESTACION);
            if (!cumple) throw new ApplicationException("Debe asociar un porcentaje a cada beneficiario.");
            cumple = this.ValidarBeneficiariosPorcentajeTotal(codPrestacionEconomica, prestacionEconomica.CODTIPOPRESTACION);
            if (!cumple)
                throw new ApplicationException(
                    "La suma del porcentaje de todos los beneficiarios asociados debe ser igual a 100%.");
        }

        public bool ExisteMatriculaInmobiliaria(decimal codPrestacionEconomica, string matriculaInmobiliaria)
        {
            return _prestacionEconomicaBD.ExisteMatriculaInmobiliaria(codPrestacionEconomica, matriculaInmobiliaria);
        }

        public List<BeneficiarioRegla_MPE> SeleccionarBeneficiarioReglaLista()
        {
            return _prestacionEconomicaBD.SeleccionarBeneficiarioReglaLista();
        }

        public void ActualizarValorGalbedex(decimal codPrestacionEconomica, decimal valorGalbedex)
        {
            _prestacionEconomicaBD.ActualizarValorGalbedex(codPrestacionEconomica, valorGalbedex);
        }

        /// <summary>
        /// Assigns the claim to a payment schedule in one transaction. It applies pending
        /// garnishment releases, recomputes garnishment discounts from the unliquidated novelties,
        /// derives the amount reported to GALBEDEX and saves the assignment. Any failure rolls back
        /// and rethrows.
        /// </summary>
        public void AsignarPagoPrestacion(decimal codPrestacionEconomica, string codCronogramaTexto, decimal valorGalbedex)
        {
            try
            {
                // The transaction is opened on _prestacionEconomicaBD; the later steps that use
                // this instance's BD object, including AplicarDesembargos, which receives it, run
                // inside it.
                this.IniciarTransaccion();

                var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
                var prestacionInformacion = this.SeleccionarPrestacionInformacion(codPrestacionEconomica);

                decimal valorTotalDescuentos = 0;

                //Generar descuentos
                var codigosAplicados = new List<decimal>();
                var prestacionDescuentoGALBEDEXLista = new List<PrestacionDescuentoGALBEDEX_MPE>();

                PrestacionPrc prestacionPrc = new PrestacionPrc(this.Motor);

                // Gathers garnishments liquidated in this person's other claims across entities,
                // paid ones only, and adds those of this claim. They go to AplicarDesembargos with
                // usarTransaccion false while this method's transaction is open.
                var novEmbargoLiquidadoLista = CargarEmbargoLiquidado(this._prestacionEconomicaBD, prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO, true);
                // Replaces a null or empty result with a new list so the AddRange below has a
                // target.
                if (novEmbargoLiquidadoLista == null || !novEmbargoLiquidadoLista.Any())
                    novEmbargoLiquidadoLista = new List<NovEmbargo_M>();
                var novEmbargoLiquidadoPrestacionLista = this.ObtenerNovEmbargoLiquidadoLista(codPrestacionEconomica);
                if (novEmbargoLiquidadoPrestacionLista != null && novEmbargoLiquidadoPrestacionLista.Any())
                    novEmbargoLiquidadoLista.AddRange(novEmbargoLiquidadoPrestacionLista);
                this.AplicarDesembargos(this._prestacionEconomicaBD, novEmbargoLiquidadoLista, false);


                // Clears the messages from number 501 on before the novelties are processed again,
                // so each run starts with a fresh set.
                this.EliminarMensajeLiquidacion(codPrestacionEconomica, 501);
                var novedadPeriodicaLista = this.ObtenerNovPeriodicaInfoNoLiquidadaLista(codPrestacionEconomica, true);
                if (novedadPeriodicaLista != null && novedadPeriodicaLista.Any())
                {
                    // Resets the three accumulators for this run; ProcesarNovedadNoLiquidada
                    // depends on them being set before its first call.
                    _acumuladoEmbargos = new Dictionary<decimal, decimal>();
                    _consecutivoMensaje = 501;
                    _valorAcumuladoEmbargos = 0;
                    // Novelties with a lower subtype PRIORIDAD go first, and those without a
                    // subtype go last as 9999; ties are broken by garnishment creation date,
                    // missing dates last. Earlier novelties use up the caps before later ones.
                    foreach (var novPeriodicaInfo in novedadPeriodicaLista.OrderBy(x => x.EmbargoSubTipo?.PRIORIDAD ?? 9999).ThenBy(x => x.Embargo?.FECHACREACION ?? DateTime.MaxValue))
                    {
                        // Item1 is the value before caps and Item2 the value actually applied.
                        var res = ProcesarNovedadNoLiquidada(codPrestacionEconomica, novPeriodicaInfo, prestacionEconomica);
                        // Novelties reduced to 0 are left out of both the applied codes and the
                        // GALBEDEX discount list.
                        if (res.Item2 > 0)
                        {
                            valorTotalDescuentos += res.Item2;
                            codigosAplicados.Add(novPeriodicaInfo.NovPeriodica.CODNOVPERIODICA);
                            prestacionDescuentoGALBEDEXLista.Add(new PrestacionDescuentoGALBEDEX_MPE
                            {
                                CODNOVPERIODICA = novPeriodicaInfo.NovPeriodica.CODNOVPERIODICA,
                                VALORINICIAL = res.Item1,
                                VALOR = res.Item2
                            });
                        }
                    }
                }

                // The valorGalbedex argument is replaced here. The stored amount is always VALORPAGO
                // minus the discounts applied above, e.g. 3,000,000 - 450,000 = 2,550,000. A null
                // VALORPAGO counts as 0, so the result can go below zero.
                valorGalbedex = (prestacionEconomica.VALORPAGO ?? 0) - valorTotalDescuentos;
                // Comma-joined codes of the applied novelties, or null when none were applied.
                string codigosAplicadosCadena = null;
                if (codigosAplicados.Any())
                    codigosAplicadosCadena = string.Join(",", codigosAplicados);

                //Alerta | Confirmación
                string serValorConfirmacion = this.Motor.LeerConfiguracion2EF("PRECES_VALCON", "");
                // PRECES_VALCON must be numeric; with no threshold the assignment cannot continue.
                if (!Validar.EsNumero(serValorConfirmacion))
                    throw new ApplicationException("No se ha configurado el valor desde el cual se requiere confirmación. Configuración: PRECES_VALCON");
                decimal valorDesde = Convert.ToDecimal(serValorConfirmacion);

                // Confirmation is needed only at or above the threshold. With a threshold of
                // 2,000,000 and a value of 2,550,000 it passes only if VALORCONFIRMADO is "S" and
                // VALORFINALCONFIRMADO is exactly 2,550,000; a stored 2,400,000 stores the new
                // value and throws.
                if (valorGalbedex >= valorDesde && (prestacionEconomica.VALORCONFIRMADO != "S" || (prestacionEconomica.VALORFINALCONFIRMADO ?? 0) != valorGalbedex))
                {
                    // Uses its own PrestacionEconomicaBD rather than the one holding the
                    // transaction. The exception thrown next sends control to the catch, which
                    // cancels the transaction on _prestacionEconomicaBD.
                    using (var pebd = new PrestacionEconomicaBD(this.Motor))
                    {
                        pebd.ActualizarValorFinalConfirmado(codPrestacionEconomica, valorGalbedex);
                    }
                    throw new ApplicationException("El valor de pago a reportar requiere confirmación o cambió desde la última confirmación");
                }

                // The assignment is saved first, then the schedule state update, which only writes
                // when GESPREEST is "S".
                this.ActualizarAsignacionCronograma(codPrestacionEconomica, codCronogramaTexto, valorGalbedex, codigosAplicadosCadena, prestacionDescuentoGALBEDEXLista);
                this.ActualizarPrestacionEstado(codPrestacionEconomica, true);

                this.ConfirmarTransaccion();
            }
            catch (Exception ex)
            {
                // Any failure in the steps above cancels the transaction before the exception is
                // passed on to the caller.
                this.CancelarTransaccion();
                throw ex;
            }
        }

        /// <summary>
        /// Works out the discount for one novelty and caps it when a garnishment is linked. Returns
        /// the value before caps and the value applied. Novelties without a garnishment pass
        /// through unchanged and leave the accumulators untouched.
        /// </summary>
        private Tuple<decimal, decimal> ProcesarNovedadNoLiquidada(decimal codPrestacionEconomica, NovPeriodicaInfo_M item, PrestacionEconomica_MPE prestacionEconomica)
        {
            decimal valor;
            // "F" is a fixed amount; "P" is a percentage of the claim VALOR rounded to whole
            // units. With VALOR 8,000,000, "P" 12.5 gives 1,000,000.
            if (item.NovPeriodica.TIPOVALOR == "F")
            {
                valor = item.NovPeriodica.VALOR ?? 0;
            }
            else if (item.NovPeriodica.TIPOVALOR == "P")
            {
                valor = item.NovPeriodica.VALOR ?? 0;
                valor = Decimal.Round((prestacionEconomica.VALOR ?? 0) * valor / 100, 0);
            }
            else
            {
                // Any other type is read as a percentage when between 0 and 100, and as a fixed
                // amount otherwise: 50 gives 4,000,000 on VALOR 8,000,000, while 250,000 stays
                // 250,000.
                valor = item.NovPeriodica.VALOR ?? 0;
                valor = (valor >= 0 && valor <= 100) ? Decimal.Round((prestacionEconomica.VALOR ?? 0) * valor / 100, 0) : valor;
            }

            // Kept before any cap so the GALBEDEX discount list can show the original next to the
            // applied value.
            var valorInicial = valor;

            if (item.Embargo != null)
            {
                var codEmbargo = item.Embargo.CODEMBARGO;
                var valorTotal = item.Embargo.VALORTOTAL ?? 0;
                var valorAcumulado = item.Embargo.VALORACUMULADO ?? 0;
                // A garnishment whose subtype is missing has no limit percentage.
                var porcentajeLimite = item.EmbargoSubTipo?.PORCENTAJELIMITE;

                //Máximo disponible para GALBEDEX
                if (!_acumuladoEmbargos.ContainsKey(codEmbargo)) _acumuladoEmbargos.Add(codEmbargo, 0);
                // First cap, only when the garnishment has a total: what is left of it, rounded,
                // minus what this run already applied to it. With total 5,000,000, accumulated
                // 4,200,000 and 300,000 applied earlier, a novelty of 700,000 exceeds 800,000 and
                // drops to 500,000.
                if (valorTotal > 0)
                {
                    var valorMaximo = Util.Redondeo(valorTotal - valorAcumulado, (int)_metodoRedondeo, _decRedondeo);
                    if (_acumuladoEmbargos[codEmbargo] + valor > valorMaximo)
                    {
                        valor = valorMaximo - _acumuladoEmbargos[codEmbargo];
                        // Nothing left on this garnishment: a message is written and (initial, 0)
                        // returned without touching the accumulators.
                        if (valor <= 0)
                        {
                            InsertarMensajeLiquidacion(codPrestacionEconomica, _consecutivoMensaje++, item.NovPeriodica.CODFACTOR + ": GALBEDEX. No se puede insertar el factor porque ya se alcanzo el acumulado del embargo");
                            return new Tuple<decimal, decimal>(valorInicial, 0);
                        }
                        else
                        {
                            InsertarMensajeLiquidacion(codPrestacionEconomica, _consecutivoMensaje++, item.NovPeriodica.CODFACTOR + ": GALBEDEX. Se normaliza el valor para que no supere el acumulado del embargo");
                        }
                    }
                }

                //Máximo embargos
                var valorPrestacion = prestacionEconomica.VALOR ?? 0;
                // Second cap, over all garnishments in the run: claim VALOR times the subtype
                // limit percentage, rounded, minus the run total. VALOR 8,000,000 with limit 50
                // gives 4,000,000; after 3,500,000 already applied, 500,000 remains. A missing
                // subtype gives 0, so any positive value is rejected.
                var valorMaximoEmbargos = Util.Redondeo(valorPrestacion * (porcentajeLimite ?? 0) / 100, (int)_metodoRedondeo, _decRedondeo);
                valorMaximoEmbargos -= _valorAcumuladoEmbargos;
                if (valor > valorMaximoEmbargos)
                {
                    valor = valorMaximoEmbargos;
                    if (valor <= 0)
                    {
                        InsertarMensajeLiquidacion(codPrestacionEconomica, _consecutivoMensaje++, item.NovPeriodica.CODFACTOR + ": GALBEDEX. No se puede insertar el factor porque ya se alcanzo el límite de descuentos por embargos");
                        return new Tuple<decimal, decimal>(valorInicial, 0);
                    }
                    else
                    {
                        InsertarMensajeLiquidacion(codPrestacionEconomica, _consecutivoMensaje++, item.NovPeriodica.CODFACTOR + ": GALBEDEX. Se normaliza el valor para que no supere el límite de decuentos por embargos");
                    }
                }

                // Both totals grow only by the value that survived both caps, so later novelties
                // see what is really left.
                _acumuladoEmbargos[codEmbargo] += valor;
                _valorAcumuladoEmbargos += valor;
            }

            return new Tuple<decimal, decimal>(valorInicial, valor);
        }

        /// <summary>
        /// Reads a benefit setting from the PREECOCONF alias on a BD object of its own; a missing
        /// alias or a blank CODSALIDA gives valorDefecto.
        /// </summary>
        public static string ConfiguracionPrestacion(EVROLIN.HG.BD.Motor motor, string configuracionPrestacion, string valorDefecto)
        {
            using (PrestacionEconomicaBD peBD = new PrestacionEconomicaBD(motor))
            {
                var alias = peBD.SeleccionarAlias("PREECOCONF", configuracionPrestacion);
                if (alias != null && !string.IsNullOrWhiteSpace(alias.CODSALIDA))
                {
                    return alias.CODSALIDA;
                }
                return valorDefecto;
            }
        }

        public string ObtenerMensaje(string codMensaje)
        {
            // The code is quoted with Motor.Sql.Cadena, and "Configurar mensaje" is the default
            // argument given to LeerEscalar.
            return Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje").ToString();
        }

        /// <summary>
        /// Removes the claim from its payment schedule and updates the schedule state with
        /// esRemoverCronograma set, both inside one transaction on the BD object; on failure it
        /// cancels and rethrows.
        /// </summary>
        public void RemoverPagoPrestacion(decimal codPrestacionEconomica)
        {
            try
            {
                this.IniciarTransaccion();
                _prestacionEconomicaBD.RemoverPagoPrestacion(codPrestacionEconomica);
                this.ActualizarPrestacionEstado(codPrestacionEconomica, false, true);

                this.ConfirmarTransaccion();
            }
            catch (Exception ex)
            {
                this.CancelarTransaccion();
                throw ex;
            }
        }

        /// <summary>
        /// Throws the PECARASI message when there is no assignment, unless generarErrorSiNoExiste
        /// is false, in which case it returns null. The two boolean properties are derived from the
        /// "S" text columns before returning.
        /// </summary>
        public PrestacionAsignacion_MPE SeleccionarPrestacionAsignacion(decimal codPrestacionEconomica, bool generarErrorSiNoExiste = true)
        {
            PrestacionAsignacion_MPE prestacionAsignacion = _prestacionEconomicaBD.SeleccionarPrestacionAsignacion(codPrestacionEconomica);
            if (prestacionAsignacion == null)
            {
                if (generarErrorSiNoExiste)
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PECARASI", ""));
                else
                    return null;
            }
            prestacionAsignacion.ESAPROBADOCERLABORAL = prestacionAsignacion.APROBADOCERLABORAL == "S";
            prestacionAsignacion.ESAPROBADOCERSALARIAL = prestacionAsignacion.APROBADOCERSALARIAL == "S";
            return prestacionAsignacion;
        }

        public void EditarPrestacionAsignacion(PrestacionAsignacion_MPE prestacionAsignacion)
        {
            _prestacionEconomicaBD.EditarPrestacionAsignacion(prestacionAsignacion);
        }

        public bool ValidarCantidadDigitosBanco(string numCuenta, decimal codBanco)
        {
            return _prestacionEconomicaBD.ValidarCantidadDigitosBanco(numCuenta, codBanco);
        }

        /// <summary>
        /// Writes the schedule state only when GESPREEST is "S", which is also the default; any
        /// other value makes this call do nothing. The flags tell the BD which schedule event
        /// happened.
        /// </summary>
        public void ActualizarPrestacionEstado(decimal codPrestacionEconomica, bool esAsignarCronograma = false, bool esRemoverCronograma = false, bool esReportarCronograma = false, bool esResponderCronograma = false)
        {
            var gespreest = ConfiguracionPrestacion(this.Motor, "GESPREEST", "S") == "S";
            if (gespreest)
            {
                _prestacionEconomicaBD.ActualizarPrestacionEstado(codPrestacionEconomica, esAsignarCronograma, esRemoverCronograma, esReportarCronograma, esResponderCronograma);
            }
        }
        /// <summary>
        /// Same GESPREEST gate as ActualizarPrestacionEstado, for the removal of a schedule state.
        /// </summary>
        public void RemoverPrestacionEstado(decimal codPrestacionEconomica, bool esAsignarCronograma = false, bool esRemoverCronograma = false, bool esReportarCronograma = false, bool esResponderCronograma = false)
        {
            var gespreest = ConfiguracionPrestacion(this.Motor, "GESPREEST", "S") == "S";
            if (gespreest)
            {
                _prestacionEconomicaBD.RemoverPrestacionEstado(codPrestacionEconomica, esAsignarCronograma, esRemoverCronograma, esReportarCronograma, esResponderCronograma);
            }
        }

        /// <summary>
        /// Every IniciarTransaccion must be closed with ConfirmarTransaccion or
        /// CancelarTransaccion, as AsignarPagoPrestacion and RemoverPagoPrestacion do in their try
        /// and catch.
        /// </summary>
        public void IniciarTransaccion()
        {
            _prestacionEconomicaBD.IniciarTransaccion();
        }

        public void ConfirmarTransaccion()
        {
            _prestacionEconomicaBD.ConfirmarTransaccion();
        }

        public void CancelarTransaccion()
        {
            _prestacionEconomicaBD.CancelarTransaccion();
        }

        public List<PrestacionEconomicaMotivo_MPE> SeleccionarMotivoLista(decimal codPrestacion, decimal codResultado)
        {
            List<PrestacionEconomicaMotivo_MPE> motivoLista = _prestacionEconomicaBD.SeleccionarMotivoLista(codPrestacion, codResultado);

            // Newest first by FECHA; a null list from the BD stays null.
            return motivoLista?.OrderByDescending(x => x.FECHA)?.ToList();
        }

        public void InsertarMotivo(decimal codPrestacion, decimal codResultado, string motivo)
        {
            _prestacionEconomicaBD.InsertarMotivo(codPrestacion, codResultado, motivo);
        }

        public void EliminarMotivo(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            _prestacionEconomicaBD.EliminarMotivo(codPrestacion, codResultado, consecutivo);
        }

        internal void actualizarEstadoCesantias(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            _prestacionEconomicaBD.actualizarEstadoCesantias(solicitudPrestacionCesantias);
        }

        public void EliminarMensajeLiquidacion(decimal codPrestacionEconomica, decimal consecutivoDesde)
        {
            _prestacionEconomicaBD.EliminarMensajeLiquidacion(codPrestacionEconomica, consecutivoDesde);
        }

        public void InsertarMensajeLiquidacion(decimal codPrestacionEconomica, decimal consecutivo, string mensaje)
        {
            _prestacionEconomicaBD.InsertarMensajeLiquidacion(codPrestacionEconomica, consecutivo, mensaje);
        }

        /// <summary>
        /// Collects the garnishments liquidated in every claim of a person, reading each claim from
        /// its own entity's database. Claims whose entity has no usable motor are skipped, because
        /// ObtenerMotor returns null after logging. A null list of claims counts as empty.
        /// </summary>
        public List<NovEmbargo_M> CargarEmbargoLiquidado(PrestacionEconomicaBD prestacionEconomicaBD, decimal codTipoDocumento, string numeroDocumento, bool soloPagadas = false)
        {
            var novedadLista = new List<NovEmbargo_M>();
            IEnumerable<PrestacionEconomica_MPE> prestacionEconomicaLista = prestacionEconomicaBD.ObtenerPrestacionEconomicaLista(codTipoDocumento, numeroDocumento, soloPagadas);
            foreach (var item in prestacionEconomicaLista ?? new List<PrestacionEconomica_MPE>())
            {
                EVROLIN.HG.BD.Motor motorEntidad = this.ObtenerMotor(item.CODENTIDAD);
                if (motorEntidad == null)
                    continue;
                using (var peBD = new PrestacionEconomicaBD(motorEntidad))
                {
                    var novedadListaPrestacion = peBD.ObtenerNovEmbargoLiquidadoLista(item.CODPRESTACIONECONOMICA);
                    if (novedadListaPrestacion != null && novedadListaPrestacion.Any())
                        novedadLista.AddRange(novedadListaPrestacion);
                }
            }
            return novedadLista;
        }

        /// <summary>
        /// Any error while getting the entity's motor is logged through EventoCatch and turned into
        /// null, so callers must handle a missing motor.
        /// </summary>
        public EVROLIN.HG.BD.Motor ObtenerMotor(decimal codEntidad)
        {
            try
            {
                return EVROLIN.HG.Proceso.UtilHGPrc.ObtenerMotor(Motor, codEntidad);
            }
            catch (Exception ex)
            {
                var msj = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                EVROLIN.HG.Comun.UtilHG.EventoCatch(new Exception(msj));
                return null;
            }
        }

        public IEnumerable<NovEmbargo_M> ObtenerNovEmbargoLiquidadoLista(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.ObtenerNovEmbargoLiquidadoLista(codPrestacionEconomica);
        }

        /// <summary>
        /// Groups liquidated garnishment novelties by garnishment, stores the liquidated total for
        /// each one, and applies the release only when the garnishment has no release number, has a
        /// positive total and the stored total has reached it. For a total of 2,000,000 with
        /// 1,200,000 and 800,000 liquidated, the sum is 2,000,000 and the release runs. Any error
        /// is rethrown with the prefix "Error aplicando desembargos".
        /// </summary>
        public void AplicarDesembargos(PrestacionEconomicaBD prestacionEconomicaBD, List<NovEmbargo_M> novEmbargoLiquidadoLista, bool usarTransaccion = true)
        {
            try
            {
                if (novEmbargoLiquidadoLista != null && novEmbargoLiquidadoLista.Any())
                {
                    // NUMERODESEMBARGO and VALORTOTAL come from the last item of each group.
                    var agrupado = novEmbargoLiquidadoLista.GroupBy(x => x.Embargo.CODEMBARGO).Select(x => new
                    {
                        CodEmbargo = x.Key,
                        NumeroDesembargo = x.LastOrDefault().Embargo.NUMERODESEMBARGO,
                        ValorTotal = x.LastOrDefault().Embargo.VALORTOTAL,
                        NovedadLista = x.Select(y => y.NovPeriodica),
                        NovedadLiquidadaLista = x.Select(y => y.NovedadLiquidada),
                    });
                    foreach (var item in agrupado)
                    {
                        var valorAcumulado = item.NovedadLiquidadaLista?.Sum(x => x.Valor) ?? 0;
                        // The accumulated value is saved for every group, including those that do
                        // not reach their total.
                        prestacionEconomicaBD.ActualizarValorAcumuladoEmbargo(item.CodEmbargo, valorAcumulado);
                        if (string.IsNullOrWhiteSpace(item.NumeroDesembargo) && item.ValorTotal > 0 && valorAcumulado >= item.ValorTotal)
                            prestacionEconomicaBD.AplicarDesembargo(item.CodEmbargo, item.NovedadLista, usarTransaccion);
                    }
                }
            }
            catch (Exception ex)
            {
                var msj = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new Exception("Error aplicando desembargos: " + msj);
            }
        }

        public List<Banco_MPE> ObtenerListaBanco()
        {
            return _prestacionEconomicaBD.SeleccionarBancoLista();
        }

        /// <summary>
        /// Refreshes the stored personal and labour snapshot of a claim. It runs only when
        /// ACCRECINF allows the current state, otherwise it returns quietly. With retornarError
        /// false, failures are written to the claim's error table instead of thrown.
        /// </summary>
        public void RecargarPrestacionInformacion(decimal codPrestacionEconomica, bool retornarError = true)
        {
            try
            {
                if (!ValidarEstadoEfecto(this.Motor, codPrestacionEconomica, "ACCRECINF", retornarError))
                    return;

                var prestacionEconomica = this.Seleccionar(codPrestacionEconomica);
                if (prestacionEconomica == null)
                    throw new ApplicationException("No se encontro información de la prestación económica");
                var prestacionInformacion = this.CargarPrestacionInformacion(prestacionEconomica.CODEMPLEADO);
                prestacionInformacion.CODPRESTACIONECONOMICA = codPrestacionEconomica;

                // Only employee requesters get the pensioner value read from EMPLEADO_VIPP; others
                // keep "ND" and the flag false.
                bool cargarPensionado = false;
                string pensionado = "ND";
                if (prestacionEconomica.CODTIPOSOLICITANTE == (decimal)EnumTipoSolicitante.Empleado)
                {
                    cargarPensionado = true;
                    pensionado = (Motor.LeerEscalar($@"SELECT EMPLEADO FROM EMPLEADO_VIPP WHERE CODEMPLEADO = {prestacionEconomica.CODEMPLEADO}", "ND")).ToString();
                }

                _prestacionEconomicaBD.ActualizarPrestacionInformacion(prestacionInformacion, cargarPensionado, pensionado);
            }
            catch (Exception ex)
            {
                if (retornarError)
                    throw ex;

                var msj = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _prestacionEconomicaBD.InsertarPrestacionEconomicaError(codPrestacionEconomica, msj);
            }
        }

        /// <summary>
        /// Builds the claim information from the employee record and the current labour situation,
        /// which are both read before either is checked. The personal data is checked first.
        /// CODPRESTACIONECONOMICA is left unset; RecargarPrestacionInformacion sets it itself.
        /// </summary>
        public PrestacionInformacion_MPE CargarPrestacionInformacion(decimal codEmpleado)
        {
            PrestacionInformacion_MPE prestacionInformacion = new PrestacionInformacion_MPE();
            using (ValidacionInformacionPrc vipPrc = new ValidacionInformacionPrc(this.Motor))
            {
                var empleado = vipPrc.SeleccionarEmpleado(codEmpleado);
                var situacionLaboral = vipPrc.ObtenerSituacionLaboralEmpleado(codEmpleado, false);

                if (empleado == null)
                    throw new ApplicationException("No se encontro información personal necesaria para iniciar un proceso de prestación");
                if (situacionLaboral == null)
                    throw new ApplicationException("No se encontro información laboral necesaria para iniciar un proceso de prestación");

                prestacionInformacion.CODEMPLEADO = empleado.CODEMPLEADO;
                prestacionInformacion.NOMBRES = empleado.NOMBRES;
                prestacionInformacion.APELLIDOS = empleado.APELLIDOS;
                prestacionInformacion.TIPODOCUMENTO = empleado.TIPODOCUMENTO;
                prestacionInformacion.NUMDOCUMENTO = empleado.NUMDOCUMENTO;
                prestacionInformacion.EMAIL = empleado.EMAIL;
                prestacionInformacion.MOVIL = empleado.MOVIL;
                prestacionInformacion.CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO;

                prestacionInformacion.REGIMENCESANTIA = situacionLaboral.REGIMENCESANTIA;
                prestacionInformacion.REGIMENPENSION = situacionLaboral.REGIMENPENSION;
                prestacionInformacion.CARGOEMPRESA = situacionLaboral.CARGOEMPRESA;
                prestacionInformacion.CARGONIVEL = situacionLaboral.CARGONIVEL;
                prestacionInformacion.DEPENDENCIA = situacionLaboral.DEPENDENCIA;
                prestacionInformacion.CIUDAD = situacionLaboral.CIUDAD;
                prestacionInformacion.DEPARTAMENTO = situacionLaboral.DEPARTAMENTO;

                prestacionInformacion.CODREGIMENCESANTIA = situacionLaboral.CODREGIMENCESANTIA;
                prestacionInformacion.CODREGIMENPENSION = situacionLaboral.CODREGIMENPENSION;
                prestacionInformacion.CODCARGOEMPRESA = situacionLaboral.CODCARGOEMPRESA;
                prestacionInformacion.CODCARGONIVEL = situacionLaboral.CODCARGONIVEL;
                prestacionInformacion.CODDEPENDENCIA = situacionLaboral.CODDEPENDENCIA;
                prestacionInformacion.CODCIUDAD = situacionLaboral.CODCIUDAD;
                prestacionInformacion.CODREGIMENCESANTIASFG = situacionLaboral.CODREGIMENCESANTIASFG;
                prestacionInformacion.REGIMENCESANTIASFG = situacionLaboral.REGIMENCESANTIASFG;
            }
            return prestacionInformacion;
        }

        public List<PresEconomicaConside_MPE> SeleccionarConsiderativaLista(decimal codPrestacion, decimal codResultado)
        {
            var considerativaLista = _prestacionEconomicaBD.SeleccionarConsiderativaLista(codPrestacion, codResultado);

            // Newest first by FECHA; a null list from the BD stays null.
            return considerativaLista?.OrderByDescending(x => x.FECHA)?.ToList();
        }

        public void InsertarConsiderativa(decimal codPrestacion, decimal codResultado, string considerativa)
        {
            _prestacionEconomicaBD.InsertarConsiderativa(codPrestacion, codResultado, considerativa);
        }

        public void EliminarConsiderativa(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            _prestacionEconomicaBD.EliminarConsiderativa(codPrestacion, codResultado, consecutivo);
        }

        public List<PresEconomicaResolutiva_MPE> SeleccionarResolutivaLista(decimal codPrestacion, decimal codResultado)
        {
            var resolutivaLista = _prestacionEconomicaBD.SeleccionarResolutiva(codPrestacion, codResultado);

            // Newest first by FECHA, same as the other lists of this kind.
            return resolutivaLista?.OrderByDescending(x => x.FECHA)?.ToList();
        }

        public void InsertarResolutiva(decimal codPrestacion, decimal codResultado, string resolutiva)
        {
            _prestacionEconomicaBD.InsertarResolutiva(codPrestacion, codResultado, resolutiva);
        }

        public void EliminarResolutiva(decimal codPrestacion, decimal codResultado, decimal consecutivo)
        {
            _prestacionEconomicaBD.EliminarResolutiva(codPrestacion, codResultado, consecutivo);
        }

        public static string Configuracion2Valor(EVROLIN.HG.BD.Motor motor, string configuracion, string valorDefecto)
        {
            return motor.LeerConfiguracion2(configuracion, valorDefecto);
        }

        /// <summary>
        /// Looks for an address in order: the claim information EMAIL, then EMAIL and then
        /// EMAILPERSONAL of EMPLEADO_TPP. It throws when the claim information is missing or when
        /// all three are blank.
        /// </summary>
        public string ObtenerEmail(decimal codPrestacionEconomica)
        {
            PrestacionInformacion_MPE prestacionInformacion = SeleccionarPrestacionInformacion(codPrestacionEconomica);
            if (prestacionInformacion == null)
                throw new ApplicationException("No pudo cargar los datos para el envío de correo");
            var email = prestacionInformacion.EMAIL;
            if (string.IsNullOrWhiteSpace(email))
            {
                //Buscar email secundario
                var cmdText = "SELECT EMAIL FROM EMPLEADO_TPP WHERE CODEMPLEADO = " + this.Motor.Sql.Numero(prestacionInformacion.CODEMPLEADO);
                email = Motor.LeerEscalar(cmdText, "").ToString();
                if (string.IsNullOrWhiteSpace(email))
                {
                    cmdText = "SELECT EMAILPERSONAL FROM EMPLEADO_TPP WHERE CODEMPLEADO = " + this.Motor.Sql.Numero(prestacionInformacion.CODEMPLEADO);
                    email = Motor.LeerEscalar(cmdText, "").ToString();
                }
            }
            if (string.IsNullOrWhiteSpace(email))
                throw new ApplicationException("No se ha encontrado un correo electrónico válido.");
            return email;
        }

        /// <summary>
        /// Lists claims to close for inactivity. The states come from PREECO_CERINAEST, default
        /// "23", as a comma list, and the days from PREECO_CERINADIA, default 5. An optional start
        /// date comes from PREECO_CERINAFDE.
        /// </summary>
        public List<PrestacionEntidad_M> CargarParaCerrarPorInactividad()
        {
            var codEstadoPrestacionLista = Motor.LeerConfiguracion2EF("PREECO_CERINAEST", "23").Split(',').Select(x => Convert.ToDecimal(x));
            var dias = Convert.ToInt32(Motor.LeerConfiguracion2EF("PREECO_CERINADIA", "5"));
            var fechaCambioStrEmpezar = Motor.LeerConfiguracion2EF("PREECO_CERINAFDE", "");
            DateTime? fechaCambioEmpezar = null;
            if (!string.IsNullOrWhiteSpace(fechaCambioStrEmpezar))
                fechaCambioEmpezar = DateTime.ParseExact(fechaCambioStrEmpezar, "yyyyMMdd", null);
            return _prestacionEconomicaBD.CargarParaCerrarPorInactividad(codEstadoPrestacionLista, dias, fechaCambioEmpezar);
        }

        /// <summary>
        /// The claim is closed first, then the PREECO_CERXINA template is mailed to the address
        /// found by ObtenerEmail. Any failure after the close, including a missing address, is
        /// rethrown as "Error enviando correo" with the original as inner exception, while the
        /// close call has already run.
        /// </summary>
        public void CerrarPorInactividad(decimal codPrestacionEconomica)
        {
            _prestacionEconomicaBD.CerrarPorInactividad(codPrestacionEconomica);

            try
            {
                var email = this.ObtenerEmail(codPrestacionEconomica);
                using (var prestacionPrc = new PrestacionPrc(this.Motor))
                {
                    var plantilla = prestacionPrc.CargarPlantillaCorreo("PREECO_CERXINA");
                    var correo = new EnvioCorreo_M()
                    {
                        Para = email,
                        Formato = plantilla.Formato,
                        Asunto = plantilla.Asunto,
                        Cuerpo = plantilla.Cuerpo
                    };
                    prestacionPrc.EnviarCorreo(correo);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error enviando correo", ex);
            }
        }

        public void InsertarPrestacionEconomicaError(decimal codPrestacionEconomica, string mensajeError)
        {
            _prestacionEconomicaBD.InsertarPrestacionEconomicaError(codPrestacionEconomica, mensajeError);
        }

        public string ObtenerMensajeEstado(decimal codEstadoPrestacion)
        {
            var estadoPrestacion = _prestacionEconomicaBD.SeleccionarEstadoPrestacion(codEstadoPrestacion);
            // Null when the state does not exist or has no message.
            return estadoPrestacion?.MENSAJE;
        }

        public ProcesoPrestacion_MPE ObtenerProcesoPrestacion(decimal CodProcesoPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarProcesoPrestacionXCod(CodProcesoPrestacion);
        }
    }
}
