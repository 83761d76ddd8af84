/*
 * Manages requests for auxilios (a kind of prestación): listing them, creating them, showing their
 * steps, updating them, handling beneficiaries, documents, withdrawal and notification mail.
 * Nearly every public entry point first turns an employee code into an entity with
 * ObtenerUltimaEntidad, then into a connection string with ObtenerCadenaConexion, and passes that
 * string down to the BD layer and to the alias lookups. Most rules are driven by configuration:
 * PREAUXCONF alias entries and Motor settings hold comma-separated lists of state or subtype
 * codes, which ListaFiltroEstados or a text comparison checks. Step and state changes come from
 * SiguientePasoAuxilioEnum_TO.Filtro, which CrearAuxilio and ActualizarPrestacionAuxilio feed with
 * the current step, the current state and a step outcome.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.Email;
using FendaNo.Proceso.HG.TO;
using FendaNo.Proceso.Particular;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CausaRetiroVinculacionEnum_MPP = FendaNo.Modelo.PE.TO.EnumCausaRetiro_TO;



namespace FendaNo.Proceso.PE.TO
{
    // the step rows the BD returns (FendaNo.Modelo.PE), not the first-commit holder of the same name in FendaNo.Proceso.PE
    using ProcesoPasoAuxilio_MPE = FendaNo.Modelo.PE.ProcesoPasoAuxilio_MPE;
    /// <summary>
    /// Process layer between the callers and AuxiliosBD_TO. It holds no per-request state; every
    /// call rebuilds the entity and connection it needs from the employee behind the request.
    /// </summary>
    public class AuxiliosPrc : BasePrc
    {
        /// <summary>
        /// Data access for auxilios. Some calls take an explicit connection string, while others
        /// use only the Motor given at construction.
        /// </summary>
        private readonly AuxiliosBD_TO _auxiliosBD;
        private readonly PrestacionPrc _prestacionPrc;
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private readonly ValidacionInformacionPrc _validacionInformacionPrc;
        private readonly AuxilioActoPrc _auxilioActoPrc;
        private readonly HG.TO.EscalamientoPrc _escalamientoPrc;
        private readonly AuxilioRespuestaPrc _auxilioRespuestaPrc;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;

        /// <summary>
        /// Every collaborator is built once from the same Motor, so they all share its user,
        /// settings and configuration readers.
        /// </summary>
        public AuxiliosPrc(Motor motor) : base(motor)
        {
            _auxiliosBD = new AuxiliosBD_TO(motor);
            _prestacionPrc = new PrestacionPrc(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _validacionInformacionPrc = new ValidacionInformacionPrc(motor);
            _auxilioActoPrc = new AuxilioActoPrc(motor);
            _escalamientoPrc = new HG.TO.EscalamientoPrc(motor);
            _auxilioRespuestaPrc = new AuxilioRespuestaPrc(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
        }

        /// <summary>
        /// Fills filtro.FiltroLista for the employee in the filter. It first rejects the call
        /// through ValidarAdministrativo, and only then runs the query against the employee's
        /// latest entity.
        /// </summary>
        public void CargarFiltro(AuxilioFiltroViewModel_TO filtro)
        {
            var codigoEmpleado = string.Empty;

            // When the employee code prints as a number, it also becomes the applicant code used
            // by the query.
            if (Validar_TO.EsNumero(filtro.CodEmpleado.ToString()))
            {
                filtro.CodSolicitante = Convert.ToDecimal(filtro.CodEmpleado.ToString());
            }
            codigoEmpleado = filtro.CodEmpleado.ToString();
            var empleadosCodigos = new List<decimal>();
            empleadosCodigos.Add(filtro.CodEmpleado);
            // The entity comes from the employee's latest link across all configured entities.
            // When none is found the value is zero, and ObtenerCadenaConexion throws.
            var codEntidad = ObtenerUltimaEntidad(empleadosCodigos);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            ValidarAdministrativo(codigoEmpleado, cadenaConexion);

            // A missing, zero or negative subtype or type is sent to the query as null rather than
            // as a value. For example 0 becomes null and 4 stays 4.
            filtro.CodSubTipoPrestacion = (filtro.CodSubTipoPrestacion ?? 0) > 0 ? filtro.CodSubTipoPrestacion : default(decimal?);
            filtro.CodTipoPrestacion = (filtro.CodTipoPrestacion ?? 0) > 0 ? filtro.CodTipoPrestacion : default(decimal?);
            var datos = _auxiliosBD.CargarFiltro(filtro, codEntidad, cadenaConexion);
            filtro.FiltroLista = datos;
        }

        /// <summary>
        /// Maps an entity code to its connection string in three steps (entity code, entity row,
        /// connection code, string). Each step that yields nothing throws an ApplicationException
        /// with its own message, so callers never get an empty string back.
        /// </summary>
        public string ObtenerCadenaConexion(Motor motor, decimal codEntidad)
        {
            var operacionesMultientidadPrc = new OperacionesMultientidadPrc(motor);

            if (codEntidad == decimal.Zero)
                throw new ApplicationException("El empleado no cuenta con registro de vinculación en una entidad.");

            var entidad = operacionesMultientidadPrc.CargarEntidades(codEntidad).FirstOrDefault();
            if (entidad == null)
                throw new ApplicationException($"No fue posible cargar la entidad con código {codEntidad}");

            var cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(motor, entidad.CODCONEXION);

            if (string.IsNullOrEmpty(cadenaConexion))
                throw new ApplicationException($"No fue posible cargar la conexión de la entidad {entidad.ENTIDAD}");

            return cadenaConexion;
        }

        /// <summary>
        /// Reads the rows for the employee and looks only at the last one. The request goes on only
        /// when that row's Estado is the text "1"; any other value stops it with the
        /// administrative-user message.
        /// </summary>
        private void ValidarAdministrativo(string codEmpleado, string cadenaConexion)
        {
            var lista = _auxiliosBD.ValidarAdministrativo(decimal.Parse(codEmpleado), cadenaConexion);
            var info = lista.LastOrDefault();
            if (info.Estado != "1")
                throw new ApplicationException(string.Format("No se puede procesar la solicitud para un usuario administrativo"));
        }

        /// <summary>
        /// Finds which entity holds the latest link of the employees given. It asks each entity
        /// that has an active connection for its last links, then picks one link.
        /// </summary>
        public decimal ObtenerUltimaEntidad(List<decimal> listaCodEmpleados)
        {
            var empleados = new List<EmpleadoEntidadActiva>();
            var opm = new OperacionesMultientidadPrc(Motor);
            var lstEntidad = opm.ObtenerEntidades();
            var lstConexion = opm.CargarConexiones();

            // Reads the entity that has USARAPI = "S"; the value is not used further in this
            // method.
            var entidadActiva = lstEntidad.FirstOrDefault(x => x.USARAPI == "S");
            foreach (var item in lstEntidad)
            {
                // Entity code 99999 is never queried, even when it has an active connection.
                if (item.CODENTIDAD == 99999)
                    continue;

                // An entity is queried only when its connection is listed with ACTIVA = "S".
                // Entities without one contribute no links.
                var conexion = lstConexion.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");

                if (conexion is null)
                {
                    continue;
                }


                // Each entity gets its own PrestacionEconomicaEntidadPrc built on that entity's
                // connection, so the link lists come from each entity's own source.
                var prestacionEconomicaEntidadPrc = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
                var parametros = new RequestListaVinculaciones()
                {
                    CodEntidad = item.CODENTIDAD,
                    Entidad = item.ENTIDAD,
                    ListaCodEmpleado = listaCodEmpleados
                };

                empleados.AddRange(prestacionEconomicaEntidadPrc.ListaUltimaVinculacion(parametros));
            }

            // Removes links reported more than once, keyed by link number, the dates and the
            // entity. The first copy of each is kept.
            empleados = empleados.GroupBy(x => new
            {
                x.NUMVINCULACION,
                x.FECHAINGRESOEMPRESA,
                x.FECHAINI,
                x.RETIROFECHA,
                x.CODENTIDAD

            }).Select(g => g.First()).ToList();

            // Only the first employee group is used. Within it, links with no retirement date sort
            // first, because true sorts above false in descending order. Then comes the latest
            // retirement date. So an open link wins, and otherwise the most recently retired one.
            // Example: links retired in year 3 and year 5 of service plus one open link give the
            // open link.
            var empl = empleados.GroupBy(x => (x.CODEMPLEADO)).Select(x => new EmpleadoVinculaciones()
            {
                UltimaVinculacion = (x.OrderByDescending(y => y.RETIROFECHA == null)
                .ThenByDescending(y => y.RETIROFECHA).FirstOrDefault())
            }).FirstOrDefault();

            // With no links at all the method returns zero, which the callers turn into the "no
            // link in an entity" error through ObtenerCadenaConexion.
            var codEntidad = empl == null ? decimal.Zero : empl.UltimaVinculacion.CODENTIDAD.Value;
            return codEntidad;
        }

        /// <summary>
        /// Calls the configured Dorlenex API synchronously. The async client call runs on the
        /// thread pool and the caller blocks until it ends, so any exception from the call comes
        /// back to the caller. T2 is the request model and T1 the response. The base URL always
        /// comes from this instance's Motor settings, and configuracionUri picks the endpoint.
        /// </summary>
        public T1 EjecutarApi<T2, T1>(Motor motor, Func<T2, Motor, T1> accion, T2 modeloIn, Comun.Enums.MetodosHttpEnum metodoHttp, string configuracionUri)
        {
            var respuesta = default(T1);
            Task.Run(async () =>
            {
                respuesta = await ClienteApiDorlenex.ConsumirApiConfigurada<T1, T2>(metodoHttp,
                    modeloIn, motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, configuracionUri);

            }).GetAwaiter().GetResult();
            return respuesta;
        }

        /// <summary>
        /// Creates a new auxilio request and returns the new prestación code. Order matters:
        /// validation runs before any model is built, and the regime check needs the PrestacionInfo
        /// built from the employee data.
        /// </summary>
        public decimal CrearAuxilio(CrearAuxilio_TO modelo)
        {
            var empleados = new List<decimal>();
            empleados.Add(modelo.CodEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            ValidarCrearAuxilio(modelo, cadenaConexion);

            var prestacion = CargarPrestacion(modelo, codEntidad);
            var auxilio = CargarAuxilio(modelo);
            var prestacionInfo = CargarPrestacionInfo(modelo, cadenaConexion);

            ValidarRegimenAuxilio(prestacion, auxilio, prestacionInfo);

            // The first step is derived from the Solicitud step and the Iniciada state set in
            // CargarAuxilio, with the step outcome EnProceso. Filtro gives the new step, the new
            // state and the step state to record.
            var siguienteProceso = SiguientePasoAuxilioEnum_TO.Filtro(auxilio.CODPROCESOPASO, auxilio.CODESTADOPRESTACION, (decimal)EstadoPasoAuxilioEnum_TO.EnProceso.Id);

            var procesoPrestacion = CargarProcesoPrestacion(siguienteProceso.CodProcesoPasoNuevo,
                                                            siguienteProceso.CodEstadoPrestacionNuevo,
                                                            siguienteProceso.CodEstadoPaso);
            // A new request carries an empty external-applicant record; the real one is only
            // attached later by ActualizarSolicitud.
            var solicitanteExterno = new AuxilioSolicitanteExterno_MPE();

            // One BD call writes the prestación, the auxilio, the personal and labour data, the
            // first process row and the external-applicant record.
            var codPrestacion = _auxiliosBD.CrearPrestacionAuxilio(prestacion, auxilio, prestacionInfo, procesoPrestacion, solicitanteExterno, cadenaConexion);
            return codPrestacion;
        }

        /// <summary>
        /// Rejects a new request unless every rule holds. The checks run in order: creation
        /// enabled, type, subtype and procedure chosen, link state, no duplicate in progress,
        /// retirement cause, known subtype, and the waiting period since the last payment.
        /// </summary>
        private void ValidarCrearAuxilio(CrearAuxilio_TO modelo, string cadenaConexion)
        {

            // Creation is off unless HABCREARAUX is set to "S", because the default used here is
            // "N".
            if (Motor.LeerConfiguracion2("HABCREARAUX", "N") != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            if (modelo.CodTipoPrestacion == decimal.Zero)
                throw new ApplicationException("Debe seleccionar un tipo de prestación");

            if (modelo.CodSubTipoPrestacion == decimal.Zero)
                throw new ApplicationException("Debe seleccionar un subtipo de prestación");

            if (modelo.CodTipoTramite == decimal.Zero)
                throw new ApplicationException("Debe seleccionar un tipo de trámite");

            var validarMuerte = false;
            var validarVivo = false;
            // A subtype can belong to the deceased list, the living list, both or neither, and
            // each list turns on its own link check below.
            if (TipoPrestacionAuxilioEnum_TO.ListaDocenteFallecido().Contains(modelo.CodSubTipoPrestacion))
            {
                validarMuerte = true;
            }

            if (TipoPrestacionAuxilioEnum_TO.ListaDocenteVivo().Contains(modelo.CodSubTipoPrestacion))
            {
                validarVivo = true;
            }

            // Looks for links of the employee in link state 1 and in link state 2. The living list
            // needs a state-1 link, and the deceased list needs a state-2 link.
            var estadoActivoDocente = _auxiliosBD.ExisteEmpleadoXVinculacionEstado(modelo.CodEmpleado, decimal.One, cadenaConexion);
            var estadoInactivoDocente = _auxiliosBD.ExisteEmpleadoXVinculacionEstado(modelo.CodEmpleado, 2, cadenaConexion);

            if (validarVivo && !estadoActivoDocente)
                throw new ApplicationException("El funcionario debe estar activo para solicitar este tipo de prestación");

            if (validarMuerte && !estadoInactivoDocente)
                throw new ApplicationException("El funcionario debe tener una vinculación inactiva para solicitar este tipo de prestación");

            // PREAUXLIOMEXES lists the states in which an earlier request of the same type and
            // subtype counts as still open. Any such request blocks a new one and shows the
            // PEPROCUR message.
            var validaSolicitudExiste = ListaFiltroEstados("PREAUXLIOMEXES", cadenaConexion);
            var existeSolicitud = _auxiliosBD.ExisteSolicitudAuxilio(modelo.CodEmpleado, modelo.CodTipoPrestacion, modelo.CodSubTipoPrestacion, validaSolicitudExiste);
            if (existeSolicitud)
                throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PEPROCUR", cadenaConexion));

            // The employee's retirement data, used for both cause checks below.
            var vinculacionCausaRetiro = _auxiliosBD.TupleVinculacionCausaRetiro(modelo.CodEmpleado, cadenaConexion);



            if (validarVivo)
            {

                // A living-docente subtype is refused only when the retirement is dated, confirmed
                // ("S") and has the death cause. An unconfirmed retirement does not block it.
                if (vinculacionCausaRetiro.RETIROFECHA != null && vinculacionCausaRetiro.RETIROCONFIRMADO == "S" && vinculacionCausaRetiro.CODCAUSARETIRO == (decimal)CausaRetiroVinculacionEnum_MPP.POR_FALLECIMIENTO)
                    throw new ApplicationException("No puede solicitar este tipo de prestación. El docente presenta retiro por fallecimiento");
            }

            // PagoMesadaHerederos is exempt. For the other deceased subtypes, only a link with
            // neither a retirement date nor a confirmation flag is refused.
            if (validarMuerte && modelo.CodSubTipoPrestacion != (decimal)TipoPrestacionAuxilioEnum_TO.PagoMesadaHerederos.Id)
            {
                if (vinculacionCausaRetiro.RETIROFECHA == null && vinculacionCausaRetiro.RETIROCONFIRMADO == null)
                    throw new ApplicationException("No puede solicitar este tipo de prestación. El docente no presenta retiro por fallecimiento");
            }



            var tupleAuxilioEstadoLista = TupleAuxilioEstadoLista(modelo.CodEmpleado);

            // The subtype must be one of the codes defined in TipoPrestacionAuxilioEnum_TO, or the
            // request fails here after the earlier checks have passed.
            var subTipoPrestacion = TipoPrestacionAuxilioEnum_TO.List().Select(x => (decimal)x.Id).ToList();
            if (!subTipoPrestacion.Contains(modelo.CodSubTipoPrestacion))
                throw new ApplicationException("Subtipo de prestación desconocido");

            // The waiting period looks only at earlier requests with TramiteNormal. It uses the
            // one with the latest payment date, and a missing date sorts first as
            // DateTime.MinValue.
            if (tupleAuxilioEstadoLista != null && tupleAuxilioEstadoLista.Any(x => x.Item2.CODTIPOTRAMITE == (decimal)TipoTramiteAuxilioEnum_TO.TramiteNormal.Id))
            {
                var auxilioEstado = tupleAuxilioEstadoLista.Where(x => x.Item2.CODTIPOTRAMITE == (decimal)TipoTramiteAuxilioEnum_TO.TramiteNormal.Id).OrderBy(x => x.Item2.FECHAPAGO ?? DateTime.MinValue).LastOrDefault();
                var fechaPago = auxilioEstado.Item2.FECHAPAGO ?? DateTime.MinValue;
                var aniosAtras = auxilioEstado.Item4.ANIOSATRAS.GetValueOrDefault();
                // Example: ANIOSATRAS 5 and a payment 3 years ago give a payment date plus 5 years
                // that is 2 years ahead of now, so the request is refused. With no payment date,
                // MinValue plus the years is always in the past, so the check passes.
                if (fechaPago.AddYears(Convert.ToInt32(aniosAtras)) > DateTime.Now)
                    throw new ApplicationException($"Deben pasar {aniosAtras} años desde el ultimo pago de este tipo de prestación para poder aplicar una nueva solicitud");
            }
        }

        /// <summary>
        /// Reads one detail of a numbered alias through the BD. An empty connection string is
        /// passed on as given.
        /// </summary>
        public string CargarDatosAlias(string codAliasNumero, string codEntrada, string cadenaConexion = "")
        {
            return _auxiliosBD.CargarDatosAlias(codAliasNumero, codEntrada, cadenaConexion);
        }
        /// <summary>
        /// Reads the PREAUXCONF detail codFiltro and splits it on commas into decimals. Every piece
        /// must convert with Convert.ToDecimal, or a FormatException is thrown. Example: "3,7,12"
        /// gives 3, 7 and 12.
        /// </summary>
        public List<decimal> ListaFiltroEstados(string codFiltro, string cadenaConexion)
        {
            var estados = CargarDatosAlias("PREAUXCONF", codFiltro, cadenaConexion).Split(',');
            var lista = estados.Select(x => Convert.ToDecimal(x)).ToList();
            return lista;
        }

        /// <summary>
        /// Each tuple holds an earlier prestación of the employee with its auxilio, its state and
        /// its type row. ValidarCrearAuxilio reads the payment date from the auxilio and the years
        /// to wait from the type row.
        /// </summary>
        private List<Tuple<Prestacion_MPE, Auxilio_MPE, EstadoPrestacionAuxilio_MPE, TipoPrestacionAuxilio_MPE>> TupleAuxilioEstadoLista(decimal codEmpleado)
        {
            return _auxiliosBD.TupleAuxilioEstadoLista(codEmpleado);
        }

        /// <summary>
        /// The entity must exist in the configured entity list. The filing text joins a fixed
        /// prefix, the current user and the entity name with hyphens.
        /// </summary>
        private Prestacion_MPE CargarPrestacion(CrearAuxilio_TO modelo, decimal codEntidad)
        {
            var operacionesMultientidadPrc = new OperacionesMultientidadPrc(Motor);
            var lstEntidades = operacionesMultientidadPrc.ObtenerEntidades();
            var entidad = lstEntidades.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            if (entidad == null)
                throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            var prestacion = new Prestacion_MPE()
            {
                CODEMPLEADO = modelo.CodEmpleado,
                CODENTIDAD = entidad.CODENTIDAD,
                RADICADOPOROFICIO = $"GALBEDEX-{Motor.Usuario}-{entidad.ENTIDAD}"
            };
            return prestacion;
        }

        /// <summary>
        /// Every new auxilio starts with the employer as applicant type, the employee as applicant,
        /// the Solicitud step and the Iniciada state. The applicant's name is read from the BD
        /// here.
        /// </summary>
        private Auxilio_MPE CargarAuxilio(CrearAuxilio_TO modelo)
        {
            var auxilio = new Auxilio_MPE()
            {
                CODTIPOPRESTACION = modelo.CodTipoPrestacion,
                CODSUBTIPOPRESTACION = modelo.CodSubTipoPrestacion,
                CODTIPOTRAMITE = modelo.CodTipoTramite,

                CODTIPOSOLICITANTE = (decimal)TipoSolicitanteEnum1_TO.EMPLEADOR,
                CODSOLICITANTE = modelo.CodEmpleado,
                SOLICITANTE = _auxiliosBD.ObtenerNombreEmpleado(modelo.CodEmpleado),
                CODPROCESOPASO = (decimal)ProcesoPasoAuxilioEnum_TO.Solicitud.Id,
                CODESTADOPRESTACION = (decimal)EstadoPrestacionAuxilioEnum_TO.Iniciada.Id
            };
            return auxilio;
        }

        /// <summary>
        /// Builds the personal and labour snapshot stored with the request. It throws when the
        /// personal data, the labour situation, the links or a usable link detail cannot be found.
        /// </summary>
        private PrestacionInfo_MPE CargarPrestacionInfo(CrearAuxilio_TO modelo, string cadenaConexion)
        {
            var empleado = _auxiliosBD.DatosEmpleado(modelo.CodEmpleado, cadenaConexion);
            if (empleado == null)
                throw new ApplicationException("No se encontro información personal necesaria para iniciar un proceso de prestación");
            var prestacionInfo = new PrestacionInfo_MPE()
            {
                CODEMPLEADO = empleado.CODEMPLEADO,
                NOMBRE1 = FormatoTexto_M_TO.FormatoTexto(empleado.NOMBRE1),
                NOMBRE2 = FormatoTexto_M_TO.FormatoTexto(empleado.NOMBRE2),
                APELLIDO1 = FormatoTexto_M_TO.FormatoTexto(empleado.APELLIDO1),
                APELLIDO2 = FormatoTexto_M_TO.FormatoTexto(empleado.APELLIDO2),
                CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO,
                NUMDOCUMENTO = empleado.NUMDOCUMENTO,
                FECHANACIMIENTO = empleado.FECHANACIMIENTO,
                DIRECCION = empleado.DIRECCION,
                CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA,
                EMAIL = empleado.EMAIL,
                TELEFONO = empleado.TELEFONO
            };

            // Age is computed only for the subtypes in ListaParaDocente. The birth date is written
            // in the current culture's short pattern so that CalcularEdad can parse it back. This
            // expects a birth date on file, and decimal.Parse fails if CalcularEdad returns an
            // empty string.
            if (TipoPrestacionAuxilioEnum_TO.ListaParaDocente().Contains(modelo.CodSubTipoPrestacion))
            {
                var cultureInfo = CultureInfo.CurrentCulture.DateTimeFormat;
                var fechaNacimiento = prestacionInfo.FECHANACIMIENTO.Value.ToString(cultureInfo.ShortDatePattern);
                prestacionInfo.EDAD = decimal.Parse(CalcularEdad(fechaNacimiento));
            }

            var situacionLaboral = _validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(modelo.CodEmpleado, cadenaConexion);
            if (situacionLaboral == null)
                throw new ApplicationException("No se encontro información laboral necesaria para iniciar un proceso de prestación");

            // The stored pension regime may be replaced by its homologated code, while the
            // original is kept in CODREGIMENPENSIONBASE. ValidarRegimenAuxilio later checks the
            // homologated value.
            var codRegimenPrestacion = HomologarRegimenAuxilios(situacionLaboral.CODREGIMENPENSIONES);


            prestacionInfo.CODREGIMENCESANTIA = situacionLaboral.CODREGIMENCESANTIA;
            prestacionInfo.REGIMENCESANTIA = situacionLaboral.REGIMENCESANTIA;
            prestacionInfo.CODREGIMENPENSIONBASE = situacionLaboral.CODREGIMENPENSIONES;
            prestacionInfo.CODREGIMENPENSION = codRegimenPrestacion;
            prestacionInfo.REGIMENPENSION = situacionLaboral.REGIMENPENSIONES;
            prestacionInfo.CODCARGOEMPRESA = situacionLaboral.CODCARGOEMPRESA;
            prestacionInfo.CARGOEMPRESA = situacionLaboral.CARGOEMPRESA;
            prestacionInfo.CODCARGONIVEL = situacionLaboral.CODCARGONIVEL;
            prestacionInfo.CARGONIVEL = situacionLaboral.CARGONIVEL;
            prestacionInfo.CODDEPENDENCIA = situacionLaboral.CODDEPENDENCIA;
            prestacionInfo.DEPENDENCIA = situacionLaboral.DEPENDENCIA;
            prestacionInfo.CODCIUDADUBICACIONLABORAL = situacionLaboral.CODCIUDAD;
            prestacionInfo.CODREGIMENCESANTIASFG = situacionLaboral.CODREGIMENCESANTIASFG;
            prestacionInfo.REGIMENCESANTIASFG = situacionLaboral.REGIMENCESANTIASFG;

            var vinculaciones = _auxiliosBD.SeleccionarVinculacionLista(empleado.CODEMPLEADO, cadenaConexion);
            if (vinculaciones == null || !vinculaciones.Any())
                throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENOVIN", cadenaConexion));

            // The link used is the one with the latest company entry date.
            var vinculacion = vinculaciones.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();
            prestacionInfo.NUMVINCULACION = vinculacion.NUMVINCULACION;

            var vinculaciondetLista = _auxiliosBD.SeleccionarVinculacionDetLista(prestacionInfo.NUMVINCULACION.Value, cadenaConexion);
            // The link must have at least one detail with a start date and a record type of 1, 2
            // or 4, or the PENOVINDET message is raised.
            if (vinculaciondetLista == null || !vinculaciondetLista.Any(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
                throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENOVINDET", cadenaConexion));

            // Details of type 1 or 2 are preferred, taking the one with the latest start date.
            // Type 4 is used only when none exists. Because of the check above, the fallback
            // always finds a row.
            var vinculacionDet = vinculaciondetLista.Where(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2))
                .OrderBy(x => x.FECHAINI)
                .LastOrDefault();

            if (vinculacionDet == null)
            {
                vinculacionDet = vinculaciondetLista
                    .Where(x => x.FECHAINI != null && x.TIPOREG == 4)
                    .OrderBy(x => x.FECHAINI)
                    .LastOrDefault();
            }

            prestacionInfo.VINCULACIONDET = vinculacionDet.VINCULACIONDET;
            prestacionInfo.CODVINCULACIONTIPO = vinculacionDet.CODVINCULACIONTIPO;

            return prestacionInfo;
        }

        /// <summary>
        /// Returns the age in whole years as text, or an empty string when a date cannot be read. A
        /// blank compare date means now. A compare date that Validar_TO.EsFecha rejects is tried
        /// once more in the exact yyyy-MM-dd form.
        /// </summary>
        public string CalcularEdad(string fechaNacimiento, string fechaComparar = "")
        {
            if (!Validar_TO.EsFecha(fechaNacimiento))
                return "";

            var fecNacimiento = Fecha_TO.ParseFecha(fechaNacimiento);
            DateTime fecComparar;

            if (string.IsNullOrWhiteSpace(fechaComparar))
            {
                fecComparar = DateTime.Now;
            }
            else
            {
                if (!Validar_TO.EsFecha(fechaComparar))
                {
                    try
                    {
                        fecComparar = DateTime.ParseExact(fechaComparar, "yyyy-MM-dd", null);
                    }
                    catch (Exception)
                    {
                        return "";
                    }
                }
                else
                {
                    fecComparar = Fecha_TO.ParseFecha(fechaComparar);
                }
            }

            // Future dates, and a birth date after the compare date, throw instead of returning a
            // value.
            if (fecNacimiento > DateTime.Now)
                throw new ApplicationException("Las fechas no pueden ser mayores a la fecha actual");

            if (fecComparar > DateTime.Now)
                throw new ApplicationException("Las fechas no pueden ser mayores a la fecha actual");

            if (fecNacimiento > fecComparar)
                throw new ApplicationException("La fecha de nacimiento no puede ser mayor");

            // The year difference is reduced by one when the birthday has not yet come in the
            // compare year. Example: born on day 20 of month 5, and the compare date is day 19 of
            // month 5 twenty-four years later, gives 24 - 1 = 23. On day 20 it gives 24.
            var edad = fecComparar.Year - fecNacimiento.Year;
            if (fecNacimiento.Month > fecComparar.Month || (fecNacimiento.Month == fecComparar.Month && fecNacimiento.Day > fecComparar.Day))
            {
                edad--;
            }

            return edad.ToString();
        }

        /// <summary>
        /// Maps a pension regime code to the code used for auxilios. The code comes back unchanged
        /// when it is null, when HOMO_REG_AUX is not "S" (default "N"), or when HOMOREGAUX has no
        /// entry for it. Example: if HOMOREGAUX maps "3" to "7", code 3 becomes 7.
        /// </summary>
        private decimal? HomologarRegimenAuxilios(decimal? codRegimenPensiones)
        {
            if (!codRegimenPensiones.HasValue) return codRegimenPensiones;

            var aliasHomologacionAuxilio = Motor.LeerConfiguracion2("HOMO_REG_AUX", "N");

            if (aliasHomologacionAuxilio != "S") return codRegimenPensiones;

            var valorHomologado = Motor.LeerAliasNumeroDet("HOMOREGAUX", codRegimenPensiones.ToString());

            // A configured value must convert to decimal, or Convert.ToDecimal throws.
            if (!string.IsNullOrWhiteSpace(valorHomologado))
                return Convert.ToDecimal(valorHomologado);

            return codRegimenPensiones;
        }

        /// <summary>
        /// Checks the request's pension regime against an allow-list for the subtype. The list is
        /// chosen by whether the pensioners' API returns basic data for the document. With Basico
        /// present the key is VALREGPEN-{subtype}, otherwise VALREG-{subtype}. A blank list means
        /// no restriction.
        /// </summary>
        private void ValidarRegimenAuxilio(Prestacion_MPE prestacion, Auxilio_MPE auxilio, PrestacionInfo_MPE prestacionInfo)
        {
            var basico = _prestacionPrc.AccionEsquemaPensionadosApi(2, new AccionEsquemaPensionados_M_TO()
            {
                CodTipoDocumento = prestacionInfo.CODTIPODOCUMENTO,
                NumeroDocumento = prestacionInfo.NUMDOCUMENTO
            });

            if (basico.Basico != null)
            {
                var aliasAuxilio = Motor.LeerAliasNumeroDet("PREAUXCONF", $"VALREGPEN-{auxilio.CODSUBTIPOPRESTACION}");
                if (!string.IsNullOrWhiteSpace(aliasAuxilio))
                {
                    var regimenpermitidos = aliasAuxilio.Split(',');
                    // Compared as text, so each list entry must be written as the decimal prints.
                    // A request without a regime is refused whenever a list exists. Example: list
                    // "1,4" with regime 4 passes, and regime 2 is refused.
                    if (prestacionInfo.CODREGIMENPENSION == null || !regimenpermitidos.Contains(prestacionInfo.CODREGIMENPENSION.Value.ToString()))
                        throw new ApplicationException($"Su regimen de pensión no le permite solicitar este tipo de auxilio. Regimen actual: {prestacionInfo.REGIMENPENSION}");
                }
            }
            else
            {
                var aliasAuxilio = Motor.LeerAliasNumeroDet("PREAUXCONF", $"VALREG-{auxilio.CODSUBTIPOPRESTACION}");
                if (!string.IsNullOrWhiteSpace(aliasAuxilio))
                {
                    var regimenpermitidos = aliasAuxilio.Split(',');
                    if (prestacionInfo.CODREGIMENPENSION == null || !regimenpermitidos.Contains(prestacionInfo.CODREGIMENPENSION.Value.ToString()))
                        throw new ApplicationException($"Su regimen de pensión no le permite solicitar este tipo de auxilio. Regimen actual: {prestacionInfo.REGIMENPENSION}");
                }
            }

        }

        /// <summary>
        /// Only builds the in-memory process row; callers fill in the rest and write it.
        /// </summary>
        public ProcesoPrestacionAuxilio_MPE CargarProcesoPrestacion(decimal codProcesoPasoNuevo, decimal codEstadoPrestacionNuevo, decimal codEstadoPaso)
        {
            var procesoPrestacion = new ProcesoPrestacionAuxilio_MPE()
            {
                CODPROCESOPASO = codProcesoPasoNuevo,
                CODESTADOPASO = codEstadoPaso,
                CODESTADOPRESTACION = codEstadoPrestacionNuevo
            };
            return procesoPrestacion;
        }

        /// <summary>
        /// Builds the step timeline of a request. The steps already recorded come first, ordered by
        /// their process-row code, followed by the flow's steps that lie after the last recorded
        /// one and are marked Existe = false. Withdrawal is allowed when the current state is
        /// listed under PREAUXESTDES.
        /// </summary>
        public ProcesoPrestacionAuxilio_TO CargarProcesoAuxilio(decimal codPrestacion, decimal codEmpleado)
        {
            if (!_auxiliosBD.ExistePrestacion(codPrestacion))
                throw new ApplicationException("Prestación no encontrada");
            var empleados = new List<decimal>();
            empleados.Add(codEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            var modelo = new ProcesoPrestacionAuxilio_TO()
            {
                CodPrestacion = codPrestacion,
                InformacionGeneral = _auxiliosBD.CargarInformacionGeneral(codPrestacion)
            };
            // The full flow definition; it throws when no flow is configured.
            var proceso = SeleccionarProcesoPasos();

            var procesoPrestacionLista = SeleccionarProcesosPrestacion(codPrestacion);
            // AUX_ESTPROACT (default 6) names the prestación state whose steps also carry their
            // act details.
            var codEstadoProceso = Convert.ToDecimal(Motor.LeerConfiguracion2("AUX_ESTPROACT", "6"));

            foreach (var item in procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION))
            {
                // The step text and the responsible party come from the flow definition matched by
                // step code.
                var descripcionProceso = proceso.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                var procesaPasoModelo = new ProcesoPasoAuxilio_TO()
                {
                    CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                    CodPrestacion = item.CODPRESTACION,
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = descripcionProceso.PROCESOPASO,
                    ProcesoPasoDescripcion = descripcionProceso.DESCRIPCION,
                    CodEstadoPaso = item.CODESTADOPASO,
                    CodEstadoPrestacion = item.CODESTADOPRESTACION,
                    EstadoPrestacion = _auxiliosBD.SeleccionarEstadoPrestacion(item.CODESTADOPRESTACION),
                    FechaCrea = item.FECHACREA.ToShortDateString(),
                    UsuarioCrea = item.USUARIOCREA,
                    CodResponsable = descripcionProceso.CODRESPONSABLE,
                    Existe = true
                };

                procesaPasoModelo.EsEstadoProcesoActo = false;
                if (item.CODESTADOPRESTACION == codEstadoProceso)
                {
                    procesaPasoModelo.EsEstadoProcesoActo = true;
                    procesaPasoModelo.AuxilioActoDetLista = _auxilioActoPrc.SeleccionarAuxilioActoDetListaXProceso(codPrestacion, item.CODPROCESOPRESTACION, item.CODESTADOPRESTACION, cadenaConexion);
                }

                modelo.ProcesoPasos.Add(procesaPasoModelo);
            }
            // The cut-off is the last entry of the list as the BD returned it. Flow steps with a
            // higher step code are shown as pending. With no recorded steps, every flow step is
            // pending.
            var ultimoPasoExistente = procesoPrestacionLista.LastOrDefault();
            foreach (var item in proceso.Where(x => ultimoPasoExistente == null || x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {

                modelo.ProcesoPasos.Add(new ProcesoPasoAuxilio_TO()
                {
                    CodProcesoPrestacion = null,
                    CodPrestacion = null,
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = item.PROCESOPASO,
                    ProcesoPasoDescripcion = item.DESCRIPCION,
                    CodEstadoPaso = null,
                    CodEstadoPrestacion = null,
                    EstadoPrestacion = string.Empty,
                    FechaCrea = string.Empty,
                    UsuarioCrea = string.Empty,
                    CodResponsable = item.CODRESPONSABLE,
                    Existe = false
                });
            }


            var filtroLista = ListaFiltroEstados("PREAUXESTDES", cadenaConexion);
            // This expects the general information to carry a current state, since .Value is read
            // directly.
            modelo.PuedeDesistir = filtroLista.Contains(modelo.InformacionGeneral.CodEstadoPrestacion.Value);

            return modelo;
        }

        /// <summary>
        /// Loads the flow definition and treats an empty or missing one as a configuration error.
        /// </summary>
        private List<ProcesoPasoAuxilio_MPE> SeleccionarProcesoPasos()
        {
            var procesoLista = _auxiliosBD.SeleccionarProcesoPasos();
            if (procesoLista == null || procesoLista.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");
            return procesoLista;
        }

        public List<ProcesoPrestacionAuxilio_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarProcesosPrestacion(codPrestacion);
        }

        /// <summary>
        /// Loads a request for display, along with the flags that drive the screen: suspended, turn
        /// order, enabled options and other documents. The employee is read from the prestación, so
        /// the entity and connection follow that employee.
        /// </summary>
        public SolicitudAuxilio_M_TO CargarSolicitudAuxilio(decimal codPrestacion)
        {
            var codEmpleado = _auxiliosBD.ObtenerCodEmpleadoXPrestacion(codPrestacion);
            var empleados = new List<decimal>();
            empleados.Add(codEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            var solicitud = _auxiliosBD.CargarSolicitudAuxilio(codPrestacion, cadenaConexion);
            // Both EsSuspendido and EsOrdenValido check the GestionarAuxilios permission first, so
            // loading fails for users without it.
            solicitud.Suspendido = EsSuspendido(codPrestacion);
            solicitud.EsOrdenValido = EsOrdenValido(codPrestacion, codEntidad, cadenaConexion);
            solicitud.AuxilioRespuesta = _auxilioRespuestaPrc.SeleccionarAuxilioRespuesta(codPrestacion);
            solicitud.TextoAutorizaNotificacion = _prestacionPrc.ObtenerMensaje("PREAUXAEMN", cadenaConexion);
            var lista = _prestacionPrc.SeleccionarObservacionLista(codPrestacion);
            // Only the observations flagged MOSTRARAEMPLEADO = "S" reach the employee. A null list
            // stays null.
            solicitud.ObservacionEmpleadoLista = lista?.Where(x => x.MOSTRARAEMPLEADO == "S")?.ToList();

            var listaConfiguracion = Motor.LeerConfiguracion2("PREAUX_ESTHABOPC", "0").Split(',');
            // PREAUX_ESTHABOPC is compared as text against the state formatted with "#0". A
            // missing auxilio is treated as state -1. Example: state 4 matches "4" in "2,4" and
            // enables all options.
            solicitud.HabilitarTodasLasOpciones = listaConfiguracion.Contains( (solicitud.Auxilio?.CodEstadoPrestacion??-1).ToString("#0"));

            solicitud.HabilitarOtrosDocumentos = Motor.LeerConfiguracion2("PREAUX_HAB_OD", "N") == "S";

            // PREAUX_EST_OD (default "3") lists the states that show other documents. Every entry
            // must parse as a decimal.
            var estadosMostrarOtroDocumento = Motor.LeerConfiguracion2("PREAUX_EST_OD", "3").Split(',').Select(decimal.Parse).ToList();
            solicitud.MostrarOtrosDocumentos = estadosMostrarOtroDocumento.Contains(solicitud.Auxilio.CodEstadoPrestacion);
            return solicitud;
        }

        /// <summary>
        /// Returns "S" or "N" rather than a bool, because the filter rows store the same flag as
        /// text and are compared to "N".
        /// </summary>
        private string EsSuspendido(decimal codPrestacion)
        {
            _prestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum_TO.GestionarAuxilios.Nombre, "S");
            return _escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion) ? "S" : "N";
        }

        /// <summary>
        /// When turn order is enforced (PREAUXHAORGE = "S"), a request is valid only when it is the
        /// first row of the entity's unfiltered list. When enforcement is off, it always returns
        /// true.
        /// </summary>
        private bool EsOrdenValido(decimal codPrestacion, decimal codEntidad, string cadenaConexion)
        {
            _prestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum_TO.GestionarAuxilios.Nombre, "S");
            var validarOrden = CargarDatosAlias("PREAUXCONF", "PREAUXHAORGE", cadenaConexion) == "S";
            if (validarOrden)
            {
                // The order is that of the request's entity, whatever the employee.
                var modelo = new AuxilioFiltroViewModel_TO();
                modelo.FiltroLista = _auxiliosBD.CargarFiltro(modelo, codEntidad, cadenaConexion);

                if (modelo.FiltroLista.Any())
                {
                    // With PREAUXHAGESU = "S", the list is first narrowed to the states in
                    // PREAUXLIORVA and then to the rows that are not suspended. Each row costs a
                    // permission check and an escalation lookup.
                    var suspendido = CargarDatosAlias("PREAUXCONF", "PREAUXHAGESU", cadenaConexion) == "S";
                    if (suspendido)
                    {
                        var listaOrden = ListaFiltroEstados("PREAUXLIORVA", cadenaConexion);
                        var lista = modelo.FiltroLista.Where(x => listaOrden.Contains(x.CodEstadoPrestacion.Value)).ToList();
                        foreach (var item in lista)
                        {
                            item.Suspendido = EsSuspendido(item.CodPrestacion);
                        }
                        modelo.FiltroLista = lista.Where(x => x.Suspendido == "N").ToList();
                    }
                }

                var item1 = modelo.FiltroLista?.FirstOrDefault();
                // An empty list also makes the request invalid. Example: if the first eligible row
                // is prestación 15, a request for prestación 20 is out of turn.
                if (item1 == null || item1.CodPrestacion != codPrestacion)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Both checks depend only on the state code and are delegated to
        /// EstadoPrestacionAuxilio_M_TO.
        /// </summary>
        public bool PuedeEditar(decimal codEstadoPrestacion)
        {
            return EstadoPrestacionAuxilio_M_TO.PuedeEditar(codEstadoPrestacion);
        }
        public bool PuedeAdjuntar(decimal codEstadoPrestacion)
        {
            return EstadoPrestacionAuxilio_M_TO.PuedeAdjuntar(codEstadoPrestacion);
        }

        /// <summary>
        /// Saves a request submitted from the screen. The VALACCDOCPRE action must be allowed in
        /// the current state, and every mandatory document must be uploaded. After that, the state
        /// picks the path: the started states allow a full edit, the returned states save only the
        /// personal and labour data, and any other state is refused.
        /// </summary>
        public void ActualizarSolicitud(SolicitudAuxilio_M_TO modelo)
        {
            var empleados = new List<decimal>();
            empleados.Add(modelo.Prestacion.CodEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            ValidarAccionXPrestacion(Motor, modelo.Prestacion.CodPrestacion, "VALACCDOCPRE");
            ValidarDocumentos(modelo.Prestacion.CodPrestacion);

            if (EstadoPrestacionAuxilioEnum_TO.ListaProcesarIniciada().Contains(modelo.Auxilio.CodEstadoPrestacion))
            {

                // For docente subtypes, age is measured at the event date, or at the dictamen date
                // when there is none. With neither date, the empty text makes CalcularEdad use
                // now.
                if (TipoPrestacionAuxilioEnum_TO.ListaParaDocente().Contains(modelo.Auxilio.CodSubTipoPrestacion))
                {
                    var fechaNacimientoS = modelo.PrestacionInfo.FechaNacimiento.Value.ToShortDateString();
                    var fechaOcurrenciaEventoS = (modelo.Auxilio.FechaOcurrenciaEvento ?? modelo.Auxilio.Fechadictamen)?.ToShortDateString() ?? "";
                    modelo.PrestacionInfo.Edad = decimal.Parse(CalcularEdad(fechaNacimientoS, fechaOcurrenciaEventoS));
                }
                if (!string.IsNullOrWhiteSpace(modelo.Auxilio.TxtDisminucionCapLab))
                    modelo.Auxilio.DisminucionCapLab = modelo.Auxilio.TxtDisminucionCapLab.ObtenerTexto2Decimal();
                // A null date compares false against now, so missing dates pass these checks, and
                // the order check runs only when both dates are set.
                if (modelo.Auxilio.FechaOcurrenciaEvento > DateTime.Now)
                    throw new ApplicationException("La ocurrencia del evento no pueden ser mayor a la fecha actual");

                if (modelo.Auxilio.Fechadictamen > DateTime.Now)
                    throw new ApplicationException("La fecha del dictamen no pueden ser mayor a la fecha actual");

                if (modelo.Auxilio.FechaOcurrenciaEvento != null && modelo.Auxilio.Fechadictamen != null)
                {
                    if (modelo.Auxilio.Fechadictamen < modelo.Auxilio.FechaOcurrenciaEvento)
                        throw new ApplicationException("La fecha del dictamen no pueden ser menor a la ocurrencia del evento");
                }

                // A prescribed request gets a prescription date three years after the event.
                // ActualizarPrestacionAuxilio later reads that date to send the request down the
                // rejection path.
                if (ValidarPrescripcion(modelo, cadenaConexion))
                {
                    modelo.Auxilio.FechaPrescripcion = modelo.Auxilio.FechaOcurrenciaEvento.Value.AddYears(3);
                }

                // Subtypes in ListaParaBeneficiarios cannot be saved until at least one
                // beneficiary is registered.
                if (TipoPrestacionAuxilioEnum_TO.ListaParaBeneficiarios().Contains(modelo.Auxilio.CodSubTipoPrestacion))
                {
                    var lista = _auxiliosBD.CargarListaBeneficiarios(modelo.Prestacion.CodPrestacion, false);
                    if (!lista.Any())
                        throw new ApplicationException("No hay beneficiarios registrados");
                }

                // PREAUXPREVAFA lists the subtypes whose event must come before the retirement
                // date. Example: retirement on day 10 and an event on day 12 is refused, and so is
                // a link with no retirement date.
                var validaFechaFallecimiento = ListaFiltroEstados("PREAUXPREVAFA", cadenaConexion);
                if (validaFechaFallecimiento.Any())
                {
                    if (validaFechaFallecimiento.Contains(modelo.Auxilio.CodSubTipoPrestacion))
                    {
                        var vinculacionCausaRetiro = _auxiliosBD.TupleVinculacionCausaRetiro(modelo.Prestacion.CodEmpleado, cadenaConexion);
                        if (vinculacionCausaRetiro.RETIROFECHA == null || modelo.Auxilio.FechaOcurrenciaEvento.Value >= vinculacionCausaRetiro.RETIROFECHA.Value)
                            throw new ApplicationException("No puede solicitar este tipo de prestación. El docente no se encontraba activo al momento del fallecimiento");
                    }
                }

                var auxilio = Auxilio_M_TO.Dto(modelo.Auxilio, modelo.Prestacion.CodPrestacion);
                var prestacionInfo = PrestacionInfo_M_TO.Dto(modelo.PrestacionInfo, modelo.Prestacion.CodPrestacion);
                var solicitanteExterno = new AuxilioSolicitanteExterno_MPE();
                // The submitted external applicant is kept only for third-party subtypes.
                // Otherwise an empty record is sent.
                if (modelo.SolicitanteExterno != null && TipoPrestacionAuxilioEnum_TO.ListaParaTerceros().Contains(auxilio.CODSUBTIPOPRESTACION))
                {
                    solicitanteExterno = AuxilioSolicitanteExterno_M_TO.Dto(modelo.SolicitanteExterno, modelo.Prestacion.CodPrestacion);
                }

                var apoderado = new AuxilioApoderado_MPE();
                // An attorney is recorded only when a document number was given.
                if (modelo.Apoderado != null && modelo.Apoderado.NumDocumento != null)
                {
                    apoderado = AuxilioApoderado_M_TO.Dto(modelo.Apoderado, modelo.Prestacion.CodPrestacion);
                }

                ActualizarPrestacionAuxilio(auxilio,
                                            prestacionInfo,
                                            solicitanteExterno,
                                            apoderado,
                                            modelo.Prestacion.CodProcesoPrestacion,
                                            modelo.CodEstadoPaso,
                                            cadenaConexion);
                // The mail is sent after the data is saved, and any mail error is swallowed, so a
                // missing template or a failed send never undoes the update.
                try
                {
                    EnviarCorreo(modelo.Prestacion.CodPrestacion, modelo.SolicitanteExterno?.Email);
                }
                catch (Exception)
                {
                }
            }
            else if (EstadoPrestacionAuxilioEnum_TO.ListaProcesarDevuelta().Contains(modelo.Auxilio.CodEstadoPrestacion))
            {
                // On the returned path the stored auxilio is reloaded, so the step advances from
                // its saved step and state. The submitted auxilio fields, the external applicant
                // and the attorney are not used.
                var prestacionInfo = PrestacionInfo_M_TO.Dto(modelo.PrestacionInfo, modelo.Prestacion.CodPrestacion);
                var auxilio = _auxiliosBD.SeleccionarAuxilio(modelo.Prestacion.CodPrestacion);
                var solicitanteExterno = new AuxilioSolicitanteExterno_MPE();
                var apoderado = new AuxilioApoderado_MPE();

                ActualizarPrestacionAuxilio(auxilio,
                                            prestacionInfo,
                                            solicitanteExterno,
                                            apoderado,
                                            modelo.Prestacion.CodProcesoPrestacion,
                                            modelo.CodEstadoPaso,
                                            cadenaConexion);
            }
            else
            {
                throw new ApplicationException(string.Format("No se puede procesar la solicitud"));
            }
        }

        /// <summary>
        /// Loads the request's current state and checks it against the action's allowed states.
        /// </summary>
        public void ValidarAccionXPrestacion(Motor motor, decimal codPrestacion, string codAccion)
        {
            var datosAuxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            ValidarAccionXEstado(motor, datosAuxilio.CODESTADOPRESTACION, codAccion);
        }

        /// <summary>
        /// The action code is a PREAUXCONF detail listing the allowed state codes, with "0" when
        /// unset. The check compares the state's printed text. The state description is read only
        /// for the error message.
        /// </summary>
        public void ValidarAccionXEstado(Motor motor, decimal codEstadoPrestacion, string codAccion)
        {

            var estado = _auxiliosBD.SeleccionarEstadoPrestacion(codEstadoPrestacion);
            var estados = motor.LeerAliasNumeroDet("PREAUXCONF", codAccion, "0").Split(',');
            if (!estados.Contains(codEstadoPrestacion.ToString()))
                throw new ApplicationException($"Esta acción no esta permitida para el estado actual en el que se encuentra la prestación. Estado: {estado}");
        }

        /// <summary>
        /// Lists the mandatory document types that have no stored path. When any are listed, all of
        /// them are named in one error.
        /// </summary>
        private void ValidarDocumentos(decimal codPrestacion)
        {
            var listaDocumentos = _auxiliosBD.CargarDocumentos(codPrestacion, 0, 0);
            var obligatorios = listaDocumentos.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();
            if (obligatorios.Count() > 0)
                throw new ApplicationException($"Documento(s) obligatorio(s) para esta novedad: {string.Join(", ", obligatorios)}");
        }

        /// <summary>
        /// Returns true when the request counts as prescribed (more than three years). With earlier
        /// requests in the PREAUXVAESPRE states for the same employee, type, subtype and procedure,
        /// the oldest one by start date sets the rule. The event date must equal that request's
        /// event date, and the gap is measured to that request's start. Without earlier ones, the
        /// gap is measured to now.
        /// </summary>
        private bool ValidarPrescripcion(SolicitudAuxilio_M_TO modelo, string cadenaConexion)
        {
            var estadosValidaPrescripcion = ListaFiltroEstados("PREAUXVAESPRE", cadenaConexion);
            var lista = _auxiliosBD.AuxiliosAnterioresRechazados(modelo.Prestacion.CodEmpleado,
            modelo.Auxilio.CodTipoPrestacion,
            modelo.Auxilio.CodSubTipoPrestacion,
            modelo.Auxilio.CodTipoTramite,
            estadosValidaPrescripcion);

            if (lista.Any())
            {
                var primeraSolicitud = lista.OrderBy(x => x.FECHAINICIOSOLICITUD).FirstOrDefault();
                if (modelo.Auxilio.FechaOcurrenciaEvento != null &&
                    primeraSolicitud.FECHAOCURRENCIAEVENTO != modelo.Auxilio.FechaOcurrenciaEvento)
                {
                    throw new ApplicationException($"Fecha de ocurrencia del evento no coincide con la fecha de la primera solicitud para este tipo de prestación");
                }

                // Example: the first request started in year 10 and its event was in year 6. The
                // event is before year 10 - 3 = 7, so the request is prescribed.
                if (modelo.Auxilio.FechaOcurrenciaEvento != null && primeraSolicitud.FECHAOCURRENCIAEVENTO < primeraSolicitud.FECHAINICIOSOLICITUD.Value.AddYears(-3))
                    return true;
            }
            else
            {
                // Example without history: an event four years ago is earlier than now minus three
                // years, so the result is true.
                if (modelo.Auxilio.FechaOcurrenciaEvento != null &&
                   modelo.Auxilio.FechaOcurrenciaEvento < DateTime.Now.AddYears(-3))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Moves a request to its next step and writes it. The next step comes from the current
        /// step, the current state and the step outcome. It is replaced by the rejection outcome
        /// when the request is prescribed in a state that checks prescription, or when the
        /// insurance cover has lapsed.
        /// </summary>
        public void ActualizarPrestacionAuxilio(Auxilio_MPE auxilio,
                                                PrestacionInfo_MPE prestacionInfo,
                                                AuxilioSolicitanteExterno_MPE solicitante,
                                                AuxilioApoderado_MPE apoderado,
                                                decimal codProcesoPrestacion,
                                                decimal codEstadoPaso,
                                                string cadenaConexion)
        {
            var siguienteProceso = SiguientePasoAuxilioEnum_TO.Filtro(auxilio.CODPROCESOPASO, auxilio.CODESTADOPRESTACION, codEstadoPaso);
            // PREAUXESTVALPRE must be configured, even for requests it does not affect, or the
            // PEESTPRE message is raised.
            var validarbaja = Motor.LeerAliasNumeroDet("PREAUXCONF", $"PREAUXESTVALPRE");
            if (string.IsNullOrWhiteSpace(validarbaja))
                throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PEESTPRE", cadenaConexion));
            var estadoValidaPrescripcion = validarbaja.Split(',').Select(x => Convert.ToDecimal(x)).ToList();

            if (estadoValidaPrescripcion.Contains(auxilio.CODESTADOPRESTACION) && auxilio.FECHAPRESCRIPCION != null)
            {
                siguienteProceso = SiguientePasoAuxilioEnum_TO.Filtro(auxilio.CODPROCESOPASO, auxilio.CODESTADOPRESTACION, (decimal)EstadoPasoAuxilioEnum_TO.Rechazado.Id);
            }
            // MostrarcontrolAmparo reads the auxilio before its step and state are overwritten
            // below, so it must run first.
            if (MostrarcontrolAmparo(auxilio))
            {
                siguienteProceso = SiguientePasoAuxilioEnum_TO.Filtro(auxilio.CODPROCESOPASO, auxilio.CODESTADOPRESTACION, (decimal)EstadoPasoAuxilioEnum_TO.Rechazado.Id);

            }

            // The recorded step state is always the one passed in, even when the step itself was
            // chosen by the rejection outcome.
            var procesoPrestacion = CargarProcesoPrestacion(siguienteProceso.CodProcesoPasoNuevo,
                                        siguienteProceso.CodEstadoPrestacionNuevo,
                                        codEstadoPaso);

            var auxilioAsignacionDet = new AuxilioAsignacionDet_MPE();
            // When the new step is assigned by distribution, an assignment row with the selected
            // user goes out in the same BD call. Otherwise an empty row is sent.
            if (siguienteProceso.Reparto == "S")
            {
                auxilioAsignacionDet = CargarAuxilioAsignacion(auxilio.CODPRESTACION, siguienteProceso.CodAuxilioAsignacion, siguienteProceso.CodEstadoPrestacionNuevo, auxilio.CODSUBTIPOPRESTACION, auxilio.CODTIPOTRAMITE, false, cadenaConexion);
            }

            auxilio.CODPROCESOPASO = procesoPrestacion.CODPROCESOPASO;
            auxilio.CODESTADOPRESTACION = procesoPrestacion.CODESTADOPRESTACION;
            _auxiliosBD.ActualizarPrestacionAuxilio(auxilio,
                                                            prestacionInfo,
                                                            procesoPrestacion,
                                                            solicitante,
                                                            apoderado,
                                                            auxilioAsignacionDet,
                                                            codProcesoPrestacion);
        }

        /// <summary>
        /// Returns true when a death-insurance request falls outside the cover. That happens when
        /// the event is on or after the retirement date plus a grace period set by the cause of
        /// death: 6 months for cause 2, 3 months for cause 1 and none for any other. Other subtypes
        /// always return false.
        /// </summary>
        public bool MostrarcontrolAmparo(Auxilio_MPE auxilio)
        {

            if ((decimal)TipoPrestacionAuxilioEnum_TO.SeguroPorMuerte.Id != auxilio.CODSUBTIPOPRESTACION)
                return false;

            var vinculacion = _auxiliosBD.SeleccionarVinculacion(auxilio.CODPRESTACION);
            if (vinculacion == null)
                throw new ApplicationException("No se encontro vinculación para validar Control amparo");

            int mesesGracia = 0;

            if (2 == auxilio.CODCAUSAFALLECIMIENTO) mesesGracia = 6;
            if (1 == auxilio.CODCAUSAFALLECIMIENTO) mesesGracia = 3;

            // Both the event date and the retirement date must be set. Example: retirement on day
            // 1 of a month with cause 1, and the event four months later, is past the three-month
            // grace, so the result is true.
            if (auxilio.FECHAOCURRENCIAEVENTO.Value >= vinculacion.RETIROFECHA.Value.AddMonths(mesesGracia))
                return true;


            return false;
        }

        /// <summary>
        /// Builds, but does not write, the assignment row for the new state. It is stamped with now
        /// and the current user, and the assigned user comes from ObtenerUsuario.
        /// </summary>
        public AuxilioAsignacionDet_MPE CargarAuxilioAsignacion(decimal codPrestacion, decimal codauxilioAsignacion, decimal codEstadoPrestacionNuevo, decimal codSubtipoPrestacion, decimal codTipoTramite, bool validarExistenciaUsuario = false, string cadenaConexion = "")
        {
            var auxilioAsignacionDet = new AuxilioAsignacionDet_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODESTADOPRESTACION = codEstadoPrestacionNuevo,
                CODAUXILIOASIGNACION = codauxilioAsignacion,
                USUARIO = ObtenerUsuario(codEstadoPrestacionNuevo, codSubtipoPrestacion, codTipoTramite, codauxilioAsignacion, cadenaConexion, validarExistenciaUsuario),
                FECHA = DateTime.Now,
                QUIEN = Motor.Usuario,
            };
            return auxilioAsignacionDet;
        }

        /// <summary>
        /// Picks the user to receive a request. With automatic distribution off (PREAUXREPAUT =
        /// "N") and no existence check, it returns an empty user. Otherwise it asks the BD for the
        /// user matching the key "{assignment name}-{subtype}-{procedure}" under the PREAUXREPLIM
        /// limit, for example "&lt;name&gt;-12-1".
        /// </summary>
        public string ObtenerUsuario(decimal codEstadoPrestacion, decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codAuxilioAsignacion, string cadenaConexion, bool validarExistenciaUsuario = false)
        {

            // This alias and the limit are read with an empty connection string, whatever
            // connection the caller passes.
            var aliasReparto = CargarDatosAlias("PREAUXCONF", "PREAUXREPAUT", "");

            if (!validarExistenciaUsuario && aliasReparto == "N") return string.Empty;
            var descripcionAsignacion = AuxilioAsignacionEnum_TO.FilterById((int)codAuxilioAsignacion).Nombre;

            var objeto = $"{descripcionAsignacion}-{codSubtipoPrestacion}-{codTipoTramite}";

            // PREAUXREPLIM must hold a number, or decimal.Parse throws.
            var codParametro = decimal.Parse(CargarDatosAlias("PREAUXCONF", "PREAUXREPLIM", ""));

            var usuario = _auxiliosBD.ObtenerUsuarioReparto(objeto, codAuxilioAsignacion, codEstadoPrestacion, DateTime.Now, codParametro, cadenaConexion);

            // This throws only when the user is blank and validarExistenciaUsuario is true.
            // Otherwise a blank user is returned as it is.
            if (!(!string.IsNullOrWhiteSpace(usuario) || !validarExistenciaUsuario))
                throw new ApplicationException($"No fue posible cargar al usuario en el proceso de reparto. Objeto: {objeto}");

            return usuario;
        }

        /// <summary>
        /// Mails the template for the request's current state. The given external address is used
        /// when there is one, and otherwise the address stored with the request's personal data.
        /// When no address results, nothing is sent.
        /// </summary>
        public void EnviarCorreo(decimal codPrestacion, string emailExterno)
        {
            var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            var correoPlantilla = ObtenerCorreoPlantilla(auxilio.CODESTADOPRESTACION);
            var modeloEnvio = ModeloEnvioCorreo_TO.Add(string.IsNullOrEmpty(emailExterno) ? CorreoDestinatario(auxilio) : emailExterno, correoPlantilla.ASUNTO, correoPlantilla.PLANTILLACUERPO);
            if (string.IsNullOrWhiteSpace(modeloEnvio.Para)) return;

            var mailService = new MailService(Motor);
            var mailRequest = new MailRequest()
            {
                ToEmail = modeloEnvio.Para,
                Subject = modeloEnvio.Asunto,
                Body = modeloEnvio.Mensaje
            };
            mailService.SendEmail(mailRequest);
        }

        /// <summary>
        /// Picks the mail template from the state. The state lists are checked in order and the
        /// first match wins. A missing template, or a state in none of the lists, throws.
        /// </summary>
        private CorreoPlantilla_MH ObtenerCorreoPlantilla(decimal codEstadoPrestacion)
        {
            var modeloCorreo = new CorreoPlantilla_MH();

            if (EstadoPrestacionAuxilioEnum_TO.ListaValidacionDocumentos().Contains(codEstadoPrestacion))
            {
                modeloCorreo = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXSOLINIDOC");
                if (modeloCorreo == null)
                    throw new ApplicationException("No pudo cargar la plantilla PREAUXSOLINI para el envío de correo");
            }
            else if (EstadoPrestacionAuxilioEnum_TO.ListaEnvioCorreoDevuelta().Contains(codEstadoPrestacion))
            {
                modeloCorreo = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXSOLDEV");
                if (modeloCorreo == null)
                    throw new ApplicationException("No pudo cargar la plantilla PREAUXSOLDEV para el envío de correo");
            }
            else if (EstadoPrestacionAuxilioEnum_TO.ListaEnvioCorreoRechazada().Contains(codEstadoPrestacion))
            {
                modeloCorreo = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXSOLREC");
                if (modeloCorreo == null)
                    throw new ApplicationException("No pudo cargar la plantilla PREAUXSOLREC para el envío de correo");
            }
            else if (EstadoPrestacionAuxilioEnum_TO.ListaEnvioCorreoFinalizadaVencimiento().Contains(codEstadoPrestacion))
            {
                modeloCorreo = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREAUXCIESOL");
                if (modeloCorreo == null)
                    throw new ApplicationException("No pudo cargar la plantilla PREAUXCIESOL para el envío de correo");
            }
            else
            {
                throw new ApplicationException("No hay configuración de plantillas de correo para ese Estado");
            }
            return modeloCorreo;
        }

        /// <summary>
        /// The address comes from the prestación's stored personal data.
        /// </summary>
        private string CorreoDestinatario(Auxilio_MPE auxilio)
        {
            var esExterno = _auxiliosBD.ExisteSolicitanteExterno(auxilio.CODPRESTACION);

            var infoEmpleado = _auxiliosBD.SeleccionarPrestacionInfo(auxilio.CODPRESTACION);
            return infoEmpleado.EMAIL;
        }

        /// <summary>
        /// Loads the beneficiaries through the connection of the request's employee.
        /// </summary>
        public List<AuxilioBeneficiario_L_TO> CargarBeneficiarios(decimal codPrestacion)
        {
            var codEmpleado = _auxiliosBD.ObtenerCodEmpleadoXPrestacion(codPrestacion);
            var empleados = new List<decimal>();
            empleados.Add(codEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            return _auxiliosBD.CargarBeneficiarios(codPrestacion, cadenaConexion);
        }

        /// <summary>
        /// Validates and then normalises the names before saving. The optional rules are turned off
        /// here, so only the document type and age checks apply.
        /// </summary>
        public void GuardarBeneficiario(AuxilioBeneficiario_M_TO modelo)
        {
            var codEmpleado = _auxiliosBD.ObtenerCodEmpleadoXPrestacion(modelo.CodPrestacion);
            var empleados = new List<decimal>();
            empleados.Add(codEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            ValidarBeneficiario(modelo, cadenaConexion, false);

            modelo.Nombre1 = FormatoTexto_M_TO.FormatoTexto(modelo.Nombre1);
            // The second name and surname are optional, and blank ones are stored as empty
            // strings. The full name joins all four parts.
            modelo.Nombre2 = string.IsNullOrWhiteSpace(modelo.Nombre2) ? string.Empty : FormatoTexto_M_TO.FormatoTexto(modelo.Nombre2);
            modelo.Apellido1 = FormatoTexto_M_TO.FormatoTexto(modelo.Apellido1);
            modelo.Apellido2 = string.IsNullOrWhiteSpace(modelo.Apellido2) ? string.Empty : FormatoTexto_M_TO.FormatoTexto(modelo.Apellido2);
            modelo.NombreCompleto = FormatoTexto_M_TO.FormatoTexto($"{modelo.Nombre1} {modelo.Nombre2} {modelo.Apellido1} {modelo.Apellido2}");

            // The legal representative's names are formatted only when the first name is not "NA".
            if (modelo.RpteNombre1 != "NA")
            {
                modelo.RpteNombre1 = FormatoTexto_M_TO.FormatoTexto(modelo.RpteNombre1);
                modelo.RpteNombre2 = string.IsNullOrWhiteSpace(modelo.RpteNombre2) ? string.Empty : FormatoTexto_M_TO.FormatoTexto(modelo.RpteNombre2);
                modelo.RpteApellido1 = FormatoTexto_M_TO.FormatoTexto(modelo.RpteApellido1);
                modelo.RpteApellido2 = string.IsNullOrWhiteSpace(modelo.RpteApellido2) ? string.Empty : FormatoTexto_M_TO.FormatoTexto(modelo.RpteApellido2);
                modelo.RpteNombreCompleto = FormatoTexto_M_TO.FormatoTexto($"{modelo.RpteNombre1} {modelo.RpteNombre2} {modelo.RpteApellido1} {modelo.RpteApellido2}");
            }
            _auxiliosBD.GuardarBeneficiario(modelo);
        }

        /// <summary>
        /// The document-type and age checks always run. The relationship rules run only when
        /// validarReglasOpcionales is true, although both lists are loaded either way.
        /// </summary>
        private void ValidarBeneficiario(AuxilioBeneficiario_M_TO modelo, string cadenaConexion, bool validarReglasOpcionales = true)
        {
            decimal[] tipoDocBeneficiariosMenores = { 5, 6 };

            if (modelo.CodTipoDocumento == decimal.Zero)
                throw new ApplicationException("El tipo de documento no es válido");

            if (modelo.FechaNacimiento > DateTime.Today)
                throw new ApplicationException("La fecha de nacimiento no puede ser mayor a la fecha actual");

            // Document types 5 and 6 are for minors: they are refused once the 18th birthday has
            // passed. All other types are refused before the 18th birthday.
            if (!tipoDocBeneficiariosMenores.Contains(modelo.CodTipoDocumento) && modelo.FechaNacimiento.AddYears(18) > DateTime.Today)
                throw new ApplicationException("La edad mínima para este Tipo de Documento es 18 años.");

            // On the 18th birthday itself neither age check throws, so both kinds of document are
            // accepted that day. Example: type 5 with a birth 20 years ago is refused, because the
            // 18th birthday was two years ago.
            if (tipoDocBeneficiariosMenores.Contains(modelo.CodTipoDocumento) && modelo.FechaNacimiento.AddYears(18) < DateTime.Today)
                throw new ApplicationException("La edad máxima para este Tipo de Documento es 18 años.");

            var lista = _auxiliosBD.SeleccionarAuxilioBeneficiarioControlLista();
            var auxilioBeneficiarioLista = _auxiliosBD.CargarListaBeneficiarios(modelo.CodPrestacion, false);
            if (validarReglasOpcionales)
            {
                BeneficiarioReglasOpcionales(modelo, lista, auxilioBeneficiarioLista, cadenaConexion);
            }
        }

        /// <summary>
        /// Applies the relationship rules from the control list. The row whose PARENTESCO list
        /// contains the relationship code sets the age limit and whether that relationship may
        /// repeat. It also lists the relationships, at least one of which must already be
        /// registered.
        /// </summary>
        private void BeneficiarioReglasOpcionales(AuxilioBeneficiario_M_TO modelo, List<AuxilioBeneficiarioControl_MPE> controlLista, List<AuxilioBeneficiario_MPE> auxilioBeneficiarioLista, string cadenaConexion)
        {
            var info = controlLista.FirstOrDefault(x => x.PARENTESCO.Split(',').Contains(modelo.CodParentesco.ToString()));
            if (info == null) throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENAUX_CONAPL", cadenaConexion));

            if (info.EDADLIMITE != null && modelo.Edad != null && modelo.Edad > info.EDADLIMITE)
                throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENAUX_EDALIM", cadenaConexion));

            // The duplicate, repeat and required-relationship checks run only when the request
            // already has beneficiaries, so the first one registered skips them.
            if (auxilioBeneficiarioLista != null && auxilioBeneficiarioLista.Any())
            {
                if (auxilioBeneficiarioLista.Any(x => x.CODTIPODOCUMENTO == modelo.CodTipoDocumento && x.NUMDOCUMENTO == modelo.NumDocumento))
                    throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENAUX_BENREG", cadenaConexion));

                if (auxilioBeneficiarioLista.Any(x => x.CODPARENTESCO == modelo.CodParentesco) && info.REPETIBLE == "N")
                    throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENAUX_BENREP", cadenaConexion));

                string[] parentescoSplit = info.PARENTESCOLISTA.Split(',');
                var parentescoLista = parentescoSplit.Select(x => Convert.ToDecimal(x)).ToList();
                var beneficioRequeridoExiste = auxilioBeneficiarioLista.Where(x => parentescoLista.Contains(x.CODPARENTESCO)).ToList();
                if (!beneficioRequeridoExiste.Any()) throw new ApplicationException(_prestacionPrc.ObtenerMensaje("PENAUX_PARPER", cadenaConexion));
            }
        }

        public void EliminarBeneficiario(decimal codBeneficiario)
        {
            _auxiliosBD.EliminarBeneficiario(codBeneficiario);
        }

        /// <summary>
        /// Builds the withdrawal screen's texts. The top message's {TIPOPRESTACION},
        /// {NUMERORADICADO} and {CODPRESTACIONECONOMICA} placeholders are replaced, and the filing
        /// number falls back to the prestación code when it is blank.
        /// </summary>
        public Desistimiento_M_TO CargarDesistir(decimal codPrestacion)
        {
            var codEmpleado = _auxiliosBD.ObtenerCodEmpleadoXPrestacion(codPrestacion);
            var empleados = new List<decimal>();
            empleados.Add(codEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            var modelo = new Desistimiento_M_TO()
            {
                CodPrestacion = codPrestacion,
                MensajeBotton = _prestacionPrc.ObtenerMensaje("AUXDESMBOT", cadenaConexion),
                MensajeConfirmar = _prestacionPrc.ObtenerMensaje("AUXDESMCON", cadenaConexion)
            };
            var mensajeTop = _prestacionPrc.ObtenerMensaje("AUXDESMTOP", cadenaConexion);
            var datosPrestacion = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            var tipoPrestacion = _auxiliosBD.SeleccionarTipoPrestacion(datosPrestacion.CODSUBTIPOPRESTACION).TIPOPRESTACION.ToString();
            modelo.MensajeTop = mensajeTop
                .Replace("{TIPOPRESTACION}", tipoPrestacion)
                .Replace("{NUMERORADICADO}", !string.IsNullOrWhiteSpace(datosPrestacion.NUMRADICADO) ? datosPrestacion.NUMRADICADO : datosPrestacion.CODPRESTACION.ToString())
                .Replace("{CODPRESTACIONECONOMICA}", datosPrestacion.CODPRESTACION.ToString());
            return modelo;
        }

        /// <summary>
        /// Withdrawal is refused unless the current state is listed under PREAUXESTDES, the same
        /// list that sets PuedeDesistir in CargarProcesoAuxilio.
        /// </summary>
        public void Desistir(Desistimiento_M_TO modelo)
        {
            var codEmpleado = _auxiliosBD.ObtenerCodEmpleadoXPrestacion(modelo.CodPrestacion);
            var empleados = new List<decimal>();
            empleados.Add(codEmpleado);
            var codEntidad = ObtenerUltimaEntidad(empleados);
            var cadenaConexion = ObtenerCadenaConexion(Motor, codEntidad);

            var auxilio = _auxiliosBD.SeleccionarAuxilio(modelo.CodPrestacion);
            var filtroLista = ListaFiltroEstados("PREAUXESTDES", cadenaConexion);
            var puedeDesistir = filtroLista.Contains(auxilio.CODESTADOPRESTACION);
            if (!puedeDesistir) throw new ApplicationException("No puede desistir esta prestación");
            _auxiliosBD.Desistir(modelo);
        }

        public PrestacionReconocidaXAuxilio_TO CargarPrestacionReconocida(decimal codPrestacion)
        {
            return _auxiliosBD.CargarPrestacionReconocida(codPrestacion);
        }

        /// <summary>
        /// Applies a new step and state to the loaded auxilio and sets its schedule and payment
        /// message from the arguments. It throws when the auxilio or its process rows cannot be
        /// loaded.
        /// </summary>
        public void TransaccionSiguientePaso(decimal codPrestacion,
                                                    decimal codEstadoPaso,
                                                    decimal codPasoNuevo,
                                                    decimal codEstadoNuevo,
                                                    bool actualizarCronograma = false,
                                                    string cronograma = null,
                                                    bool actualizarMensajePago = false,
                                                    string mensajePago = null,
                                                    decimal? codAuxilioBeneficiario = default,
                                                    bool insertarNotificacion = false,
                                                    decimal? codActo = default,
                                                    bool asociarActoYProceso = false)
        {

            var auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);
            if (auxilio == null)
                throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");
            var procesoPrestacionLista = SeleccionarProcesosPrestacion(codPrestacion);
            if (procesoPrestacionLista == null || !procesoPrestacionLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso de la prestación {codPrestacion}");

            var proceso = procesoPrestacionLista.LastOrDefault();
            var procesoPrestacion = CargarProcesoPrestacion(codPasoNuevo, codEstadoNuevo, codEstadoPaso);

            auxilio.CODPROCESOPASO = procesoPrestacion.CODPROCESOPASO;
            var estadoAnterior = auxilio.CODESTADOPRESTACION;
            auxilio.CODESTADOPRESTACION = procesoPrestacion.CODESTADOPRESTACION;

            var auxilioAsignacionDet = new AuxilioAsignacionDet_MPE_TO();

            // Beneficiary payment states are touched only when a beneficiary is given, it is not
            // -1, and the step was not returned.
            if (!codAuxilioBeneficiario.HasValue || codAuxilioBeneficiario.Value == -1 || codEstadoPaso == (decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id) { }
            else
            {
                var codBeneficios = SeleccionarAuxilioBeneficiarioLista(codPrestacion);
                var beneficiario = codBeneficios.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario.Value);
                if (beneficiario != null)
                    beneficiario.CODESTADOPAGO = auxilio.CODESTADOPRESTACION;

                // The prestación takes the new state only once every beneficiary has it. Example:
                // new state 5 with two beneficiaries, where the given one is set to 5 and the
                // other has no payment state, so the prestación goes back to its previous state.
                if (codBeneficios.Any(x => x.CODESTADOPAGO == null || x.CODESTADOPAGO != auxilio.CODESTADOPRESTACION))
                    auxilio.CODESTADOPRESTACION = estadoAnterior;
            }

            auxilio.CRONOGRAMA = cronograma;
            auxilio.MENSAJEPAGO = mensajePago;
        }

        public List<AuxilioBeneficiario_MPE> SeleccionarAuxilioBeneficiarioLista(decimal codPrestacion)
        {
            return _auxiliosBD.SeleccionarAuxilioBeneficiarioLista(codPrestacion);
        }

        public TipoPrestacionAuxilio_MPE SeleccionarTipoPrestacion(decimal codTipoPrestacion)
        {
            return _auxiliosBD.SeleccionarTipoPrestacion(codTipoPrestacion);
        }

        public ActoNotifAuxilio_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _auxiliosBD.ObtenerNotificacionActo(codPrestacion, codActo);
        }

        public void ActualizarNotificacionActo(ActoNotifAuxilio_MPE modelo)
        {
            _auxiliosBD.ActualizarNotificacionActo(modelo);
        }

        public List<AuxilioBeneficiario_MPE> CargarListaBeneficiarios(decimal codPrestacion)
        {
            return _auxiliosBD.CargarListaBeneficiarios(codPrestacion, false);
        }


        /// <summary>
        /// Zero for the phase or the app id is passed to the BD as the default for that argument.
        /// </summary>
        public List<AuxilioDocumento_TO> CargarDocumentos(decimal codPrestacion, decimal fase = 0, decimal humanoAppId = 0)
        {
            return _auxiliosBD.CargarDocumentos(codPrestacion, fase, humanoAppId);
        }

        public PrestacionDocAuxilio_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _auxiliosBD.BuscarDocumento(codPrestacion, codTipoDocumento);
        }

        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            _auxiliosBD.EliminarDocumento(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// Records an uploaded document with both its original name and the name it was stored
        /// under.
        /// </summary>
        public void GuardarDocumento(decimal codPrestacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var documentoAuxilio = new PrestacionDocAuxilio_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _auxiliosBD.GuardarDocumento(documentoAuxilio);
        }

        public AuxilioDocumentoBase_TO CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _auxiliosBD.CargarObservacionesBase(codPrestacion, codTipoDocumento);
        }

        public List<AuxilioDocumentoObservacion_TO> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _auxiliosBD.CargarObservaciones(codPrestacion, codTipoDocumento);
        }

        /// <summary>
        /// Keeps only the text after the last dot as the extension. Example: "acta.final.pdf" for
        /// prestación 120 and type 7 gives "PRE-AUX120-TD7.pdf". A name without a dot is used whole
        /// as the extension, so "informe" gives "PRE-AUX120-TD7.informe".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacion, decimal codTipoDocumento)
        {
            var extensionArchivo = nombreActual.Split('.');
            var extension = extensionArchivo[extensionArchivo.Length - 1];
            return $"PRE-AUX{codPrestacion}-TD{codTipoDocumento}.{extension}";
        }
    }
}
