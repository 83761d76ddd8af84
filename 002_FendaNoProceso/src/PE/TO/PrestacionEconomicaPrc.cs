/*
 * Runs the lifecycle of an economic benefit request: it creates the request from employee and
 * labor data, checks whether the current state allows an action, moves the request to its next
 * process step, assigns certificate and document users, and summarizes severance payments and
 * advances. Most methods hand off to a PrestacionEconomicaBD_TO data layer built from the shared
 * Motor. Alias and configuration values read through Motor decide many branches. For remote calls,
 * it first gets a bearer token from the benefits endpoint and then posts the payload, retrying
 * both calls under a Polly policy that is rebuilt on each request.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.ClienteHttp;
using Microsoft.Extensions.Configuration;
using Polly;
using Polly.Retry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using BeneficiarioSolicitud_MPE = FendaNo.Modelo.PE.PEParticular.BeneficiarioSolicitud_MPE;
using Empleado_M = FendaNo.Modelo.PE.PEParticular.Empleado_M;
using HistoriaLaboral_MPE = FendaNo.Modelo.Particular.PE.HistoriaLaboral_MPE;
using HistoriaSalarial_MPE = FendaNo.Modelo.Particular.PE.HistoriaSalarial_MPE;
using ProcesoAccion_MPE = FendaNo.Modelo.Particular.PE.ProcesoAccion_MPE;
using ProcesoPrestacion_MPE = FendaNo.Modelo.Particular.PE.ProcesoPrestacion_MPE;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Every collaborator is built from the same Motor passed to the base class, so they all share
    /// its user, settings and alias lookups.
    /// </summary>
    public class PrestacionEconomicaPrc : BasePrc
    {
        /// <summary>
        /// Main data-access object; most public methods below are thin pass-throughs to it.
        /// </summary>
        private readonly PrestacionEconomicaBD_TO _prestacionEconomicaBD;
        /// <summary>
        /// Supplies the employee and labor-situation lookups used when a request is created, and
        /// the computed end date used when FECHAFIN is empty.
        /// </summary>
        private readonly ValidacionInformacionPrc _validacionInformacionPrc;
        private readonly ProcesoPrestacionBD_TO _procesoPrestacionBD;
        private readonly HistoriaLabConsolidadaPrc _historiaLabConsolidadaPrc;
        /// <summary>
        /// Produces the basic-salary average detail that SeleccionarHistoriaSalarialListas adds
        /// when consolidated labor history does not apply.
        /// </summary>
        private readonly LiquidacionFactorDetallePrc _liquidacionFactorDetallePrc;
        private readonly ValidacionInformacionBD_TO _validacionInformacionBD;
        private readonly PrestacionPrc _prestacionPrc;
        /// <summary>
        /// Used by ValidarSolicitud to confirm that the required documents are attached.
        /// </summary>
        private readonly PrestacionDocumentoPrc _prestacionDocumentoPrc;
        public IConfiguration ConfigurationManager { get; }
        /// <summary>
        /// Holds the retry policy; ClienteHttpPrestaciones replaces its PoliticaReintentos on every
        /// call, so the stored policy reflects the settings read on the latest call.
        /// </summary>
        public ClienteHttpConfig _clienteHttpConfig { get; set; }

        /// <summary>
        /// PollyConfig starts with no policy here; ClienteHttpPrestaciones fills it in before it is
        /// first used.
        /// </summary>
        public PrestacionEconomicaPrc(Motor motor) : base(motor)
        {
            _prestacionEconomicaBD = new PrestacionEconomicaBD_TO(motor);
            _clienteHttpConfig = new ClienteHttpConfig { PollyConfig = new PollyConfig() };
            _procesoPrestacionBD = new ProcesoPrestacionBD_TO(motor);
            _validacionInformacionBD = new ValidacionInformacionBD_TO(motor);
            _prestacionPrc = new PrestacionPrc(motor);
            _validacionInformacionPrc = new ValidacionInformacionPrc(motor);
            _historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(motor);
            _liquidacionFactorDetallePrc = new LiquidacionFactorDetallePrc(motor);
            _prestacionDocumentoPrc = new PrestacionDocumentoPrc(motor);
        }

        /// <summary>
        /// Builds the new request, its first process step and a snapshot of the employee's personal
        /// and labor data, then hands all three to one data-layer call and returns the code it
        /// yields. The entity check comes first, so an unknown codEntidad raises an
        /// ApplicationException before any employee query runs.
        /// </summary>
        public decimal CrearPrestacionEconomica(decimal codEmpleado, decimal codTipoPrestacion, decimal codTipoTramite,
            decimal codProcesoPasoInicial, decimal codSolicitante, string solicitante, decimal codTipoSolicitante,
            decimal codEntidad, string cadenaConexion)
        {
            // Loads the full entity list and searches it in memory; codEntidad must equal
            // CODENTIDAD exactly.
            var entidadLista = SeleccionarEntidadLista();
            var entidad = entidadLista.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            if (entidad == null) throw new ApplicationException("No se encontro la entidad del empleado. Consulte con su proveedor");

            // State code 98 is set on both the request and its first step so they start out in
            // agreement. CARGARHISTORIA starts as "S", and the radicado text joins a fixed prefix,
            // the current user and the entity name with hyphens.
            var prestacion = new PrestacionEconomica_MPE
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
                RADICADOPOROFICIO = "GALBEDEX-" + Motor.Usuario + "-" + entidad.ENTIDAD
            };
            // The first step starts in edit state. No request code is set on it here; it travels
            // to the data layer alongside the request object.
            var procesoPrestacion = new ProcesoPrestacion_MPE
            {
                CODPROCESOPASO = codProcesoPasoInicial,
                CODESTADOPASO = (decimal)EnumEstadoPaso_TO.EnEdicion,
                CODESTADOPRESTACION = 98
            };

            var prestacionInformacion = new PrestacionInformacion_MPE();
            // Both lookups run before either null check, so a missing employee still triggers the
            // labor query before the exception is raised.
            var empleado = _validacionInformacionPrc.SeleccionarEmpleado(prestacion.CODEMPLEADO, cadenaConexion);
            var situacionLaboral = _validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(prestacion.CODEMPLEADO, cadenaConexion);
            if (empleado == null) throw new ApplicationException("No se encontro información personal necesaria para iniciar un proceso de prestación");
            if (situacionLaboral == null) throw new ApplicationException("No se encontro información laboral necesaria para iniciar un proceso de prestación");

            // Both names and codes are copied, so the stored snapshot can later rebuild employee
            // and labor views through ObtenerEmpleadoInfo and ObtenerSituacionLaboralInfo without
            // querying the employee again.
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

            var codPrestacionEconomica = _prestacionEconomicaBD.CrearPrestacionEconomica(prestacion, procesoPrestacion, prestacionInformacion, cadenaConexion);
            return codPrestacionEconomica;
        }
        public List<Entidad_MH> SeleccionarEntidadLista()
        {
            return _prestacionEconomicaBD.SeleccionarEntidadLista();
        }
        public PrestacionEconomica_MPE Seleccionar(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.Seleccionar(codPrestacionEconomica);
        }
        public InformacionGeneral_TO CargarInformacionGeneral(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.CargarInformacionGeneral(codEmpleado);
        }
        public EstadoPrestacion_MPE SeleccionarEstado(decimal codEstadoPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarEstado(codEstadoPrestacion);
        }
        /// <summary>
        /// Reads the PREESTEFE alias detail for codEntrada, which is a comma-separated list of
        /// allowed state codes. It returns true when the request's current state appears in that
        /// list. Matching compares whole strings, so each entry must be written exactly as the
        /// state prints, with no spaces; for example, "98,100" against state 98 gives true.
        /// </summary>
        public Boolean ValidarEstadoEfecto(decimal codPrestacionEconomica, string codEntrada)
        {
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);
            string valores = Motor.LeerAliasNumeroDet("PREESTEFE", codEntrada);
            // A missing alias counts as a configuration error and raises an exception; it is not
            // treated as a false result.
            if (valores == null) throw new ApplicationException("Debe parametrizar el alias PREESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");
            var codEstadosLista = valores.Split(',');
            return codEstadosLista.Any(x => x == prestacionEconomica.CODESTADOPRESTACION.ToString());
        }
        public TipoPrestacion_MPE SeleccionarTipoPrestacion(decimal codTipoPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarTipoPrestacion(codTipoPrestacion);
        }
        public void ActualizarDesistimiento(decimal codPrestacionEconomica, decimal codMotivoDesistimiento, string obsDesistimiento)
        {
            _prestacionEconomicaBD.ActualizarDesistimiento(codPrestacionEconomica, codMotivoDesistimiento, obsDesistimiento);
        }
        public PrestacionInformacion_MPE ObtenerPrestacionInformacion(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.ObtenerPrestacionInformacion(codPrestacionEconomica);
        }
        /// <summary>
        /// Rebuilds personal data from the snapshot saved when the request was created, not from
        /// the live employee record; only the listed fields are filled.
        /// </summary>
        public Empleado_MPE ObtenerEmpleadoInfo(PrestacionInformacion_MPE prestacionInformacion)
        {
            return new Empleado_MPE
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
        }
        /// <summary>
        /// Only the descriptive labor fields and CODEMPLEADO are copied; the code fields stored in
        /// the snapshot, such as CODREGIMENCESANTIA, are not carried over.
        /// </summary>
        public SituacionLaboral_MIPE ObtenerSituacionLaboralInfo(PrestacionInformacion_MPE prestacionInformacion)
        {
            return new SituacionLaboral_MIPE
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

        }
        public InformacionEscalafon_TO CargarInformacionEscalafon(decimal codEmpleado, string cadenaConexion = "")
        {
            return _prestacionEconomicaBD.CargarInformacionEscalafon(codEmpleado, cadenaConexion);
        }

        public List<HistoriaLaboral_MPE> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica, string cadenaConexion)
        {
            return _prestacionEconomicaBD.SeleccionarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);
        }
        /// <summary>
        /// Looks up configuracionPrestacion under the PREECOCONF alias and returns valorDefecto
        /// when the detail is null, empty or whitespace. For example, BuscarUsuarioCertificado asks
        /// for CERMULASI with default "N".
        /// </summary>
        public string ConfiguracionPrestacion(Motor motor, string configuracionPrestacion, string valorDefecto)
        {
            string valor = Motor.LeerAliasNumeroDet("PREECOCONF", configuracionPrestacion);
            if (valor != null && !string.IsNullOrWhiteSpace(valor))
            {
                return valor;
            }
            else
            {
                return valorDefecto;
            }
        }
        public void ValidarPermiso(Motor motor, string objeto, string permiso)
        {
            if (Validar_TO.EsNumero(motor.Usuario))
            {
            }
        }
        
        /// <summary>
        /// Always returns the stored salary history. Only when consolidated labor history does not
        /// apply does it also attach the salary detail lines behind the basic average for the
        /// twelve months before the request's end date.
        /// </summary>
        public HistoriaSalarialListas_TO SeleccionarHistoriaSalarialListas(decimal codPrestacionEconomica, string cadenaConexion)
        {
            var result = new HistoriaSalarialListas_TO();
            result.HistoriaSalarialLista = _prestacionEconomicaBD.SeleccionarHistoriaSalarial(codPrestacionEconomica, cadenaConexion);
            if (!_historiaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor))
            {
                var prestacionEconomica = Seleccionar(codPrestacionEconomica);

                // The stored FECHAFIN wins; only when it is null is an end date computed by the
                // validation process.
                DateTime fechaFin = prestacionEconomica.FECHAFIN ?? _validacionInformacionPrc.CargarFechaFinPrestacion(codPrestacionEconomica, Motor, cadenaConexion);
                // AddMonths clamps to the last valid day, so an end date of 29 February gives a
                // start of 28 February in the previous year.
                var fechaInicio = fechaFin.AddMonths(-12);
                var historiaSalarial = _liquidacionFactorDetallePrc.ObtenerBasicoPromedio(codPrestacionEconomica, fechaInicio, fechaFin);

                // Only the second element of the returned tuple is kept; when that element is
                // null, LiqVinculacionDetLista stays null.
                result.LiqVinculacionDetLista = historiaSalarial.Item2?.ToList();
            }
            return result;
        }
        public PrestacionInformacion_MPE SeleccionarPrestacionInformacion(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionInformacion(codPrestacionEconomica);
        }
        /// <summary>
        /// The object sent carries only the request code and the new end date; every other field is
        /// left at its default.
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
        /// <summary>
        /// Combines advances from the internal store with external ones. Both queries are filtered
        /// by the same benefit-type and procedure-type code lists read from CESANT_TIPPRE and
        /// CESANT_TIPTRA, and the defaults shown apply when those are not configured. Only the
        /// internal query receives codPrestacionEconomicaActual.
        /// </summary>
        public List<Anticipo_TO> CargarAnticipos2(decimal codEmpleado, decimal codPrestacionEconomicaActual)
        {
            // Each comma-separated entry goes through Convert.ToDecimal, so a non-numeric entry
            // throws a FormatException before any query runs.
            var tipoPrestacionAnticipoConfig = Motor.LeerConfiguracion2("CESANT_TIPPRE", "5,7,30,31,32,33,34")
                .Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            var tipoTramiteAnticipoConfig = Motor.LeerConfiguracion2("CESANT_TIPTRA", "1")
                .Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            var anticipoLista = new List<Anticipo_TO>();
            var anticipoLista2 = _prestacionEconomicaBD.SeleccionarAnticipos(codEmpleado, codPrestacionEconomicaActual, tipoPrestacionAnticipoConfig, tipoTramiteAnticipoConfig);
            // A null result from either source is skipped, so the returned list is never null,
            // though it may be empty.
            if (anticipoLista2 != null) anticipoLista.AddRange(anticipoLista2);

            anticipoLista2 = _validacionInformacionBD.SeleccionarAnticiposExternos(codEmpleado, tipoPrestacionAnticipoConfig, tipoTramiteAnticipoConfig);
            if (anticipoLista2 != null) anticipoLista.AddRange(anticipoLista2);
            return anticipoLista;
        }
        /// <summary>
        /// Builds per-period totals of paid severance and interest, first for internal payments and
        /// then for external ones. Both sources append to the same lists and add to the same grand
        /// totals. A period present in both sources yields two items, not one merged item. For
        /// example, internal period P with 100 paid and 12 interest plus external period P with 50
        /// paid gives items (P,100,12) and (P,50,0), and totals of 150 and 12.
        /// </summary>
        public PagoCesantia_M_TO CargarPagosCesantias2(decimal codEmpleado)
        {
            var pagoLista = SeleccionarPagosCesantias(codEmpleado);
            // Both lists start empty, so callers get non-null lists even when no payments exist.
            var pago = new PagoCesantia_M_TO
            {
                PagoCesantiaLista = new List<PagoCesantiaItem_M_TO>(),
                PagoCesantiaLista2 = new List<Modelo.PE.PagoCesantia_MCL>()
            };
            if (pagoLista != null && pagoLista.Any())
            {
                // The internal list instance itself becomes PagoCesantiaLista2, so the external
                // AddRange below grows that same list object.
                pago.PagoCesantiaLista2 = pagoLista;
                var periodoLista = pagoLista.Select(x => x.PERIODO).Distinct();
                foreach (var periodo in periodoLista)
                {
                    // Rows with any other value type are ignored; a period with no matching rows
                    // gets 0.
                    var valorCesantias = pagoLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.ValorPagado)?.Sum(x => x.VALOR);
                    var valorIntereses = pagoLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.Intereses)?.Sum(x => x.VALOR);
                    pago.PagoCesantiaLista.Add(new PagoCesantiaItem_M_TO { Periodo = periodo, ValorCesantias = valorCesantias ?? 0, ValorIntereses = valorIntereses ?? 0 });
                }
                // The grand totals are assigned here, and the external block below adds to them.
                pago.TotalCesantias = pagoLista.Where(x => x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.ValorPagado)?.Sum(x => x.VALOR) ?? 0;
                pago.TotalIntereses = pagoLista.Where(x => x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.Intereses)?.Sum(x => x.VALOR) ?? 0;
            }

            // Queried whether or not internal payments were found.
            pagoLista = _validacionInformacionBD.SeleccionarPagosCesantiasExternas(codEmpleado);
            if (pagoLista != null && pagoLista.Any())
            {
                pago.PagoCesantiaLista2.AddRange(pagoLista);
                var periodoLista = pagoLista.Select(x => x.PERIODO).Distinct();
                foreach (var periodo in periodoLista)
                {
                    var valorCesantias = pagoLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.ValorPagado)?.Sum(x => x.VALOR);
                    var valorIntereses = pagoLista.Where(x => x.PERIODO == periodo && x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.Intereses)?.Sum(x => x.VALOR);
                    pago.PagoCesantiaLista.Add(new PagoCesantiaItem_M_TO { Periodo = periodo, ValorCesantias = valorCesantias ?? 0, ValorIntereses = valorIntereses ?? 0 });
                }
                pago.TotalCesantias = pago.TotalCesantias + (pagoLista.Where(x => x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.ValorPagado)?.Sum(x => x.VALOR) ?? 0);
                pago.TotalIntereses = pago.TotalIntereses + (pagoLista.Where(x => x.CODTIPOVALORCESANTIA == (decimal)FendaNo.Modelo.PE.EnumTipoValorCesantia.Intereses)?.Sum(x => x.VALOR) ?? 0);
            }
            return pago;
        }
        public List<PagoCesantia_MCL> SeleccionarPagosCesantias(decimal codEmpleado)
        {
            return _prestacionEconomicaBD.SeleccionarPagosCesantias(codEmpleado);
        }
        /// <summary>
        /// Returns null when the snapshot document number is not numeric or when no FNA record has
        /// state Anulado. Otherwise it returns the SALDO of the record with the latest PERIODO,
        /// with ties going to the highest CODFNA. A missing period sorts as 1900, so it loses to
        /// any real year. For example, records (2020, code 5), (2021, code 3) and (no period, code
        /// 9) return the balance of (2021, code 3).
        /// </summary>
        public decimal? SaldoFNA(decimal codPrestacionEconomica)
        {
            var prestacionInformacion = SeleccionarPrestacionInformacion(codPrestacionEconomica);
            // The document number must be numeric because the FNA lookup takes it as a decimal.
            if (!Validar_TO.EsNumero(prestacionInformacion.NUMDOCUMENTO)) return null;
            List<FNA_MCL> fna = SeleccionarPagosCesantiasFNA(prestacionInformacion.CODTIPODOCUMENTO, Convert.ToDecimal(prestacionInformacion.NUMDOCUMENTO));
            fna = fna?.Where(x => x.CODESTADOFNA == (decimal)EnumEstadoFNA.Anulado)?.ToList();
            if (fna == null || !fna.Any()) return null;
            return fna.OrderBy(x => x.PERIODO ?? 1900).ThenBy(x => x.CODFNA).ToList().LastOrDefault().SALDO;
        }
        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            return _prestacionEconomicaBD.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
        }
        public PrestacionAsignacion_MPE SeleccionarPrestacionAsignacion(decimal codPrestacionEconomica, string cadenaConexion)
        {
            var prestacionAsignacion = _prestacionEconomicaBD.SeleccionarPrestacionAsignacion(codPrestacionEconomica);
            // A missing assignment raises an error whose text comes from message PECARASI.
            if (prestacionAsignacion == null) throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PECARASI", cadenaConexion));
            // Turns the stored S/N flags into booleans; any value other than "S", null included,
            // becomes false.
            prestacionAsignacion.ESAPROBADOCERLABORAL = prestacionAsignacion.APROBADOCERLABORAL == "S";
            prestacionAsignacion.ESAPROBADOCERSALARIAL = prestacionAsignacion.APROBADOCERSALARIAL == "S";
            return prestacionAsignacion;
        }

        public bool EsOrdenValido(decimal codPrestacionEconomica, string objeto, string aliasOrden, bool esHumanoEL = false, string cadenaConexion = "")
        {
            return true;
        }


        /// <summary>
        /// Runs the same allowed-state check as the other overload. It raises an error on a
        /// disallowed state only when retornarError is true and the request's procedure type is
        /// Radicacion; in every other case it returns false.
        /// </summary>
        public Boolean ValidarEstadoEfecto(Motor motor, decimal codPrestacionEconomica, string codEntrada, bool retornarError)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            var valores = Motor.LeerAliasNumeroDet("PREESTEFE", codEntrada);
            if (valores == null) throw new ApplicationException("Debe parametrizar el alias PREESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");
            var codEstadosLista = valores.Split(',');
            bool result = codEstadosLista.Any(x => x == prestacionEconomica.CODESTADOPRESTACION.ToString());
            if (!result && retornarError && prestacionEconomica.CODTIPOTRAMITE == (decimal)EnumTipoTramite.Radicacion)
                throw new ApplicationException("El estado actual de la prestación no permite la ejecución de esta acción");
            return result;
        }

        /// <summary>
        /// Checks required documents first and beneficiaries second, stopping at the first failure
        /// with an ApplicationException; returning normally means both checks passed.
        /// </summary>
        public void ValidarSolicitud(decimal codPrestacionEconomica, string cadenaConexion)
        {
            // Validar documentos
            var tieneDocumentos = _prestacionDocumentoPrc.ValidarDocumentosPrestacion(codPrestacionEconomica, cadenaConexion);
            if (!tieneDocumentos) throw new ApplicationException("Debe incluir los documentos obligatorios.");

            // Validar beneficiario.
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);
            tieneDocumentos = ValidarBeneficiarios(codPrestacionEconomica, prestacionEconomica.CODTIPOPRESTACION, cadenaConexion);
            if (!tieneDocumentos) throw new ApplicationException("Debe incluir por lo menos un beneficiario.");

        }

        /// <summary>
        /// Benefit type 5 needs no beneficiary; any other type requires at least one beneficiary
        /// row for the request.
        /// </summary>
        public Boolean ValidarBeneficiarios(decimal codPrestacionEconomica, decimal codTipoPrestacion, string cadenaConexion)
        {
            if (codTipoPrestacion == 5) return true;
            var beneficiarioSolicitudLista = _prestacionEconomicaBD.SeleccionarBeneficiarioLista(codPrestacionEconomica, cadenaConexion);
            return beneficiarioSolicitudLista != null && beneficiarioSolicitudLista.Any();
        }

        public List<BeneficiarioRegla_MPE> SeleccionarBeneficiarioReglaLista(string cadenaConexion)
        {
            return _prestacionEconomicaBD.SeleccionarBeneficiarioReglaLista(cadenaConexion);
        }
        public List<BeneficiarioSolicitud_MPE> SeleccionarBeneficiarioLista(decimal codPrestacionEconomica, string cadenConexion)
        {
            return _prestacionEconomicaBD.SeleccionarBeneficiarioLista(codPrestacionEconomica, cadenConexion);
        }
        public Boolean ValidarCantidadDigitosBanco(string numCuenta, decimal codBanco, string cadenaConexion)
        {
            return _prestacionEconomicaBD.ValidarCantidadDigitosBanco(numCuenta, codBanco, cadenaConexion);
        }
        public Empleado_M ObtenerEmpleado(decimal codEmpleado, string cadenaConexion)
        {
            return _prestacionEconomicaBD.ObtenerEmpleado(codEmpleado, cadenaConexion);
        }

        public void EliminarHistoriaLaboral(decimal codPrestacionEconomica, string cadenaConexion)
        {
            _prestacionEconomicaBD.EliminarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);
        }
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad, string cadenaConexion)
        {
            return _prestacionEconomicaBD.CargarHistoriaLaboral(codPrestacionEconomica, codEmpleado, codEntidad, cadenaConexion);
        }
        public void InsertarHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista, string cadenaConexion)
        {
            _prestacionEconomicaBD.InsertarHistoriaLaboral(historiaLaboralLista, cadenaConexion);
        }
        public void EliminarHistoriaSalarial(decimal codPrestacionEconomica, string cadenaConexion)
        {
            _prestacionEconomicaBD.EliminarHistoriaSalarial(codPrestacionEconomica, cadenaConexion);
        }
        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(Motor motor, decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad, string cadenaConexion)
        {
            List<HistoriaSalarial_MPE> result = null;

            var prestacionEconomicaBD = new PrestacionEconomicaBD_TO(motor);
            prestacionEconomicaBD.HistoriaSalarialFechaHasta(motor, codEmpleado, cadenaConexion);
            return result;
        }
        public void InsertarHistoriaSalarial(List<HistoriaSalarial_MPE> historiaSalarialLista, string cadenaConexion)
        {
            _prestacionEconomicaBD.InsertarHistoriaSalarial(historiaSalarialLista, cadenaConexion);
        }
        /// <summary>
        /// Both flags travel as strings; CrearPrestacionEconomica starts CARGARHISTORIA at "S".
        /// </summary>
        public void ActualizarCargarHistoria(decimal codPrestacionEconomica, string cargarHistoria, string esHisLabConsolidada)
        {
            _prestacionEconomicaBD.ActualizarCargarHistoria(codPrestacionEconomica, cargarHistoria, esHisLabConsolidada);
        }
        public List<Inconsistencia_MPE_TO> CargarInconsistencias(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.CargarInconsistencias(codPrestacionEconomica);
        }
        /// <summary>
        /// Uses the instance Motor and an empty connection string.
        /// </summary>
        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad)
        {
            return CargarHistoriaSalarial(Motor, codPrestacionEconomica, codEmpleado, codEntidad, "");
        }

        /// <summary>
        /// Moves a request forward according to the configured action for its current step and the
        /// given step state, then writes everything in one data-layer call shaped by the update
        /// flags. When an action exists, the request takes the action's state, and if the action
        /// names a following step, a new step in edit state is prepared. If the newest existing
        /// step already has that step and state, the method returns without writing, so repeated
        /// calls do not add duplicate history. When no action is found, the write still happens,
        /// with the request unchanged and no new step.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionEconomica_MPE prestacionEconomica, decimal codProcesoPrestacion,
            EnumEstadoPaso_TO estadoPaso, bool actualizarEstadoPrestacion = true,
            bool actualizarFechaSolicitud = false, bool actualizarRadicadoYAsignacion = false,
            bool actualizarUsuarioCertificado = false,
            bool actualizarUsuarioDocumentos = false, bool actualizarUsuarioGalbedex = false, string cadenaConexion = "")
        {
            var procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            ProcesoPrestacion_MPE procesoPrestacion = null;
            // The enum is converted to its numeric code, which is used both for the action lookup
            // and for the final write.
            var codEstadoPaso = (decimal)estadoPaso;

            // Recorrer la accion actual y reasignar estado siguiente
            var procesoPrestacionActual = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion, cadenaConexion);
            var procesoAccion = procesoPrestacionPrc.SeleccionarProcesoAccion(procesoPrestacionActual.CODPROCESOPASO, codEstadoPaso, cadenaConexion);
            if (procesoAccion != null)
            {
                // This changes the caller's object, and the change remains even when the method
                // returns early below.
                prestacionEconomica.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                if (procesoAccion.CODPROCESOPASOSIGUIENTE != null)
                {
                    procesoPrestacion = new ProcesoPrestacion_MPE
                    {
                        CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA,
                        CODPROCESOPASO = (decimal)procesoAccion.CODPROCESOPASOSIGUIENTE,
                        CODESTADOPASO = (decimal)EnumEstadoPaso_TO.EnEdicion,
                        CODESTADOPRESTACION = prestacionEconomica.CODESTADOPRESTACION,
                    };

                    // Verificar si es la misma accion para evitar historico de mais estimaciones
                    var procesoPrestacionLista = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionEconomica.CODPRESTACIONECONOMICA, cadenaConexion);
                    // The newest step is the one with the highest CODPROCESOPRESTACION.
                    var UltimoProcesoPrestacion = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                    if (UltimoProcesoPrestacion.CODPROCESOPASO == procesoPrestacion.CODPROCESOPASO &&
                        UltimoProcesoPrestacion.CODESTADOPRESTACION == procesoPrestacion.CODESTADOPRESTACION) return;
                }

            }
            // procesoPrestacion is null when there is no action or when the action names no
            // following step.
            _prestacionEconomicaBD.TransaccionSiguientePaso(prestacionEconomica, codProcesoPrestacion, codEstadoPaso, procesoPrestacion,
                actualizarEstadoPrestacion, actualizarFechaSolicitud, actualizarRadicadoYAsignacion, actualizarUsuarioCertificado,
                actualizarUsuarioDocumentos, actualizarUsuarioGalbedex, cadenaConexion);
        }
        /// <summary>
        /// Finds the users for the labor and salary certificates. When CERMULASI is "S", each
        /// certificate is searched through its own role object and user field; otherwise one user
        /// from the general certificate object fills both positions. Object names follow
        /// Name-type-procedure, so benefit type 10 with procedure type 1 gives
        /// GestionarCertificado-10-1.
        /// </summary>
        public Tuple<string, string> BuscarUsuarioCertificado(decimal codPrestacionEconomica, string cadenaConexion)
        {
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);
            var aplicaCertificadoMultiple = ConfiguracionPrestacion(Motor, "CERMULASI", "N") == "S";

            if (aplicaCertificadoMultiple)
            {
                // Cert laboral GestionarCertificadoLaboral-10-1
                var objetoLaboral = $"GestionarCertificadoLaboral-{prestacionEconomica.CODTIPOPRESTACION}-{prestacionEconomica.CODTIPOTRAMITE}";
                string permisoLaboral = "U";
                var usuarioCertificadoSalarial = BuscarUsuarioCertificado(objetoLaboral, permisoLaboral, "USUARIOCERLABORAL", cadenaConexion);
                // Cert salarial GestionarCertificadoSalarial-10-1
                var objetoSalarial = $"GestionarCertificadoSalarial-{prestacionEconomica.CODTIPOPRESTACION}-{prestacionEconomica.CODTIPOTRAMITE}";
                string permisoSalarial = "U";
                var usuarioCertificadoFuncional = BuscarUsuarioCertificado(objetoSalarial, permisoSalarial, "USUARIOCERSALARIAL", cadenaConexion);
                // Item1 holds the user found through the labor object and Item2 the user found
                // through the salary object.
                return new Tuple<string, string>(usuarioCertificadoSalarial, usuarioCertificadoFuncional);
            }
            else
            {
                var objeto = $"GestionarCertificado-{prestacionEconomica.CODTIPOPRESTACION}-{prestacionEconomica.CODTIPOTRAMITE}";
                string permiso = "U";
                var usuarioCertificado = BuscarUsuarioCertificado(objeto, permiso, "USUARIOCERLABORAL", cadenaConexion);
                return new Tuple<string, string>(usuarioCertificado, usuarioCertificado);
            }
        }
        /// <summary>
        /// Searches only officer types 21 and 22. An empty or whitespace answer raises an error
        /// naming the role object, so callers never receive a blank user.
        /// </summary>
        private string BuscarUsuarioCertificado(string objeto, string permiso, string campoUsuario, string cadenaConexion)
        {
            List<decimal> codTipoFuncionarioLista = new List<decimal>
            {
                21,
                22
            };
            var usuarioCertificado = _prestacionEconomicaBD.BuscarUsuarioAsignar2(objeto, permiso, codTipoFuncionarioLista, campoUsuario, cadenaConexion);
            if (string.IsNullOrWhiteSpace(usuarioCertificado))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");
            return usuarioCertificado;
        }
        public List<HistoriaSalarial_MPE> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarHistoriaSalarial(codPrestacionEconomica, "");
        }
        public AliasNumeroDet_MH_TO SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            return _prestacionEconomicaBD.SeleccionarAlias(codAliasNumero, codEntrada);
        }
        public List<PrestacionEconomica_MPE_TO> SeleccionarRadicadoPrevio(decimal codEmpleado)
        {
            var radicadoInternoLista = new List<PrestacionEconomica_MPE_TO>();
            return radicadoInternoLista;
        }

        public Entidad_MH_TO SeleccionarEntidad(decimal codEntidad)
        {
            return _prestacionEconomicaBD.SeleccionarEntidad(codEntidad);
        }

        /// <summary>
        /// Follows the certificate-user pattern, but it uses the GestionarDocumentos object, a list
        /// holding only code 25, the USUARIODOCUMENTOS field, and the lookup that takes no
        /// connection string.
        /// </summary>
        public string BuscarUsuarioDocumentos(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);
            var objeto = $"GestionarDocumentos-{prestacionEconomica.CODTIPOPRESTACION}-{prestacionEconomica.CODTIPOTRAMITE}";
            string permiso = "U";
            List<decimal> tipoPrestacionLista = new List<decimal>
            {
                25
            };
            var usuarioDocumentos = _prestacionEconomicaBD.BuscarUsuarioAsignar(objeto, permiso, tipoPrestacionLista, "USUARIODOCUMENTOS");
            if (string.IsNullOrWhiteSpace(usuarioDocumentos))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");
            return usuarioDocumentos;
        }

        public PrestacionFallo_MPE_TO SeleccionarPrestacionFallo(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaBD.SeleccionarPrestacionFallo(codPrestacionEconomica);
        }
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            return _prestacionEconomicaBD.SeleccionarConexion(codConexion);
        }

        /// <summary>
        /// Posts objeto to the settings base URL plus urlSolicitud and returns the response as
        /// TSalida. It first gets a bearer token with the credentials of the given connection, then
        /// sends the post under the same retry policy.
        /// </summary>
        public TSalida ClienteHttpPrestaciones<TSalida, TEntrada>(string urlSolicitud, TEntrada objeto, Conexion_MH conexion)
        {
            string baseUrl = Motor.SettingsTO.UrlEndpointBasePrestacion;

            // The two parts are joined by plain concatenation, so urlSolicitud must carry or omit
            // the separating slash to fit how the base URL ends.
            var uriSolicitud = new Uri(baseUrl + urlSolicitud);

            var clienteHttp = new ClienteHttpGeneral(string.Format(CultureInfo.InvariantCulture, baseUrl), "", EnumModoConexionApi.DirectaInterna);

            // POLLY
            var pollyConfig = new PollyConfig
            {
                IntentosMaximos = Convert.ToInt32(Motor.SettingsTO.IntentosMaximos),
                TiempoEspera = Convert.ToInt32(Motor.SettingsTO.TiempoEsperaPolly)
            };
            // The policy is rebuilt from IntentosMaximos and TiempoEsperaPolly on every call and
            // stored in the shared config. ObtenerToken receives that config, so the token request
            // retries the same way.
            _clienteHttpConfig.PollyConfig.PoliticaReintentos = PollyConfig.ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);

            string bearerToken = ObtenerToken(clienteHttp, _clienteHttpConfig.PollyConfig, conexion);

            TSalida resultado = default;
            // Running the async work through Task.Run and blocking with GetAwaiter().GetResult()
            // makes the method synchronous, and a failure surfaces as the original exception
            // rather than an AggregateException.
            Task.Run(async () =>
            {
                resultado = await _clienteHttpConfig.PollyConfig.PoliticaReintentos
                .ExecuteAsync(async () => await clienteHttp.PostAsync<TSalida, TEntrada>(uriSolicitud, objeto, null, bearerToken));
            }).GetAwaiter().GetResult();
            return resultado;
        }

        /// <summary>
        /// Posts the connection string, database user, password, provider and type, together with a
        /// fixed user name and the connection code, to the login path built from settings, and
        /// returns access_token from the reply. This request is sent with an empty bearer token.
        /// </summary>
        private string ObtenerToken(ClienteHttpGeneral clienteHttp, PollyConfig pollyConfig, Conexion_MH conexion)
        {
            string baseUrl = Motor.SettingsTO.UrlEndpointBasePrestacion;
            string uriBase = Motor.SettingsTO.UriPrestacionLogin;
            var uriSolicitud = new Uri(baseUrl + uriBase);

            var objeto = new GenerarTokenEntrada_TO
            {
                CadenaConexion = conexion.CADENACONEXION,
                UsuarioBD = conexion.USUARIOBD,
                ClaveBD = conexion.CLAVEBD,
                ProveedorBD = conexion.PROVEEDORBD.ToString(),
                TipoBD = conexion.TIPOBD.ToString(),
                Usuario = "humano",
                Entidad = conexion.CODCONEXION
            };
            PrestacionLoginRespuesta_M_TO respuesta = null;
            Task.Run(async () =>
            {
                respuesta = await pollyConfig.PoliticaReintentos
                    .ExecuteAsync(async () => await clienteHttp.PostAsync<PrestacionLoginRespuesta_M_TO, GenerarTokenEntrada_TO>(uriSolicitud, objeto, null, ""));
            }).GetAwaiter().GetResult();
            return respuesta.access_token;
        }

        /// <summary>
        /// Returns the age in whole years as text: "" when the input is not a date, and "0" for
        /// anyone under one year old. A birth date later than now throws. When an infant is younger
        /// than the configured minimum number of days (default 15), mensajeConfirmar receives
        /// message DIAMINEDAD and the age is still "0".
        /// </summary>
        public string CalcularEdad(string fechaNacimiento, out string mensajeConfirmar)
        {
            mensajeConfirmar = "";
            if (!Validar_TO.EsFecha(fechaNacimiento)) return "";

            var fechaNac = Fecha_TO.ParseFecha(fechaNacimiento);
            if (fechaNac > DateTime.Now) throw new ApplicationException("La fecha de nacimiento no puede ser mayor a la fecha actual");
            if (fechaNac.AddYears(1) > DateTime.Now)
            {
                // The minimum-days setting is read only in the under-one-year case; a non-numeric
                // configured value makes Convert.ToInt32 throw.
                var diasMin = ConfiguracionPrestacion(Motor, ConfiguracionEntrada_TO.BeneficiarioDiaMinEdad, "15");
                int dias = Convert.ToInt32(diasMin);
                if (fechaNac.AddDays(dias) > DateTime.Now)
                {
                    mensajeConfirmar = ObtenerMensaje("DIAMINEDAD");
                }
                return "0";
            }
            else
            {
                // Subtracts calendar years, then removes one if this year's birthday has not yet
                // arrived. For example, someone born in December of year Y and checked in June of
                // year Y+30 gets 30 - 1 = 29.
                int anios = DateTime.Now.Year - fechaNac.Year;
                if (fechaNac.AddYears(anios) > DateTime.Now) anios--;
                return anios.ToString();
            }
        }

        public bool ExisteMatriculaInmobiliaria(decimal codPrestacionEconomica, string matriculaInmobiliaria)
        {
            return _prestacionEconomicaBD.ExisteMatriculaInmobiliaria(codPrestacionEconomica, matriculaInmobiliaria);
        }

        /// <summary>
        /// Looks up text through the process data layer with a fixed second argument, unlike
        /// SeleccionarPrestacionAsignacion, which gets its message from PrestacionPrc with a
        /// connection string.
        /// </summary>
        public string ObtenerMensaje(string codMensaje)
        {
            return _procesoPrestacionBD.ObtenerMensaje(codMensaje, "Configurar mensaje");
        }
    }
}
