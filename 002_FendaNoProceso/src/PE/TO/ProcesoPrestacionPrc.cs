/*
 * Runs the lifecycle of an employee's benefit process: creating it, showing its steps, withdrawing
 * it, and passing work history and salary history calls through to other layers. Most entry points
 * first find the entity of the employee's latest employment link with ObtenerUltimaEntidad.
 * ObtenerCadenaConexion then turns that entity into a connection string, which is passed to the
 * data-access object or to PrestacionEconomicaPrc. Creation runs a chain of validations that can
 * throw, takes the lowest-order configured step as the starting step, and hands the insert to
 * PrestacionEconomicaPrc. Loading a process merges the recorded steps with the configured steps
 * still ahead.
 */
using Dapper;
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.BD.HG;
using FendaNo.BD.HG.TO;
using FendaNo.BD.PE;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.Particular;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.FM.TO;
using FendaNo.Proceso.HG;
using FendaNo.Proceso.Particular;
using FendaNo.Proceso.PE;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Business layer for benefit processes; it builds its collaborators from the Motor given to
    /// the constructor and creates a new PrestacionEconomicaPrc inside each method that needs one.
    /// </summary>
    public class ProcesoPrestacionPrc : BasePrc
    {
        /// <summary>
        /// Data-access object for process tables; most of its calls take the connection string
        /// resolved for the employee's entity.
        /// </summary>
        private readonly ProcesoPrestacionBD_TO _procesoPrestacionBD;
        /// <summary>
        /// Used here only to fetch configurable message texts by code for a given connection.
        /// </summary>
        private readonly PrestacionPrc _procesoPrestacionPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;

        public IConfiguration ConfigurationManager { get; }

        /// <summary>
        /// The same Motor reaches the base class and all three collaborators, so they share its
        /// configuration and settings.
        /// </summary>
        public ProcesoPrestacionPrc(Motor motor)
            : base(motor)
        {
            _procesoPrestacionBD = new ProcesoPrestacionBD_TO(motor);

            _procesoPrestacionPrc = new PrestacionPrc(motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
        }

        /// <summary>
        /// Reads the template straight from the data layer, with no connection string resolved.
        /// </summary>
        public CorreoPlantilla_MH SeleccionarCorreoPlantilla(string codCorreoPlantilla)
        {
            return _procesoPrestacionBD.SeleccionarCorreoPlantilla(codCorreoPlantilla);
        }

        /// <summary>
        /// Fills Procesos on the filter object it receives and returns that same object. The
        /// employee code goes to the query twice, once as given and once as the converted decimal.
        /// </summary>
        public ProcesoPrestacionFiltroViewModel_TO CargarProcesoPrestacionFiltro(ProcesoPrestacionFiltroViewModel_TO procesoPrestacionFiltro)
        {
            decimal CodEmpleado = default;


            // If this employee has no employment link in any entity, ObtenerUltimaEntidad returns
            // 0 and ObtenerCadenaConexion throws, so no query runs.
            CodEmpleado = Convert.ToDecimal(procesoPrestacionFiltro.CodEmpleado);

            var codFuncionario = new List<decimal> { CodEmpleado };
            var codEntidad = ObtenerUltimaEntidad(codFuncionario);

            string cadenaConexion = ObtenerCadenaConexion(this.Motor, codEntidad);

            procesoPrestacionFiltro.Procesos = _procesoPrestacionBD.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro.CodEmpleado, procesoPrestacionFiltro.CodTipoPrestacionPadre, procesoPrestacionFiltro.CodTipoPrestacion, procesoPrestacionFiltro.CodTipoTramite, CodEmpleado, cadenaConexion);
            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Resolves an entity code to its connection string in three steps, and each can throw
        /// ApplicationException: code 0, no entity found for the code, or an empty connection
        /// string for the entity's CODCONEXION. It uses the motor argument instead of the
        /// instance's Motor.
        /// </summary>
        public string ObtenerCadenaConexion(Motor motor, decimal codEntidad)
        {
            OperacionesMultientidadPrc _operacionesMultientidadPrc = new OperacionesMultientidadPrc(motor);
            // 0 is what ObtenerUltimaEntidad returns when it finds no employment link.
            if (codEntidad == 0)
                throw new ApplicationException("El empleado no cuenta con registro de vinculación en una entidad.");

            // Only the first entity returned for the code is used.
            var entidad = _operacionesMultientidadPrc.CargarEntidades(codEntidad).FirstOrDefault();

            if (entidad == null)
                throw new ApplicationException($"No fue posible cargar la entidad con código {codEntidad}");

            string cadenaConexion = Proceso.Particular.Conexion.ObtenerCadenaConexionXConexion(motor, entidad.CODCONEXION);

            if (string.IsNullOrEmpty(cadenaConexion))
                throw new ApplicationException("No fue posible cargar la conexión de la entidad " + entidad.ENTIDAD);

            return cadenaConexion;
        }

        /// <summary>
        /// Queries every configured entity that has an active connection for the latest employment
        /// links of the given employees and merges the results. It drops repeated links and returns
        /// the entity of the chosen link, or 0 if none were found. In this class every caller
        /// passes a one-element list.
        /// </summary>
        public decimal ObtenerUltimaEntidad(List<decimal> listaCodEmpleados)
        {

            var _empleadoEntidadActivaLista = new List<EmpleadoEntidadActiva>();
            var _operacionesMultientidadPrc = new OperacionesMultientidadPrc(Motor);
            var _entidadesConfiguradas = _operacionesMultientidadPrc.ObtenerEntidades();
            var conexiones = _operacionesMultientidadPrc.CargarConexiones();

            var entidadConsultarApi = _entidadesConfiguradas.FirstOrDefault(x => x.USARAPI == "S");

            {

                foreach (var entidad in _entidadesConfiguradas)
                {
                    //otra entidad diferente a galbedex se omite
                    if (entidad.CODENTIDAD == 99999) continue;

                    // An entity is skipped when its connection is missing or not marked ACTIVA
                    // "S", so links stored behind a deactivated connection are never seen.
                    var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");

                    if (conexion == null)
                    {
                        continue;
                    }
                    // Each entity gets its own service bound to that entity's connection and the
                    // Motor settings.
                    var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);

                    var requestVinculacion = new RequestListaVinculaciones()
                    {
                        CodEntidad = entidad.CODENTIDAD,
                        Entidad = entidad.ENTIDAD,
                        ListaCodEmpleado = listaCodEmpleados,
                    };

                    // Results from all entities go into one list before any selection, so the
                    // latest link is chosen across entities and not within each one.
                    _empleadoEntidadActivaLista.AddRange(prestacionEconomicaEntidadPrc.ListaUltimaVinculacion(requestVinculacion, null));
                }
            }

            // Rows that match on link number, company entry date, start date, retirement date and
            // entity collapse to the first one, so a link reported more than once counts once.
            _empleadoEntidadActivaLista = _empleadoEntidadActivaLista.GroupBy(x => new { x.NUMVINCULACION, x.FECHAINGRESOEMPRESA, x.FECHAINI, x.RETIROFECHA, x.CODENTIDAD })
                .Select(g => g.First()).ToList();

            // For each employee, a link with no retirement date ranks first, because true sorts
            // above false in descending order. Among retired links the latest RETIROFECHA wins.
            // Example: links retired two years ago and five years ago plus one still open gives
            // the open one; with only the two retired links, the one retired two years ago wins.
            // Only the first employee group is used.
            var ultimaVinculacion = _empleadoEntidadActivaLista.GroupBy(x => x.CODEMPLEADO)
                       .Select(x => new EmpleadoVinculaciones
                       {
                           UltimaVinculacion = x.OrderByDescending(y => !y.RETIROFECHA.HasValue)
                                                .ThenByDescending(y => y.RETIROFECHA)
                                                .FirstOrDefault(),
                       })
                       .FirstOrDefault();

            // 0 means no link was found; callers rely on ObtenerCadenaConexion to reject it.
            decimal codEntidad = ultimaVinculacion == null ? 0 : ultimaVinculacion.UltimaVinculacion.CODENTIDAD.Value;
            return codEntidad;
        }

        /// <summary>
        /// Creates a benefit in a fixed order: resolve entity and connection, validate, pick the
        /// starting step, check for an open invalidity pension, then insert through
        /// PrestacionEconomicaPrc. It returns the decimal that CrearPrestacionEconomica returns.
        /// Any failing check throws before anything is written.
        /// </summary>
        public decimal CrearProcesoPrestacion(CrearViewModel_TO crearViewModel)
        {
            var codFuncionario = new List<decimal> { crearViewModel.CodEmpleado };
            var codEntidad = ObtenerUltimaEntidad(codFuncionario);

            string cadenaConexion = ObtenerCadenaConexion(this.Motor, codEntidad);

            ValidarCrearProcesoPrestacion(crearViewModel, cadenaConexion);

            // SeleccionarProcesoPasos throws unless the process exists and has steps, so this list
            // is never empty.
            var procesoPasos = SeleccionarProcesoPasos(crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite, cadenaConexion);

            // The step with the lowest ORDEN becomes the starting step; for steps ordered 3, 1, 2
            // the step with ORDEN 1 is chosen.
            var procesoPaso = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASO;

            decimal CodEstadoPrestacion = default;


            CodEstadoPrestacion = 1;

            // The applicant is always the employee, which is the value the invalidity-pension
            // check compares against.
            decimal codSolicitante = crearViewModel.CodEmpleado;

            var tipoIdSolicitante = _procesoPrestacionBD.ObtenerSolicitante(crearViewModel.CodEmpleado, cadenaConexion);

            // For an invalidity pension, creation is refused if any earlier benefit by the same
            // applicant is neither cancelled by the system nor in a state whose ESESTADOFINAL is
            // "S".
            if (crearViewModel.CodTipoPrestacion == (decimal)ETipoPrestacion.PensionInvalidez)
            {
                var tupleListPrestacion = TuplePrestacionLista(crearViewModel.CodEmpleado);
                if (tupleListPrestacion != null && tupleListPrestacion.Any(x => x.Item1.CODSOLICITANTE == codSolicitante
                                                                                && x.Item1.CODESTADOPRESTACION != (int)EEstadoPrestacion.Cancelado_Por_Sistema
                                                                                && x.Item2.ESESTADOFINAL != "S"))
                    throw new ApplicationException("Ya esta en curso una prestación definitiva solicitada por la misma persona");
            }


            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var prestacionEconomica = prestacionEconomicaPrc.CrearPrestacionEconomica(crearViewModel.CodEmpleado, crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite, procesoPaso, codSolicitante, tipoIdSolicitante, CodEstadoPrestacion, codEntidad, cadenaConexion);

            return prestacionEconomica;
        }

        /// <summary>
        /// Throws ApplicationException at the first rule the request breaks, so the order of checks
        /// decides which message the user sees. The three lookups after the retirement-type flag
        /// run before any of their results are checked.
        /// </summary>
        private void ValidarCrearProcesoPrestacion(CrearViewModel_TO crearViewModel, string cadenaConexion)
        {
            // Configuration 6441 must read "S" for this connection; when it is absent the default
            // "N" blocks creation.
            if (Motor.LeerConfiguracion_TO(6441, "N", cadenaConexion) != "S") throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            if (crearViewModel.CodTipoPrestacion == 0) throw new ApplicationException("Debe seleccionar un tipo de prestación");

            if (crearViewModel.CodTipoTramite == 0) throw new ApplicationException("Debe seleccionar un tipo de trámite");

            // Severance withdrawal and invalidity pension need an inactive employment link; every
            // other type needs an active employee.
            bool esTipoPrestacionRetiro = crearViewModel.CodTipoPrestacion == (int)ETipoPrestacion.Retiro_cesantias || crearViewModel.CodTipoPrestacion == (int)ETipoPrestacion.PensionInvalidez;

            var esEmpleadoActivo = _procesoPrestacionBD.EsEmpleadoActivo(crearViewModel.CodEmpleado, cadenaConexion);

            var existeSolicitudPrestacionEnCurso = _procesoPrestacionBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado, crearViewModel.CodTipoTramite);

            var esEmpleadoCERCA = _procesoPrestacionBD.ExisteCertificacionPPEnCurso(crearViewModel.CodEmpleado);

            if (!esTipoPrestacionRetiro && !esEmpleadoActivo)
                throw new ApplicationException("El funcionario debe estar activo para solicitar este tipo de prestación");

            if (esTipoPrestacionRetiro && !TieneVinculacionInactiva(crearViewModel.CodEmpleado, cadenaConexion))
                throw new ApplicationException("El funcionario debe tener una vinculación inactiva para solicitar este tipo de prestación");

            // The certification check applies only when configuration CEVADOCE reads "S"; the
            // message text comes from code PECERCUR for this connection.
            bool validarCertificacionCerca = this.Motor.LeerConfiguracion2("CEVADOCE", "N") == "S";
            if (validarCertificacionCerca && esEmpleadoCERCA)
            {
                throw new ApplicationException(_procesoPrestacionPrc.ObtenerMensaje("PECERCUR", cadenaConexion));
            }

            if (existeSolicitudPrestacionEnCurso) throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo prestación");

            var existeEnCursoOnBase = _procesoPrestacionBD.ExisteEnCursoOnBase(crearViewModel.CodEmpleado);
            if (existeEnCursoOnBase) throw new ApplicationException("El empleado ya tiene en curso una solicitud en el sistema ONBASE.");

            // Only severance withdrawal is refused when the retirement has a date, is confirmed
            // with "S", and its standard cause is death.
            if (crearViewModel.CodTipoPrestacion == (int)ETipoPrestacion.Retiro_cesantias)
            {
                var tupleVinculacion = TupleVinculacionCausaRetiro(crearViewModel.CodEmpleado, cadenaConexion);
                var vinculacion = tupleVinculacion.Item1;
                var causaRetiro = tupleVinculacion.Item2;

                //no puede solicitar prestaciones si el docente presenta retiro por fallecimiento (motivo retiro: id6)
                if (vinculacion.RETIROFECHA != null && vinculacion.RETIROCONFIRMADO == "S" && causaRetiro.CODCAUSARETIROESTANDAR == (int)ECausaRetiroEstandar.Defuncion)
                    throw new ApplicationException("No puede solicitar este tiempo de prestación. El docente presenta retiro por fallecimiento");
            }

            var tupleListPrestacion = TuplePrestacionLista(crearViewModel.CodEmpleado);
            // A new request is compared only with earlier benefits in its own group. A type in
            // none of the groups is rejected here even after passing every earlier check.
            var grupoA = new List<decimal>() { (int)ETipoPrestacion.Sustitucion_pensional, (int)ETipoPrestacion.Sustitucion_gracia, (int)ETipoPrestacion.Sustitucion_intermedia, (int)ETipoPrestacion.Auxilio_funerario };
            var grupoB = new List<decimal>() { (int)ETipoPrestacion.Conmutacion_2015 };
            var grupoC = new List<decimal>() { (int)ETipoPrestacion.Retiro_cesantias, (int)ETipoPrestacion.PensionInvalidez };

            List<decimal> grupoTipoPrestacion;
            if (grupoA.Contains(crearViewModel.CodTipoPrestacion)) grupoTipoPrestacion = grupoA;
            else if (grupoB.Contains(crearViewModel.CodTipoPrestacion)) grupoTipoPrestacion = grupoB;
            else if (grupoC.Contains(crearViewModel.CodTipoPrestacion)) grupoTipoPrestacion = grupoC;
            else throw new ApplicationException("Tipo de prestación desconocido");

            // Waiting period: among earlier benefits of tramite type 1 in the same group, the one
            // with the latest FECHAPAGO is taken. A missing payment date counts as
            // DateTime.MinValue, so that benefit is chosen only if none has a date, and then it
            // never blocks. ANIOSATRAS from that benefit's type is then added to its payment date.
            // Example: paid four years ago with ANIOSATRAS 5 is refused; paid seven years ago is
            // allowed; ANIOSATRAS null counts as 0 and never blocks.
            if (tupleListPrestacion != null && tupleListPrestacion.Any(x => x.Item1.CODTIPOTRAMITE == 1 && grupoTipoPrestacion.Contains(x.Item1.CODTIPOPRESTACION)))
            {
                var ultima = tupleListPrestacion.Where(x => x.Item1.CODTIPOTRAMITE == 1 && grupoTipoPrestacion.Contains(x.Item1.CODTIPOPRESTACION)).OrderBy(x => x.Item1.FECHAPAGO ?? DateTime.MinValue).LastOrDefault();

                var fecha = ultima.Item1.FECHAPAGO ?? DateTime.MinValue;
                var anios = ultima.Item3.ANIOSATRAS ?? 0;
                if (fecha.AddYears(Convert.ToInt32(anios)) > DateTime.Now)
                    throw new ApplicationException($"Deben pasar {anios} años desde el ultimo pago de este tipo de prestación para poder aplicar una nueva solicitud");
            }
        }

        /// <summary>
        /// Private entry point for the validation; it only delegates to the public local variant.
        /// </summary>
        private bool TieneVinculacionInactiva(decimal codEmpleado, string cadenaConexion)
        {
            var tieneVinculacioninactiva = TieneVinculacionInactivaLocal(codEmpleado, cadenaConexion);
            return tieneVinculacioninactiva;
        }

        /// <summary>
        /// Asks the data layer on the given connection whether the employee has any inactive
        /// employment link.
        /// </summary>
        public bool TieneVinculacionInactivaLocal(decimal codEmpleado, string cadenaConexion)
        {
            var tieneVinculacioninactiva = _procesoPrestacionBD.TieneVinculacionInactiva(codEmpleado, cadenaConexion);
            return tieneVinculacioninactiva;
        }

        /// <summary>
        /// Returns the employee's employment link paired with its retirement cause. The default
        /// empty connection string is passed through unchanged.
        /// </summary>
        public Tuple<Vinculacion_MPP, CausaRetiro_MPP> TupleVinculacionCausaRetiro(decimal codEmpleado, string cadenaConexion = "")
        {
            var tuple = _procesoPrestacionBD.TupleVinculacionCausaRetiro(codEmpleado, cadenaConexion);
            return tuple;
        }

        /// <summary>
        /// Each tuple holds a benefit, its state and its type. The validations read ESESTADOFINAL
        /// from the state and ANIOSATRAS from the type. No connection string is passed.
        /// </summary>
        public List<Tuple<PrestacionEconomica_MPE, EstadoPrestacion_MPE, TipoPrestacion_MPE>> TuplePrestacionLista(decimal codEmpleado)
        {
            var tupleList = _procesoPrestacionBD.TuplePrestacionEstadoLista(codEmpleado);
            return tupleList;
        }

        /// <summary>
        /// Only tramite code 1 is accepted. The same message is thrown when the tramite differs,
        /// when no process matches (code 0), and when the process has no steps.
        /// </summary>
        public List<ProcesoPaso_MPE> SeleccionarProcesoPasos(decimal codTipoPrestacion, decimal codTipoTramite, string cadenaConexion)
        {

            var tipotramite = 1;
            if (codTipoTramite != tipotramite) throw new ApplicationException("El tipo de trámite seleccionado no se encuentra disponible");

            var codProceso = _procesoPrestacionBD.SeleccionarProceso(codTipoPrestacion, codTipoTramite, cadenaConexion);

            if (codProceso == 0) throw new ApplicationException("El tipo de trámite seleccionado no se encuentra disponible");

            var procesoPasos = _procesoPrestacionBD.SeleccionarProcesoPasos(codProceso, cadenaConexion);

            if (procesoPasos == null || procesoPasos.Count == 0) throw new ApplicationException("El tipo de trámite seleccionado no se encuentra disponible");

            return procesoPasos;
        }

        /// <summary>
        /// Builds the step timeline for an existing benefit. Recorded steps come first, in
        /// CODPROCESOPRESTACION order and marked Existe true. Configured steps whose CODPROCESOPASO
        /// is above the last recorded one follow, in ORDEN order and marked Existe false. Example:
        /// configured steps 10, 20, 30 with 10 and 20 recorded show 10 and 20 from history, then 30
        /// as pending.
        /// </summary>
        public ProcesoPrestacionViewModel_TO CargarProcesoPrestacion(ProcesoPrestacionViewModel_TO procesoPrestacion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CodPrestacionEconomica);
            procesoPrestacion.InformacionGeneral = prestacionEconomicaPrc.CargarInformacionGeneral(procesoPrestacion.CodPrestacionEconomica);
            var codEmpleado = new List<decimal> { prestacionEconomica.CODEMPLEADO };


            var codEntidad = ObtenerUltimaEntidad(codEmpleado);

            string cadenaConexion = ObtenerCadenaConexion(this.Motor, codEntidad);

            var procesoPasos = SeleccionarProcesoPasos(prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE, cadenaConexion);
            var procesoPrestaciones = SeleccionarProcesoPrestacion(procesoPrestacion.CodPrestacionEconomica, cadenaConexion);

            var procesoPasoLista = new List<ProcesoPasoMD_TO>();
            foreach (var x in procesoPrestaciones.OrderBy(x => x.CODPROCESOPRESTACION))
            {
                // Step name, description, role and URL come from the configured step that matches
                // the recorded step code.
                var paso = procesoPasos.FirstOrDefault(z => z.CODPROCESOPASO == x.CODPROCESOPASO);
                // The state name is looked up once per recorded row.
                var estadoPrestacion = prestacionEconomicaPrc.SeleccionarEstado(x.CODESTADOPRESTACION).ESTADOPRESTACION;
                procesoPasoLista.Add(new ProcesoPasoMD_TO()
                {
                    CodProcesoPaso = x.CODPROCESOPASO,
                    ProcesoPaso = paso.PROCESOPASO,
                    Descripcion = paso.DESCRIPCION,
                    CodResponsable = paso.CODRESPONSABLE,
                    Rol = paso.ROL,
                    Usuario = x.USUARIO,
                    CodTipoPaso = paso.CODTIPOPASO,
                    UrlPaso = paso.URLPASO,
                    Existe = true,
                    CodProcesoPrestacion = x.CODPROCESOPRESTACION,
                    CodEstadoPaso = x.CODESTADOPASO,
                    Fecha = x.FECHA.ToShortDateString(),
                    EstadoPrestacion = estadoPrestacion
                });
            }
            var ultimoPasoExistente = procesoPrestaciones.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
            // The pending part compares step codes, not ORDEN, so it relies on step codes
            // increasing along the process.
            if (procesoPasos.Any(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                foreach (var x in procesoPasos.Where(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO).OrderBy(x => x.ORDEN))
                {
                    procesoPasoLista.Add(new ProcesoPasoMD_TO()
                    {
                        CodProcesoPaso = x.CODPROCESOPASO,
                        ProcesoPaso = x.PROCESOPASO,
                        Descripcion = x.DESCRIPCION,
                        CodResponsable = x.CODRESPONSABLE,
                        Rol = x.ROL,
                        Usuario = x.USUARIO,
                        CodTipoPaso = x.CODTIPOPASO,
                        UrlPaso = x.URLPASO,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null,
                        Fecha = "",
                        EstadoPrestacion = ""
                    });
                }
            }

            procesoPrestacion.ProcesoPasos = procesoPasoLista;
            // PuedeDesistir comes from the DESISTIR effect for the current state. The
            // administrative-act approval flag is true only in the benefit-response state.
            procesoPrestacion.PuedeDesistir = prestacionEconomicaPrc.ValidarEstadoEfecto(procesoPrestacion.CodPrestacionEconomica, "DESISTIR");
            procesoPrestacion.AprobarActoAdministrativo = prestacionEconomica.CODESTADOPRESTACION == (int)Modelo.PE.EEstadoPrestacion.Respuesta_de_prestación;
            procesoPrestacion.RadicadoPorOficio = prestacionEconomica.RADICADOPOROFICIO;
            return procesoPrestacion;
        }

        public List<ProcesoPrestacion_MPE> SeleccionarProcesoPrestacion(decimal codPrestacionEconomica, string cadenaConexion = "")
        {
            return _procesoPrestacionBD.SeleccionarProcesoPrestacion(codPrestacionEconomica, cadenaConexion);
        }

        /// <summary>
        /// Builds the withdrawal prompt by filling the DESISPART1 message template. The connection
        /// string is resolved only to read that template. {NUMERORADICADO} uses NUMERONURF when it
        /// is not blank and otherwise falls back to the benefit code. Example: NUMERONURF blank and
        /// code 123 make both code placeholders read "123".
        /// </summary>
        public DesistirViewModel_TO CargarDesistir(decimal codPrestacionEconomica)
        {
            DesistirViewModel_TO desistirViewModel = new DesistirViewModel_TO();
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            desistirViewModel.CodPrestacionEconomica = codPrestacionEconomica;
            var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

            var codEmpleado = new List<decimal> { prestacionEconomica.CODEMPLEADO };


            var codEntidad = ObtenerUltimaEntidad(codEmpleado);

            string cadenaConexion = ObtenerCadenaConexion(this.Motor, codEntidad);

            var tipoPrestacion = prestacionEconomicaPrc.SeleccionarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION);

            // The parent type code is passed as a string to obtain the type label that fills
            // {TIPOPRESTACION}.
            var tipoPrestacionStr = _clasesGeneralesPrc.ValidarTipoPrestacion(tipoPrestacion.CODTIPOPRESTACIONPADRE.ToString());

            var msjDesisPart1 = _procesoPrestacionPrc.ObtenerMensaje("DESISPART1", cadenaConexion);
            desistirViewModel.DesistirParte1 = msjDesisPart1
                .Replace("{TIPOPRESTACION}", tipoPrestacionStr)
                .Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(prestacionEconomica.NUMERONURF) ? prestacionEconomica.NUMERONURF : (prestacionEconomica.CODPRESTACIONECONOMICA + ""))
                .Replace("{CODPRESTACIONECONOMICA}", prestacionEconomica.CODPRESTACIONECONOMICA + "");

            return desistirViewModel;
        }

        /// <summary>
        /// Withdrawal is refused when the benefit is already withdrawn or rejected by the user;
        /// otherwise the reason and note are recorded through PrestacionEconomicaPrc. No entity
        /// connection is resolved here.
        /// </summary>
        public void Desistir(DesistirViewModel_TO desistirModelo)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(desistirModelo.CodPrestacionEconomica);
            if (prestacionEconomica.CODESTADOPRESTACION == (int)EEstadoPrestacion.Desistido || prestacionEconomica.CODESTADOPRESTACION == (int)EEstadoPrestacion.Rechazada_Por_Usuario)
                throw new ApplicationException("No puede desistir una prestación que ya ha sido rechazada o desistida");

            prestacionEconomicaPrc.ActualizarDesistimiento(desistirModelo.CodPrestacionEconomica, desistirModelo.CodMotivoDesistimiento, desistirModelo.ObsDesistimiento);
        }

        /// <summary>
        /// The caller supplies the connection string; the default empty one is passed through.
        /// </summary>
        public List<HistoriaLaboral_MPE> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica, string cadenaConexion = "")
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            return prestacionEconomicaPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);
        }

        /// <summary>
        /// Unlike the work-history lookup, this resolves the connection from the benefit's
        /// employee, so it throws when that employee has no employment link.
        /// </summary>
        public HistoriaSalarialListas_TO SeleccionarHistoriaSalarialListas(decimal codPrestacionEconomica)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            var codEmpleado = new List<decimal> { prestacionEconomica.CODEMPLEADO };


            var codEntidad = ObtenerUltimaEntidad(codEmpleado);

            string cadenaConexion = ObtenerCadenaConexion(this.Motor, codEntidad);


            return prestacionEconomicaPrc.SeleccionarHistoriaSalarialListas(codPrestacionEconomica, cadenaConexion);
        }

        /// <summary>
        /// Reads one process-step record by its code on the given connection.
        /// </summary>
        public ProcesoPrestacion_MPE Seleccionar(decimal codProcesoPrestacion, string cadenaConexion)
        {
            return _procesoPrestacionBD.Seleccionar(codProcesoPrestacion, cadenaConexion);
        }

        /// <summary>
        /// Work history and salary history operations here are pass-throughs; each creates a new
        /// PrestacionEconomicaPrc and forwards the caller's connection string.
        /// </summary>
        public void EliminarHistoriaLaboral(decimal codPrestacionEconomica, string cadenaConexion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            prestacionEconomicaPrc.EliminarHistoriaLaboral(codPrestacionEconomica, cadenaConexion);
        }

        /// <summary>
        /// Both the employee and the entity code are passed to PrestacionEconomicaPrc together with
        /// the connection string.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad, string cadenaConexion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            return prestacionEconomicaPrc.CargarHistoriaLaboral(codPrestacionEconomica, codEmpleado, codEntidad, cadenaConexion);
        }

        public void InsertarHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista, string cadenaConexion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            prestacionEconomicaPrc.InsertarHistoriaLaboral(historiaLaboralLista, cadenaConexion);
        }

        public void EliminarHistoriaSalarial(decimal codPrestacionEconomica, string cadenaConexion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            prestacionEconomicaPrc.EliminarHistoriaSalarial(codPrestacionEconomica, cadenaConexion);
        }

        public List<HistoriaSalarial_MPE> CargarHistoriaSalarial(FendaNo.BD.HG.TO.Motor_TO motor, decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad, string cadenaConexion)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            return prestacionEconomicaPrc.CargarHistoriaSalarial(Motor, codPrestacionEconomica, codEmpleado, codEntidad, cadenaConexion);
        }

        /// <summary>
        /// Returns the action configured for a step and step-state pair on the given connection.
        /// </summary>
        public ProcesoAccion_MPE SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso, string cadenaConexion)
        {
            return _procesoPrestacionBD.SeleccionarProcesoAccion(codProcesoPaso, codEstadoPaso, cadenaConexion);
        }

        /// <summary>
        /// Reads the salary history for the benefit without resolving any connection string.
        /// </summary>
        public List<HistoriaSalarial_MPE> SeleccionarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            return prestacionEconomicaPrc.SeleccionarHistoriaSalarial(codPrestacionEconomica);
        }
        /// <summary>
        /// Lists entities straight from the data layer, with no connection string.
        /// </summary>
        public List<Entidad_MH_TO> CargarEntidades()
        {
            return _procesoPrestacionBD.SeleccionarEntidades();
        }
        /// <summary>
        /// Lists connections straight from the data layer, with no connection string.
        /// </summary>
        public List<Conexion_MH_TO> CargarConexiones()
        {
            return _procesoPrestacionBD.SeleccionarConexiones();
        }
    }
}
