/*
 * Runs the padre cotizante requests (novedades): checking country, zone, UPC value and debt
 * capacity, creating a request with its first workflow step, validating the form data, moving
 * steps forward, cancelling, and recording monthly UPC payments. Each public "…API" method reads
 * the UsaBDFOMAG setting: with "S" it calls the local method, otherwise it posts to a remote API
 * and blocks until the reply arrives. Database work goes through the PadreCotizanteBD held in a
 * field, plus short-lived NovedadPrc, AfiliadoPrc and NovedadDocumentoPrc instances built on the
 * same Motor. A form save first runs ValidarPadreCotizanteDatos, a chain of checks where the first
 * failure throws ApplicationException with its message. It then calls TransaccionSiguientePaso,
 * which asks SeleccionarProcesoAccion for the novedad's next state and step.
 */
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
using MensualidadPago_M = FendaNo.Modelo.FM.MensualidadPago_M;
using MensualidadPago_MFM = FendaNo.Modelo.FM.MensualidadPago_MFM;
using NovedadPadreCotizante_MFM = FendaNo.Modelo.FM.NovedadPadreCotizante_MFM;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using PadreCotizanteViewModel = FendaNo.Modelo.FM.PadreCotizanteViewModel;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using RespuestaPadreCotizante_M = FendaNo.Modelo.FM.RespuestaPadreCotizante_M;
using TieneCapacidadEndeudamiento = FendaNo.Modelo.FM.TieneCapacidadEndeudamiento;
using ValoresXCiudad_M = FendaNo.Modelo.FM.ValoresXCiudad_M;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Business layer for padre cotizante requests, built on the Motor connection passed to
    /// BasePrc. An instance owns a PadreCotizanteBD until it is disposed, so it should be used
    /// inside a using block and not touched after Dispose.
    /// </summary>
    public class PadreCotizantePrc : BasePrc
    {
        /// <summary>
        /// Data-access object created in the constructor and shared by almost every method; Dispose
        /// sets it to null, so any later call that reaches it throws.
        /// </summary>
        private PadreCotizanteBD _padreCotizanteBD;
        /// <summary>
        /// Remote-API connection built once per instance; only the "…API" methods use it, when
        /// UsaBDFOMAG is not "S".
        /// </summary>
        private Conexion_MH _conexionApi;

        /// <summary>
        /// Builds both dependencies from the same Motor, so local queries and the API connection
        /// come from the same engine instance the caller supplied.
        /// </summary>
        public PadreCotizantePrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _padreCotizanteBD = new PadreCotizanteBD(Motor);
            _conexionApi = ClienteApiGALBEDEX.ConexionApi(Motor);
        }

        /// <summary>
        /// Disposes the data-access object only on an explicit Dispose (not from a finalizer), but
        /// drops the reference in both cases before letting BasePrc release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _padreCotizanteBD.Dispose();
            _padreCotizanteBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the zone, UPC value and debt-capacity result for a residence city. The person's
        /// age may go up by one before the UPC lookup, and the capacity check then compares the
        /// employee's available amount against that UPC.
        /// </summary>
        public ValoresXCiudad_M ObtenerValoresXCiudad(decimal codEmpleado, decimal codCiudad, DateTime fechaNacimiento, decimal edad)
        {
            var valoresXCiudad_M = new ValoresXCiudad_M();

            // A country that is not blank and does not contain "COLOMBIA" marks the result invalid
            // with a message. A blank country name falls to the valid branch. Either way the zone
            // and UPC are still filled in below.
            var pais = _padreCotizanteBD.TraerPaisXCiudad(codCiudad);
            if (!pais.Contains("COLOMBIA") && !String.IsNullOrWhiteSpace(pais))
            {
                valoresXCiudad_M.EsValido = 0;
                valoresXCiudad_M.Mensaje = "Los campos Zona y UPC son obligatorios y solo se actualizan si la Ciudad Residencia es del Territorio Nacional.";
            }
            else
            {
                valoresXCiudad_M.EsValido = 1;
                valoresXCiudad_M.Mensaje = "";
            }
            // From the 6th of the month on, the UPC is priced for next month. If next month is the
            // birth month, the age is raised by one. Example: on the 10th of March, next month is
            // April, so a person born in April with edad 59 is priced as 60. On the 5th nothing
            // changes.
            if (DateTime.Now.Day >= 6)
            {
                DateTime fechaConsultada = DateTime.Now;
                fechaConsultada = fechaConsultada.AddMonths(1);
                if (fechaConsultada.Month == fechaNacimiento.Month)
                {
                    edad = edad + 1;
                }
            }
            
            valoresXCiudad_M.ZonaCiudad = _padreCotizanteBD.ObtenerZonaCiudad(codCiudad);
            // When the city has no zone row, zone code 0 is sent to the UPC lookup instead of
            // failing here; ValidarDatosBasicos later rejects a null ZonaCiudad.
            valoresXCiudad_M.ValorUPC = _padreCotizanteBD.ObtenerValorUPC(edad, valoresXCiudad_M.ZonaCiudad?.CODZONACIUDAD ?? 0);
            // Capacity is checked for codEmpleado, which ValidarDatosBasicos replaces with the new
            // contributor's document number for a traslado.
            valoresXCiudad_M.TieneCapacidadEndeudamiento = TieneCapacidadEndeudamiento(codEmpleado, valoresXCiudad_M.ValorUPC);

            return valoresXCiudad_M;
        }

        /// <summary>
        /// Reads the employee's available amount (ValorDispo) and sets TieneCapacidad when it is at
        /// least the UPC. Equality counts as enough: a ValorDispo of 100000 against a UPC of 100000
        /// gives true, and 99999 gives false.
        /// </summary>
        public TieneCapacidadEndeudamiento TieneCapacidadEndeudamiento(decimal codEmpleado, decimal valorUPC)
        {
            var tieneCapacidadEndeudamiento = new TieneCapacidadEndeudamiento();
            tieneCapacidadEndeudamiento.ValorDispo = _padreCotizanteBD.ObtenerValorDISPO(codEmpleado);
            tieneCapacidadEndeudamiento.TieneCapacidad = tieneCapacidadEndeudamiento.ValorDispo >= valorUPC;

            return tieneCapacidadEndeudamiento;
        }

        /// <summary>
        /// Fills the Procesos list of the filter model from document type, document number and
        /// novedad type, and returns the same instance it received.
        /// </summary>
        public ProcesoNovedadFiltroViewModel CargarProcesoNovedadFiltro(ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
            procesoNovedadFiltro.Procesos = _padreCotizanteBD.CargarProcesoNovedadFiltro(procesoNovedadFiltro.CodTipoDocumento, procesoNovedadFiltro.NumeroDocumento, procesoNovedadFiltro.CodTipoNovedad);

            return procesoNovedadFiltro;
        }

        /// <summary>
        /// Returns the stored affiliation data for a novedad, either locally or from the remote
        /// API, depending on UsaBDFOMAG.
        /// </summary>
        public PadreCotizanteViewModel ConsultarAfiliacionPadreCotizanteAPI(decimal codigoNovedad)
        {
            // Only the exact value "S" selects the local database path. A missing setting or any
            // other value goes to the remote API.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return ConsultarAfiliacionPadreCotizante(codigoNovedad);
            else
            {
                var url = ConfigurationManager.AppSettings["ApiFMUrl"];
                var uri = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioAfiliacionFiltro"];
                PadreCotizanteViewModel respuesta = null;
                // Runs the async API call on a thread-pool thread and blocks until it completes,
                // so this method stays synchronous and the awaited continuation does not need the
                // caller's context. The novedad code is posted as the body.
                Task.Run(async () =>
                {
                    respuesta = await ClienteApiGALBEDEX.ConsumirApiFM<PadreCotizanteViewModel, decimal>(Motor, _conexionApi, MetodosHttpEnum.Post, codigoNovedad, url, uri);
                }).GetAwaiter()
                  .GetResult();

                return respuesta;
            }
        }
        /// <summary>
        /// Builds the form model from the stored novedad: it copies the fields, adds zone, UPC and
        /// authorization flags from related tables, adds rejection and return reasons, and loads
        /// every explanatory text from MENSAJE_TPE. CODTIPOAFILIADO.Value requires the novedad to
        /// have an affiliate type.
        /// </summary>
        public PadreCotizanteViewModel ConsultarAfiliacionPadreCotizante(decimal codNovedad)
        {
            using (var novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(codNovedad);
                var resultado = new PadreCotizanteViewModel
                {
                    CODNOVEDAD = novedad.CODNOVEDAD,
                    TIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                    TELEFONO = novedad.TELEFONO,
                    TELEFONOCELULAR = novedad.CELULAR,
                    VERIFICATELEFONOCELULAR = novedad.CELULAR,
                    DIRECCIONCOMPLETA = novedad.DIRECCION,
                    GRUPOSANGUINEO = novedad.GRUPOSANGUINEO,
                    EMAIL = novedad.EMAIL,
                    NOMBRE1 = novedad.NOMBRE1,
                    NOMBRE2 = novedad.NOMBRE2,
                    APELLIDO1 = novedad.APELLIDO1,
                    APELLIDO2 = novedad.APELLIDO2,
                    CODSEXO = novedad.CODSEXO,
                    FALLOJUDICIAL = novedad.FALLOJUDICIAL,
                    NUMEROFALLO = novedad.NUMEROFALLO,
                    FECHAFALLO = novedad.FECHAFALLO,
                    FECHAFINAL = novedad.FECHAFINAL,
                    FECHAINICIAL = novedad.FECHAINICIAL,
                    CODTIPOFALLO = novedad.CODTIPOFALLO,
                    CODTERCERO = novedad.CODTERCERO,
                    VERIFICAEMAIL = novedad.EMAIL,
                    CODTIPONOVEDAD = novedad.CODTIPONOVEDAD,
                    NUEVONUMERODOCUMENTO = novedad.NUEVONUMERODOCUMENTO,
                    NUEVOTIPODOCUMENTO = novedad.NUEVOCODTIPODOCUMENTO,
                    NUEVOCODTIPOAFILIADO = novedad.NUEVOCODTIPOAFILIADO,
                    CODTIPOAFILIADO = novedad.CODTIPOAFILIADO.Value,

                };
                // Nullable columns are copied only when they have a value, so a missing one leaves
                // the model's default instead of overwriting it.
                if (novedad.FECHANACIMIENTO != null) resultado.FECHANACIMIENTO = novedad.FECHANACIMIENTO ?? new DateTime();
                if (novedad.CODCIUDADNACIMIENTO != null) resultado.CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO ?? 0;
                if (novedad.CODPARENTESCO != null) resultado.CODPARENTESCO = novedad.CODPARENTESCO ?? 0;
                if (novedad.CODCIUDADRESIDENCIA != null) resultado.CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA ?? 0;
                if (novedad.CODESTADOCIVIL != null) resultado.ESTADOCIVIL = novedad.CODESTADOCIVIL ?? 0;
                if (novedad.CODTIPODISCAPACIDAD != null) resultado.CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD ?? 0;
                if (novedad.CODGRADODISCAPACIDAD != null) resultado.CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD ?? 0;


                // Normalises the court-ruling fields after the initializer: blank ruling text or
                // number becomes "", and a null CODTERCERO becomes 0.
                resultado.FALLOJUDICIAL = !String.IsNullOrWhiteSpace(novedad.FALLOJUDICIAL) ? novedad.FALLOJUDICIAL : "";
                resultado.CODTIPOFALLO = novedad.CODTIPOFALLO != 0 ? novedad.CODTIPOFALLO : 0;
                resultado.NUMEROFALLO = !String.IsNullOrWhiteSpace(novedad.NUMEROFALLO) ? novedad.NUMEROFALLO : "";
                resultado.FECHAFALLO = novedad.FECHAFALLO != null ? novedad.FECHAFALLO : null;
                resultado.FECHAINICIAL = novedad.FECHAINICIAL != null ? novedad.FECHAINICIAL : null;
                resultado.FECHAFINAL = novedad.FECHAFINAL != null ? novedad.FECHAFINAL : null;
                resultado.CODTERCERO = novedad.CODTERCERO != null ? novedad.CODTERCERO : 0;

                // A missing residence city is looked up as code 0. CODZONA and ZONA are set only
                // when a zone row comes back, and CODZONA holds the code as text.
                var ciudad = _padreCotizanteBD.ObtenerZonaCiudad(novedad.CODCIUDADRESIDENCIA ?? 0);
                if (ciudad != null)
                {
                    resultado.CODZONA = ciudad.CODZONACIUDAD.ToString();
                    resultado.ZONA = ciudad.ZONACIUDAD;
                }

                // The UPC and authorization flags live in a separate padre cotizante row. If that
                // row does not exist yet, the model keeps its defaults.
                var novedadPadreCotizante = _padreCotizanteBD.SeleccionarNovedadPadreCotizante(codNovedad);

                if (novedadPadreCotizante != null)
                {
                    resultado.VALORUPC = novedadPadreCotizante.VALORUPC;
                    // Stored flags are "S"/"N" strings. Only an exact "S" becomes true, so null,
                    // "N" or lowercase "s" all read as false.
                    resultado.AUTORIZAVALORUPC = (novedadPadreCotizante.AUTORIZAVALORUPC == "S" ? true : false);
                    resultado.AUTORIZADESCUENTONOMINA = (novedadPadreCotizante.AUTORIZADESCUENTONOMINA == "S" ? true : false);
                    resultado.AUTORIZAPAGODIRECTO = (novedadPadreCotizante.AUTORIZAPAGODIRECTO == "S" ? true : false);
                    resultado.AUTORIZANOTIFICACION = (novedadPadreCotizante.AUTORIZANOTIFICACION == "S" ? true : false);
                    resultado.DECLAROINFORMACION = (novedadPadreCotizante.DECLAROINFORMACION == "S" ? true : false);
                }

                // HABILITARRESPUESTA starts false and becomes true if the novedad has either a
                // rejection reason or a return reason, so the form shows the entity's answer only
                // when there is one.
                resultado.HABILITARRESPUESTA = false;
                resultado.CODMOTIVORETIRO = novedad.CODMOTIVORETIROBENEFICIARIO;
                resultado.FECHAEFECTIVARETIRO = novedad.FECHAEFECTIVARETIRO;

                // A rejection code brings its catalogue description from ObtenerRechazo and the
                // free text written with it.
                if (novedad.CODMOTIVO != null)
                {
                    resultado.HABILITARRESPUESTA = true;
                    resultado.CODMOTIVORECHAZO = novedad.CODMOTIVO ?? 0;
                    resultado.MOTIVORECHAZO = _padreCotizanteBD.ObtenerRechazo(novedad.CODMOTIVO ?? 0);
                    resultado.TXTMOTIVORECHAZO = novedad.MOTIVODESCRIPCION;
                }

                // A return (devolución) is handled like a rejection, with its own catalogue lookup
                // and text. Both blocks can fire, and then both sets of fields are filled.
                if (novedad.CODMOTIVODEVOLUCION != null)
                {
                    resultado.HABILITARRESPUESTA = true;
                    resultado.CODMOTIVODEVOLUCION = novedad.CODMOTIVODEVOLUCION ?? 0;
                    resultado.MOTIVODEVOLUCION = _padreCotizanteBD.ObtenerDevolucion(novedad.CODMOTIVODEVOLUCION ?? 0);
                    resultado.TXTMOTIVODEVOLUCION = novedad.MOTIVODEVOLUCIONDESCRIPCION;
                }

                // Each text shown next to a form checkbox or notice is read from MENSAJE_TPE by
                // its message code, one query per text, so editing these messages needs no code
                // change.
                resultado.INFORMACIONUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIU"), "Configurar mensaje").ToString();
                resultado.AUTORIZAVALORUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAU"), "Configurar mensaje").ToString();
                resultado.INFORMACIONCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIC"), "Configurar mensaje").ToString();
                resultado.AUTORIZADESCUENTONOMINATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAD"), "Configurar mensaje").ToString();
                resultado.AUTORIZAPAGODIRECTOTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAP"), "Configurar mensaje").ToString();
                resultado.AUTORIZANOTIFICACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAN"), "Configurar mensaje").ToString();
                resultado.DECLAROINFORMACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCDI"), "Configurar mensaje").ToString();
                resultado.MENSAJERETIROANTICIPADO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("MSGRETIROANT"), "Configurar mensaje").ToString();

                return resultado;
            }
        }

        /// <summary>
        /// Creates a new request, locally or through the remote API as UsaBDFOMAG selects. The
        /// remote path returns whatever object the API sends back.
        /// </summary>
        public object CrearProcesoNovedadAPI(CrearViewModel crearViewModel)
        {
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return CrearProcesoNovedad(crearViewModel);
            else
            {
                var url = ConfigurationManager.AppSettings["ApiFMUrl"];
                var uri = ConfigurationManager.AppSettings["ApiFMUriProcesoNovedadCrear"];
                object codNovedad = null;
                Task.Run(async () =>
                {
                    codNovedad = await ClienteApiGALBEDEX.ConsumirApiFM<object, CrearViewModel>(Motor, _conexionApi, MetodosHttpEnum.Post, crearViewModel, url, uri);
                }).GetAwaiter()
                  .GetResult();

                return codNovedad;
            }
        }

        /// <summary>
        /// Validates that the request may be created, finds the first step of the workflow for the
        /// novedad type, looks up the requester's name and stores the novedad with that first step.
        /// It returns the new novedad code.
        /// </summary>
        public object CrearProcesoNovedad(CrearViewModel crearViewModel)
        {
            // Throws before anything is written if the employee is not in GALBEDEX or already has
            // an unhandled request of this type.
            ValidarCrearProcesoNovedad(crearViewModel);

            var procesoPasos = SeleccionarProcesoPasos(crearViewModel.CodTipoNovedad);
            // The initial step is the one with the lowest ORDEN. SeleccionarProcesoPasos has
            // already thrown when the list is empty.
            var codProcesoPasoInicial = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASO;

                var codSolicitante = crearViewModel.CodEmpleado.Value;
                // CodEmpleado must have a value here, because .Value is read both for the
                // requester code and for the name lookup in Empleado_VIPP.
                var solicitante = Motor.LeerEscalar(string.Format("SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {0}", crearViewModel.CodEmpleado.Value), "ND").ToString();
                var codNovedad = CrearNovedad(crearViewModel.CodTipoNovedad, crearViewModel.CodTipoDocumento, crearViewModel.NumeroDocumento, crearViewModel.CodEntidad, crearViewModel.CodEmpleado, codProcesoPasoInicial, codSolicitante, solicitante);

            return codNovedad;
        }

        /// <summary>
        /// Returns true or throws ApplicationException; callers rely on the exception, not on a
        /// false result.
        /// </summary>
        public bool ValidarCrearProcesoNovedad(CrearViewModel crearViewModel)
        {
            bool esEmpleadoGALBEDEX = _padreCotizanteBD.EstaEnGALBEDEX(crearViewModel.CodEmpleado ?? 0);

            // An employee not found in GALBEDEX may only request novedad type 107; any other type
            // is refused. A null CodEmpleado is checked as 0.
            if (!esEmpleadoGALBEDEX && crearViewModel.CodTipoNovedad != 107) throw new ApplicationException("El funcionario debe estar activo para solicitar este tipo de Novedad");

            // Blocks a second request of the same type while an earlier one for this employee is
            // still in the state ExisteNovedadPadreCotizanteVacia looks for.
            bool existeNovedadPadreCotizanteVacia = _padreCotizanteBD.ExisteNovedadPadreCotizanteVacia(crearViewModel.CodEmpleado ?? 0, crearViewModel.CodTipoNovedad);

            if (existeNovedadPadreCotizanteVacia) throw new ApplicationException("Para este tipo de novedad, ya existe una novedad registrada sin gestionar");

            return true;
        }
        /// <summary>
        /// Builds the step timeline for one request. Steps already recorded come first, in the
        /// order they were created. Steps of the workflow that have not been reached yet follow, in
        /// their configured ORDEN.
        /// </summary>
        public ProcesoNovedadViewModel CargarProcesoNovedad(ProcesoNovedadViewModel procesoNovedad)
        {
            Novedad_MFM novedad;
            using (var novedadPrc = new NovedadPrc(Motor))
            {
                novedad = novedadPrc.Seleccionar(procesoNovedad.CodNovedad);
                procesoNovedad.InformacionGeneral = novedadPrc.CargarInformacionGeneral(procesoNovedad.CodNovedad);
            }

            // Throws when the novedad type has no workflow, so a request without a configured
            // process cannot be displayed.
            var procesoPasos = SeleccionarProcesoPasos(novedad.CODTIPONOVEDAD);

            // History rows are sorted by CODPROCESONOVEDAD, that is by creation order. Each row is
            // matched to its workflow definition for name, responsible, role and URL.
            var procesosNovedad = SeleccionarProcesosNovedad(novedad.CODNOVEDAD).OrderBy(x => x.CODPROCESONOVEDAD);

            var procesoPasosMD = new List<ProcesoPasoMD>();
            // Recorded steps are marked Existe and carry their own state and the user who last
            // changed them. A history row whose step is no longer in the workflow has no
            // definition to match.
            foreach (var item in procesosNovedad.OrderBy(x => x.CODPROCESONOVEDAD))
            {
                var paso = procesoPasos.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                procesoPasosMD.Add(new ProcesoPasoMD
                {
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = paso.PROCESOPASO,
                    Descripcion = paso.DESCRIPCION,
                    CodResponsable = paso.CODRESPONSABLE,
                    Rol = paso.ROL,
                    Usuario = item.USUARIOMODIFICACION,
                    CodTipoPaso = paso.CODTIPOPASO,
                    UrlPaso = paso.URLPASO,
                    Existe = true,
                    CodProcesoNovedad = item.CODPROCESONOVEDAD,
                    CodEstadoPaso = item.CODESTADOPASO
                });
            }

            // The highest recorded step code marks how far the request has gone. At least one
            // history row is expected, which CrearNovedad provides by storing the first step.
            var ultimoPasoExistente = procesosNovedad.OrderBy(x => x.CODPROCESOPASO).LastOrDefault();

            // Pending steps are those whose code is greater than the furthest recorded one, so
            // step codes must rise along the workflow. Example: workflow steps 10, 11 and 12 with
            // history 10 and 11 add only 12 as pending.
            if (procesoPasos.Any(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                foreach (var item in procesoPasos.Where(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO).OrderBy(x => x.ORDEN))
                {
                    procesoPasosMD.Add(new ProcesoPasoMD
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = item.PROCESOPASO,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLE,
                        Rol = item.ROL,
                        Usuario = item.USUARIO,
                        CodTipoPaso = item.CODTIPOPASO,
                        UrlPaso = item.URLPASO
                    });
                }
            }

            procesoNovedad.ProcesoPasos = procesoPasosMD;

            return procesoNovedad;
        }

        /// <summary>
        /// Resolves the workflow for a novedad type and returns its step definitions. It throws the
        /// same message when the type has no process (code 0) and when the process has no steps.
        /// </summary>
        public List<ProcesoPaso_MFM> SeleccionarProcesoPasos(decimal codTipoNovedad)
        {
            var codProceso = _padreCotizanteBD.SeleccionarCodProceso(codTipoNovedad);

            if (codProceso == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            var procesoPasos = _padreCotizanteBD.SeleccionarProcesoPasos(codProceso);

            if (procesoPasos == null || procesoPasos.Count == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            return procesoPasos;
        }

        public List<ProcesoNovedad_MFM> SeleccionarProcesosNovedad(decimal codNovedad)
        {
            return _padreCotizanteBD.SeleccionarProcesosNovedad(codNovedad);
        }

        /// <summary>
        /// Creates the novedad in state Creada with the current time as request date, fixed
        /// trámite, requester-type and affiliate-type codes, and its first step in state
        /// EnCumplimiento. Both records go to the data layer in one call, which returns the new
        /// code.
        /// </summary>
        public decimal CrearNovedad(decimal codTipoNovedad, decimal codTipoDocumento, string numeroDocumento, decimal codEntidad, decimal? codEmpleado, decimal codProcesoPasoInicial, decimal codSolicitante, string solicitante)
        {
            var novedad = new Novedad_MFM
            {
                CODTIPONOVEDAD = codTipoNovedad,
                CODTIPODOCUMENTOREF = codTipoDocumento,
                NUMERODOCUMENTOREF = numeroDocumento,
                CODENTIDAD = codEntidad,
                CODEMPLEADO = codEmpleado,
                FECHASOLICITUD = DateTime.Now,
                CODESTADONOVEDAD = (decimal)Modelo.EnumNovedadEstado.Creada,
                CODSOLICITANTE = codSolicitante,
                SOLICITANTE = solicitante,
                CODESTADOTRAMITE = 1,
                CODTIPOSOLICITANTE = 1,
                CODTIPOAFILIADO = 3             
            };

            // No CODNOVEDAD is set on the first step here; CrearNovedad in the data layer receives
            // both objects together, which lets it link the step to the novedad it creates.
            var procesoNovedad = new ProcesoNovedad_MFM
            {
                CODPROCESOPASO = codProcesoPasoInicial,
                CODESTADOPASO = (decimal)Modelo.EnumPadreCotizanteEstadoPaso.EnCumplimiento

            };

            var codNovedad = _padreCotizanteBD.CrearNovedad(novedad, procesoNovedad);

            return codNovedad;
        }

        public ProcesoNovedad_MFM SeleccionarProceso(decimal codProcesoNovedad)
        {
            return _padreCotizanteBD.SeleccionarProceso(codProcesoNovedad);
        }

        public Novedad_MFM SeleccionarNovedad(decimal codNovedad)
        {
            return _padreCotizanteBD.SeleccionarNovedad(codNovedad);
        }

        /// <summary>
        /// Prepares the form for a workflow step. The novedad state decides whether the stored data
        /// is loaded (MOSTRARDATOS true) or an empty form with only the texts is returned. OP is
        /// compared with the encrypted word EDITAR or CONSULTAR to set ESEDITAR, and the phase is
        /// worked out from the step and states.
        /// </summary>
        public PadreCotizanteViewModel CargarBeneficiarioPadreCotizante(decimal codProcesoNovedad, string OP)
        {
            var beneficiario = new PadreCotizanteViewModel();
            var procesoNovedad = SeleccionarProceso(codProcesoNovedad);
            using (var novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(procesoNovedad.CODNOVEDAD);
                // A request returned by the entity is reloaded with every authorization cleared,
                // so the user must tick them again before resubmitting.
                if (novedad.CODESTADONOVEDAD == (decimal)Modelo.EnumNovedadEstado.DevueltaPorEntidad)
                {
                    beneficiario = ConsultarAfiliacionPadreCotizante(procesoNovedad.CODNOVEDAD);
                    beneficiario.AUTORIZAVALORUPC = false;
                    beneficiario.AUTORIZADESCUENTONOMINA = false;
                    beneficiario.AUTORIZAPAGODIRECTO = false;
                    beneficiario.AUTORIZANOTIFICACION = false;
                    beneficiario.DECLAROINFORMACION = false;
                    beneficiario.MOSTRARDATOS = true;
                    // ESEDITAR is true only when OP equals the encrypted form of "EDITAR". In the
                    // Aprobada, EnValidacion, EnProcesamiento and closed-rejection branches it is
                    // compared against "CONSULTAR" instead.
                    beneficiario.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
                else if (novedad.CODESTADONOVEDAD == (decimal)Modelo.EnumNovedadEstado.Aprobada)
                {
                    beneficiario = ConsultarAfiliacionPadreCotizante(procesoNovedad.CODNOVEDAD);
                    beneficiario.MOSTRARDATOS = true;
                    beneficiario.ESEDITAR = Motor.Seguridad.Encriptar("CONSULTAR") == OP;
                }
                else if (novedad.CODESTADONOVEDAD == (decimal)Modelo.EnumNovedadEstado.EnValidacion)
                {
                    beneficiario = ConsultarAfiliacionPadreCotizante(procesoNovedad.CODNOVEDAD);
                    beneficiario.MOSTRARDATOS = true;
                    beneficiario.ESEDITAR = Motor.Seguridad.Encriptar("CONSULTAR") == OP;
                }
                else if (novedad.CODESTADONOVEDAD == (decimal)Modelo.EnumNovedadEstado.EnProcesamiento)
                {
                    beneficiario = ConsultarAfiliacionPadreCotizante(procesoNovedad.CODNOVEDAD);
                    beneficiario.MOSTRARDATOS = true;
                    beneficiario.ESEDITAR = Motor.Seguridad.Encriptar("CONSULTAR") == OP;
                }
                else if (novedad.CODESTADONOVEDAD == (decimal)Modelo.EnumNovedadEstado.RechazadaAntes && procesoNovedad.CODESTADOPASO == (decimal)Modelo.EnumPadreCotizanteEstadoPaso.Cerrado)
                {
                    beneficiario = ConsultarAfiliacionPadreCotizante(procesoNovedad.CODNOVEDAD);
                    beneficiario.MOSTRARDATOS = true;
                    beneficiario.ESEDITAR = Motor.Seguridad.Encriptar("CONSULTAR") == OP;
                }
                else
                {
                    // Any other state, including RechazadaAntes with a step that is not Cerrado,
                    // gets a blank form with only identifiers and texts. This list of texts has no
                    // MSGRETIROANT message.
                    beneficiario.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                    beneficiario.CODPROCESONOVEDAD = codProcesoNovedad;
                    beneficiario.INFORMACIONUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIU"), "Configurar mensaje").ToString();
                    beneficiario.AUTORIZAVALORUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAU"), "Configurar mensaje").ToString();
                    beneficiario.INFORMACIONCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIC"), "Configurar mensaje").ToString();
                    beneficiario.AUTORIZADESCUENTONOMINATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAD"), "Configurar mensaje").ToString();
                    beneficiario.AUTORIZAPAGODIRECTOTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAP"), "Configurar mensaje").ToString();
                    beneficiario.AUTORIZANOTIFICACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAN"), "Configurar mensaje").ToString();
                    beneficiario.DECLAROINFORMACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCDI"), "Configurar mensaje").ToString();
                    beneficiario.MOSTRARDATOS = false;
                    beneficiario.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;
                }
                // These fields are set after the branch in every case, so even the blank form
                // knows its phase, state, novedad type and affiliate type. CODTIPOAFILIADO.Value
                // requires the stored novedad to have one.
                beneficiario.FASE = ObtenerFasePadreCotizante(procesoNovedad.CODPROCESOPASO, procesoNovedad.CODESTADOPASO, novedad.CODESTADONOVEDAD);
                beneficiario.CODESTADONOVEDAD = novedad.CODESTADONOVEDAD;
                beneficiario.CODTIPONOVEDAD = novedad.CODTIPONOVEDAD;
                beneficiario.FECHAEFECTIVARETIRO = novedad.FECHAEFECTIVARETIRO;
                beneficiario.CODMOTIVORETIRO = novedad.CODMOTIVORETIROBENEFICIARIO;
                beneficiario.NUEVOCODTIPOAFILIADO = novedad.NUEVOCODTIPOAFILIADO;
                beneficiario.CODTIPOAFILIADO = novedad.CODTIPOAFILIADO.Value;
            }

            return beneficiario;
        }

        /// <summary>
        /// Maps step and states to the form phase used by AfiliacionBeneficiarioPadreCotizante: 1
        /// data entry, 2 and 3 document stages, 0 anything else. All three phases require one of
        /// the three data-registration steps.
        /// </summary>
        private decimal ObtenerFasePadreCotizante(decimal codProcesoPaso, decimal codEstadoPaso, decimal codEstadoNovedad)
        {
            // Phase 1: the step is EnCumplimiento and the novedad is Creada or DevueltaPorEntidad.
            // This test runs first, so a returned novedad with an EnCumplimiento step gets 1 even
            // though it also meets the phase 2 conditions.
            if ((decimal)Modelo.EnumPadreCotizantePaso.RegistrarDatosCompletar == codProcesoPaso || (decimal)Modelo.EnumPadreCotizantePaso.RegistrarDatosDevueltos == codProcesoPaso || (decimal)Modelo.EnumPadreCotizantePaso.ValidarDatosFaltantes == codProcesoPaso)
                if ((decimal)Modelo.EnumPadreCotizanteEstadoPaso.EnCumplimiento == codEstadoPaso)
                    if (codEstadoNovedad == (decimal)Modelo.EnumNovedadEstado.Creada || codEstadoNovedad == (decimal)Modelo.EnumNovedadEstado.DevueltaPorEntidad)
                        return 1;
            // Phase 2: step EnCumplimiento or Aprobado with the novedad Aprobada, EnValidacion or
            // DevueltaPorEntidad. Reaching it with DevueltaPorEntidad therefore needs an Aprobado
            // step.
            if ((decimal)Modelo.EnumPadreCotizantePaso.RegistrarDatosCompletar == codProcesoPaso || (decimal)Modelo.EnumPadreCotizantePaso.ValidarDatosFaltantes == codProcesoPaso || (decimal)Modelo.EnumPadreCotizantePaso.RegistrarDatosDevueltos == codProcesoPaso)
                if ((decimal)Modelo.EnumPadreCotizanteEstadoPaso.EnCumplimiento == codEstadoPaso || (decimal)Modelo.EnumPadreCotizanteEstadoPaso.Aprobado == codEstadoPaso)
                    if (codEstadoNovedad == (decimal)Modelo.EnumNovedadEstado.Aprobada || codEstadoNovedad == (decimal)Modelo.EnumNovedadEstado.EnValidacion || codEstadoNovedad == (decimal)Modelo.EnumNovedadEstado.DevueltaPorEntidad)
                        return 2;
            // Phase 3: the step is Cerrado and the novedad is EnProcesamiento or RechazadaAntes.
            // Every other combination falls through to 0, which
            // AfiliacionBeneficiarioPadreCotizante rejects.
            if ((decimal)Modelo.EnumPadreCotizantePaso.RegistrarDatosCompletar == codProcesoPaso || (decimal)Modelo.EnumPadreCotizantePaso.ValidarDatosFaltantes == codProcesoPaso || (decimal)Modelo.EnumPadreCotizantePaso.RegistrarDatosDevueltos == codProcesoPaso)
                if ((decimal)Modelo.EnumPadreCotizanteEstadoPaso.Cerrado == codEstadoPaso)
                    if (codEstadoNovedad == (decimal)Modelo.EnumNovedadEstado.EnProcesamiento || codEstadoNovedad == (decimal)Modelo.EnumNovedadEstado.RechazadaAntes)
                        return 3;
            return 0;
        }

        /// <summary>
        /// Saves an affiliation form step. With UsaBDFOMAG "S" it delegates to the local method
        /// below.
        /// </summary>
        public bool AfiliacionBeneficiarioPadreCotizanteAPI(PadreCotizanteViewModel beneficiarioViewModel)
        {
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return AfiliacionBeneficiarioPadreCotizante(beneficiarioViewModel);
            else
            {
                var url = ConfigurationManager.AppSettings["ApiFMUrl"];
                var uri = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioAfiliacion"];

                var respuesta = false;

                return respuesta;
            }
        }
        /// <summary>
        /// Acts by phase. Phase 1 validates everything and saves the personal and authorization
        /// data while completing the step. Phases 2 and 3 only check that required documents are
        /// uploaded before completing the step. Any other phase throws. It returns true or throws.
        /// </summary>
        public bool AfiliacionBeneficiarioPadreCotizante(PadreCotizanteViewModel beneficiarioViewModel)
        {
            if (beneficiarioViewModel.FASE == 1)
            {
                // Any failing validation throws here, before the novedad object is built, so
                // nothing is saved for invalid data.
                ValidarPadreCotizanteDatos(beneficiarioViewModel);

                var novedad = new Novedad_MFM
                {
                    CODTIPOAFILIADO = beneficiarioViewModel.CODTIPOAFILIADO,
                    CODNOVEDAD = beneficiarioViewModel.CODNOVEDAD,
                    CODESTADONOVEDAD = beneficiarioViewModel.CODESTADONOVEDAD,
                    CODPARENTESCO = beneficiarioViewModel.CODPARENTESCO,
                    CODTIPODOCUMENTO = beneficiarioViewModel.TIPODOCUMENTO,
                    NUMERODOCUMENTO = beneficiarioViewModel.NUMERODOCUMENTO,
                    FECHANACIMIENTO = beneficiarioViewModel.FECHANACIMIENTO,
                    CODCIUDADNACIMIENTO = beneficiarioViewModel.CODCIUDADNACIMIENTO,
                    NOMBRE1 = beneficiarioViewModel.NOMBRE1.ToUpper(),
                    NOMBRE2 = string.IsNullOrWhiteSpace(beneficiarioViewModel.NOMBRE2) ? "" : beneficiarioViewModel.NOMBRE2.ToUpper(),
                    APELLIDO1 = beneficiarioViewModel.APELLIDO1.ToUpper(),
                    APELLIDO2 = string.IsNullOrWhiteSpace(beneficiarioViewModel.APELLIDO2) ? "" : beneficiarioViewModel.APELLIDO2.ToUpper(),
                    CODSEXO = beneficiarioViewModel.CODSEXO,
                    GRUPOSANGUINEO = beneficiarioViewModel.GRUPOSANGUINEO,
                    CODESTADOCIVIL = beneficiarioViewModel.ESTADOCIVIL,
                    CELULAR = beneficiarioViewModel.TELEFONOCELULAR,
                    TELEFONO = beneficiarioViewModel.TELEFONO,
                    EMAIL = beneficiarioViewModel.EMAIL,
                    CODTIPODISCAPACIDAD = beneficiarioViewModel.CODTIPODISCAPACIDAD,
                    CODGRADODISCAPACIDAD = beneficiarioViewModel.CODGRADODISCAPACIDAD,

                    CODMOTIVORETIROBENEFICIARIO = beneficiarioViewModel.CODMOTIVORETIRO ?? 0,
                    FECHAEFECTIVARETIRO = beneficiarioViewModel.FECHAEFECTIVARETIRO ?? null,

                    CODCIUDADRESIDENCIA = beneficiarioViewModel.CODCIUDADRESIDENCIA,
                    DIRECCION = beneficiarioViewModel.DIRECCIONCOMPLETA,
                    FALLOJUDICIAL = beneficiarioViewModel.FALLOJUDICIAL,
                    CODTIPOFALLO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.CODTIPOFALLO : 0,
                    NUMEROFALLO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.NUMEROFALLO : null,
                    FECHAFALLO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.FECHAFALLO : null,
                    FECHAINICIAL = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.FECHAINICIAL : null,
                    FECHAFINAL = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.FECHAFINAL : null,
                    CODTERCERO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.CODTERCERO : null,
                    ORDENPRIORIDAD = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) && beneficiarioViewModel.FALLOJUDICIAL == "S" ? 1 : 5,
                    NUEVOCODTIPOAFILIADO = beneficiarioViewModel.NUEVOCODTIPOAFILIADO,
                    NUEVOCODTIPODOCUMENTO = beneficiarioViewModel.NUEVOTIPODOCUMENTO,
                    NUEVONUMERODOCUMENTO = beneficiarioViewModel.NUEVONUMERODOCUMENTO
                };

                // The authorization booleans are stored as "S"/"N". DECLAROINFORMACION is always
                // saved as "S", because reaching this point means the declaration was submitted.
                var novedadPadreCotizante = new NovedadPadreCotizante_MFM
                {
                    CODNOVEDAD = beneficiarioViewModel.CODNOVEDAD,
                    VALORUPC = beneficiarioViewModel.VALORUPC,
                    AUTORIZAVALORUPC = beneficiarioViewModel.AUTORIZAVALORUPC ? "S" : "N",
                    AUTORIZADESCUENTONOMINA = beneficiarioViewModel.AUTORIZADESCUENTONOMINA ? "S" : "N",
                    AUTORIZAPAGODIRECTO = beneficiarioViewModel.AUTORIZAPAGODIRECTO ? "S" : "N",
                    AUTORIZANOTIFICACION = beneficiarioViewModel.AUTORIZANOTIFICACION ? "S" : "N",
                    DECLAROINFORMACION = "S"
                };

                // Completes the current step as Cumplido and saves the novedad and the padre
                // cotizante row in the same data-layer call.
                TransaccionSiguientePaso(beneficiarioViewModel.FASE, beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.CODPROCESONOVEDAD, Modelo.EnumPadreCotizanteEstadoPaso.Cumplido, novedad, novedadPadreCotizante);
            }
            else if (beneficiarioViewModel.FASE == 2)
            {
                // Phases 2 and 3 send no form data to storage; only the required documents of that
                // phase are checked before the step is marked Cumplido.
                var respuestaPadreCotizante = ValidarDocumentos(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.FASE);

                if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

                TransaccionSiguientePaso(beneficiarioViewModel.FASE, beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.CODPROCESONOVEDAD, Modelo.EnumPadreCotizanteEstadoPaso.Cumplido);
            }
            else if (beneficiarioViewModel.FASE == 3)
            {
                var respuestaPadreCotizante = ValidarDocumentos(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.FASE);

                if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

                TransaccionSiguientePaso(beneficiarioViewModel.FASE, beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.CODPROCESONOVEDAD, Modelo.EnumPadreCotizanteEstadoPaso.Cumplido);
            }
            else
            {
                // Phase 0, or any value other than 1, 2 or 3, ends here, so a form opened in a
                // state without a phase cannot be submitted.
                throw new ApplicationException("No se puede realizar esta operación.");
            }

            return true;
        }

        /// <summary>
        /// Moves a request to its next step using the novedad state sent by the form. It looks up
        /// the action configured for (current step, novedad state, new step state). That action
        /// gives the novedad's new state and, if one is set, the next step to open.
        /// </summary>
        public void TransaccionSiguientePaso(decimal fase, decimal codNovedad, decimal codProcesoNovedad, EnumPadreCotizanteEstadoPaso estadoPaso, Novedad_MFM novedad, NovedadPadreCotizante_MFM novedadPadreCotizante)
        {
            ProcesoNovedad_MFM procesoNovedadSiguiente = null;
            var codEstadoPaso = (decimal)estadoPaso;

            var procesoNovedad = SeleccionarProceso(codProcesoNovedad);
            // The lookup key uses novedad.CODESTADONOVEDAD as sent by the caller, not a fresh
            // read; the overload with four parameters reads the state from the database instead.
            var procesoAccion = SeleccionarProcesoAccion(procesoNovedad.CODPROCESOPASO, novedad.CODESTADONOVEDAD, codEstadoPaso);

            decimal? codEstadoNovedad = null;
            // Without a matching action, the new novedad state stays null and no next step is
            // created; the data layer still receives the closing state for the current step.
            if (procesoAccion != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;

                if (procesoAccion.CODPROCESOPASOSIGUIENTE != null)
                {
                    procesoNovedadSiguiente = new ProcesoNovedad_MFM
                    {
                        CODNOVEDAD = codNovedad,
                        CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                        CODESTADOPASO = procesoAccion.CODESTADOPASOSIGUIENTE.Value
                    };
                }
            }

            // When CODPROCESOPASOSIGUIENTE is set, CODESTADOPASOSIGUIENTE must be set too, because
            // .Value is read on both above. All changes are handed over in a single call with the
            // phase.
            _padreCotizanteBD.TransaccionSiguientePaso(fase, codProcesoNovedad, codEstadoPaso, procesoNovedadSiguiente, novedad, novedadPadreCotizante, codEstadoNovedad);
        }

        /// <summary>
        /// Same transition for phases 2 and 3, where no form data is saved. The current novedad
        /// state is read from the database to choose the configured action.
        /// </summary>
        public void TransaccionSiguientePaso(decimal fase, decimal codNovedad, decimal codProcesoNovedad, EnumPadreCotizanteEstadoPaso estadoPaso)
        {
            ProcesoNovedad_MFM procesoNovedadSiguiente = null;
            var procesoNovedad = SeleccionarProceso(codProcesoNovedad);
            Novedad_MFM novedad = null;
            using (var novedadPrc = new NovedadPrc(Motor))
            {
                // The novedad is needed only for its current state; NovedadPrc is disposed as soon
                // as it has been read.
                novedad = novedadPrc.Seleccionar(procesoNovedad.CODNOVEDAD);
            }
            var procesoAccion = SeleccionarProcesoAccion(procesoNovedad.CODPROCESOPASO, novedad.CODESTADONOVEDAD, (decimal)estadoPaso);

            decimal? codEstadoNovedad = null;
            if (procesoAccion != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;

                if (procesoAccion.CODPROCESOPASOSIGUIENTE != null)
                {
                    procesoNovedadSiguiente = new ProcesoNovedad_MFM
                    {
                        CODNOVEDAD = codNovedad,
                        CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                        CODESTADOPASO = procesoAccion.CODESTADOPASOSIGUIENTE.Value
                    };
                }
            }

            // The stored novedad's code goes to the data layer, while the next step built above
            // uses the codNovedad argument, so callers must pass matching values.
            _padreCotizanteBD.TransaccionSiguientePaso(fase, procesoNovedad.CODNOVEDAD, codProcesoNovedad, (decimal)estadoPaso, procesoNovedadSiguiente, codEstadoNovedad);
        }

        public ProcesoAccion_MFM SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoNovedad, decimal codEstadoPaso)
        {
            return _padreCotizanteBD.SeleccionarProcesoAccion(codProcesoPaso, codEstadoNovedad, codEstadoPaso);
        }

        /// <summary>
        /// Cancels a request locally or through the remote API, as UsaBDFOMAG selects; the remote
        /// path posts the novedad code and returns the API's boolean.
        /// </summary>
        public bool CancelarAPI(decimal codigoNovedad)
        {
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return Cancelar(codigoNovedad);
            else
            {
                var url = ConfigurationManager.AppSettings["ApiFMUrl"];
                var uri = ConfigurationManager.AppSettings["ApiFMUriProcesoNovedadCancelar"];
                bool respuesta = false;
                Task.Run(async () =>
                {
                    respuesta = await ClienteApiGALBEDEX.ConsumirApiFM<bool, decimal>(Motor, _conexionApi, MetodosHttpEnum.Post, codigoNovedad, url, uri);
                }).GetAwaiter()
                  .GetResult();

                return respuesta;
            }
        }

        /// <summary>
        /// A request can be withdrawn only while it is Creada, DatosIncompletos,
        /// DevueltaPorEntidad, Rechazada or EnValidacion. Any other state throws and nothing
        /// changes.
        /// </summary>
        public bool Cancelar(decimal codNovedad)
        {
            var novedad = _padreCotizanteBD.SeleccionarNovedad(codNovedad);

            if (novedad.CODESTADONOVEDAD != (decimal)Modelo.EnumNovedadEstado.Creada && novedad.CODESTADONOVEDAD != (decimal)Modelo.EnumNovedadEstado.DatosIncompletos && novedad.CODESTADONOVEDAD != (decimal)Modelo.EnumNovedadEstado.DevueltaPorEntidad && novedad.CODESTADONOVEDAD != (decimal)Modelo.EnumNovedadEstado.Rechazada && novedad.CODESTADONOVEDAD != (decimal)Modelo.EnumNovedadEstado.EnValidacion)
                throw new ApplicationException("El estado actual de la novedad no permite su desistimiento.");

            _padreCotizanteBD.Cancelar(codNovedad);

            return true;
        }

        /// <summary>
        /// Runs the validations in a fixed order and throws with the message of the first one that
        /// fails: age and document type, kinship, duplicates and contributor rules, basic data,
        /// phase documents, kinship documents, and court ruling.
        /// </summary>
        private void ValidarPadreCotizanteDatos(PadreCotizanteViewModel beneficiarioViewModel)
        {
            var respuestaPadreCotizante = ValidarTipoDocumentoEdad(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.TIPODOCUMENTO, beneficiarioViewModel.NUMERODOCUMENTO, beneficiarioViewModel.FECHANACIMIENTO, beneficiarioViewModel.CODPARENTESCO, beneficiarioViewModel.CODEMPLEADO);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

            // The kinship configuration is read once and shared by ValidarParentesco and
            // ValidarXFallo. ValidarXFallo runs later and relies on ValidarParentesco having
            // already rejected a missing configuration.
            var parentescoConfiguracion = _padreCotizanteBD.SeleccionarParentescoConfiguracion(beneficiarioViewModel.CODPARENTESCO);

            respuestaPadreCotizante = ValidarParentesco(parentescoConfiguracion, beneficiarioViewModel.CODPARENTESCO, beneficiarioViewModel.FALLOJUDICIAL, beneficiarioViewModel.FECHANACIMIENTO);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

            // A non-blank NUEVONUMERODOCUMENTO must be numeric, because decimal.Parse throws
            // otherwise. A blank one is passed as 0.
            respuestaPadreCotizante = ValidarDatosAfiliacion(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.TIPODOCUMENTO, beneficiarioViewModel.NUMERODOCUMENTO, beneficiarioViewModel.CODEMPLEADO, beneficiarioViewModel.CODTIPONOVEDAD, beneficiarioViewModel.CODPARENTESCO, !String.IsNullOrWhiteSpace(beneficiarioViewModel.NUEVONUMERODOCUMENTO) ? decimal.Parse(beneficiarioViewModel.NUEVONUMERODOCUMENTO) : 0, beneficiarioViewModel.NUEVOCODTIPOAFILIADO,beneficiarioViewModel.CODTIPOAFILIADO);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

            respuestaPadreCotizante = ValidarDatosBasicos(beneficiarioViewModel);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

            respuestaPadreCotizante = ValidarDocumentos(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.FASE);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

            respuestaPadreCotizante = ValidarDocumentosXParentescoPadreCotizante(beneficiarioViewModel);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

            respuestaPadreCotizante = ValidarXFallo(parentescoConfiguracion, beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.CODEMPLEADO, beneficiarioViewModel.CODPARENTESCO, beneficiarioViewModel.FALLOJUDICIAL, beneficiarioViewModel.CODTIPONOVEDAD, beneficiarioViewModel.NUEVOCODTIPOAFILIADO);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);
        }

        /// <summary>
        /// Checks the document type and birth date against age and kinship rules and returns the
        /// first rule broken. Document codes 5 and 6 are exempt from the general 18-year minimum.
        /// Kinship codes 1 and 7 need 18 years and cannot use document codes 5 or 6.
        /// </summary>
        public RespuestaPadreCotizante_M ValidarTipoDocumentoEdad(decimal codNovedad, decimal tipoDocumento, string numeroDocumento, DateTime fechaNacimiento, decimal codParentesco, decimal codEmpleado)
        {
            decimal[] tipDocumento = { 5, 6 };
            decimal[] parentescosDocumentos = { 1, 7 };

            // The order of the tests decides the message. A future birth date with a document type
            // other than 5 or 6 is reported as under 18, because that test comes before the
            // future-date test. Example: a 17-year-old with type 5 passes the first age test but
            // fails the kinship test if the kinship is 1.
            if (tipoDocumento == 0)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "El tipo de documento no es válido" };
            else if (!tipDocumento.Contains(tipoDocumento) && fechaNacimiento.AddYears(18) > DateTime.Today)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "La edad mínima para este Tipo de Documento es 18 años." };
            else if (fechaNacimiento > DateTime.Today)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "La fecha de nacimiento no puede ser mayor a la fecha actual" };
            else if (parentescosDocumentos.Contains(codParentesco) && fechaNacimiento.AddYears(18) > DateTime.Today)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "La edad mínima para este Parentesco es 18 años." };
            else if (parentescosDocumentos.Contains(codParentesco) && tipDocumento.Contains(tipoDocumento))
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "El Tipo de Documento no puede ser Tarjeta de Identidad ni Registro Civil para este parentesco." };
            else
                return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
        }

        /// <summary>
        /// Validates kinship: a configuration must exist, kinship code 8 needs FALLOJUDICIAL
        /// exactly "S", and age must be within the configured maximum in months. Without an age
        /// rule, age must be within 120 years.
        /// </summary>
        public RespuestaPadreCotizante_M ValidarParentesco(ParentescoConfiguracion_MFM parentescoConfiguracion, decimal codParentesco, string falloJudicial, DateTime fechaNacimiento)
        {
            if (parentescoConfiguracion == null)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Sin datos configurados para el parentesco." };
            // Any value other than "S", including "s" or null, counts as no court ruling for this
            // rule.
            if (codParentesco == 8 && falloJudicial != "S")
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Si el parentesco es Otro, el Fallo Judicial es obligatorio." };

            // The month limit applies only when VALIDAEDAD is "S" and EDADMAXIMAENMESES has a
            // value. If VALIDAEDAD is "S" but no maximum is set, the check falls to the 120-year
            // limit in the else branch.
            if (parentescoConfiguracion.VALIDAEDAD == "S" && (parentescoConfiguracion.EDADMAXIMAENMESES != null))
            { 
               
                // The limit is birth date plus the configured months, compared with the current
                // moment. Example: born with a limit of 300 months, the person fails once they are
                // past their 25th birthday.
                var fechaMaximaPermitida = fechaNacimiento.AddMonths((int)parentescoConfiguracion.EDADMAXIMAENMESES);

                if (DateTime.Now > fechaMaximaPermitida)
                {
                    // Limits under 12 are reported in months. Larger ones are reported in whole
                    // years by integer division, so 306 months shows as 25 años.
                    if (parentescoConfiguracion.EDADMAXIMAENMESES < 12)
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} mes(es).", (int)parentescoConfiguracion.EDADMAXIMAENMESES)};
                    else
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} año(s).", (int)parentescoConfiguracion.EDADMAXIMAENMESES / 12)};
                }

            } 
            else
            {
                // The 120-year ceiling compares with today's date: someone whose 120th birthday is
                // before today fails, and on the birthday itself they still pass.
                if (fechaNacimiento.AddYears(120) < DateTime.Today)
                    return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Se supera la edad requerida para esta afiliación. El beneficiario no puede ser mayor a 120 años." };
            }

            return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
        }

        /// <summary>
        /// Checks duplicates and contributor rules for the beneficiary and returns the first
        /// failure. The optional arguments let each novedad type bring only the data its rules
        /// need. Traslado paths read nuevoNumDoc.Value and codParentesco.Value, so those must be
        /// supplied for TrasladoPC.
        /// </summary>
        public RespuestaPadreCotizante_M ValidarDatosAfiliacion(decimal codNovedad, decimal tipoDocumento, string numeroDocumento, decimal codEmpleado, decimal? codTipoNovedad = null, decimal? codParentesco = null, decimal? nuevoNumDoc = null, decimal? nuevoCodTipoAfiliado = null, decimal? codTipoAfiliado = null )
        {
            // Compares the employee code, as text, with the beneficiary document number, so a
            // person cannot be their own beneficiary or contributor.
            if (codEmpleado.ToString() == numeroDocumento)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "El afiliado no puede ser beneficiario ni cotizante de sí mismo." };

            // The current novedad code is passed so the lookup can tell this request apart from
            // another in-process request for the same beneficiary.
            bool seleccionarNovedadXBeneficiario = _padreCotizanteBD.SeleccionarNovedadXBeneficiario(codNovedad, codEmpleado, tipoDocumento, numeroDocumento);

            if (seleccionarNovedadXBeneficiario)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Ya esta en proceso una novedad similar para el mismo beneficiario." };

            // Refuses a beneficiary who is active under another contributor.
            bool esBeneficiarioAfiliado = _padreCotizanteBD.verifAfiliadoEnOtroCotizante(codEmpleado, numeroDocumento, tipoDocumento);

            if (esBeneficiarioAfiliado) 
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "El beneficiario se encuentra activo en otro cotizante." };

            //Because: para la novedad de Afiliación Padre Cotizante se valida que el afiliado no exista como tipo beneficiario en la base de datos
            using (var afiliadoPrc = new AfiliadoPrc(Motor))
            {
                // For a new affiliation the document number must be numeric, because
                // Convert.ToDecimal is used. The person must not exist as this employee's
                // beneficiary or as a titular. The message reports Activo when ACTIVO contains "1"
                // and Inactivo otherwise.
                if (codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.AfiliacionPC)
                {
                    var afiliadoBeneficiario = afiliadoPrc.CargarAfiliado(codEmpleado, Convert.ToDecimal(numeroDocumento));
                    if (afiliadoBeneficiario != null)
                    {
                        var estado = afiliadoBeneficiario.ACTIVO.Contains("1") ? "Activo" : "Inactivo";
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Ya tiene un beneficiario con número de documento " + numeroDocumento + " en estado " + estado + "." };
                    }
                    // Second lookup by document number alone finds the person as a titular in any
                    // group, so the existing record's state can be reported.
                    var afiliadoTitular = afiliadoPrc.CargarAfiliado(numeroDocumento);
                    if (afiliadoTitular != null)
                    {
                        var estado = afiliadoTitular.ACTIVO.Contains("1") ? "Activo" : "Inactivo";
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = $"La persona relacionada a la afiliación ya existe en la base de datos y esta en estado {estado}." };
                    }

                }
                // Reintegro that keeps the PadreCotizante type, reactivación and retiro, and any
                // request with parentesco Hermano, require the contributor to already have active
                // beneficiaries. For a traslado with Hermano, it is the new contributor's list
                // that is checked.
                if ((codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.ReintegroPC && (nuevoCodTipoAfiliado == null || nuevoCodTipoAfiliado == (decimal)Modelo.EnumFMTipoAfiliado.PadreCotizante)) || codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.ReactivacionPC || codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.RetiroPC || codParentesco== (decimal)Modelo.EnumParentesco.Hermano)
                {
                    // For a traslado that reaches this block (kinship Hermano), the active list
                    // checked is the new contributor's; for every other case it is the current
                    // employee's.
                    List<Modelo.Afiliado_MFM> afiliadosPadre = null;
                    if (codTipoNovedad != (decimal)Modelo.EnumTipoNovedad.TrasladoPC)   afiliadosPadre = afiliadoPrc.CargarAfiliadosActivos(codEmpleado);
                    else afiliadosPadre = afiliadoPrc.CargarAfiliadosActivos(nuevoNumDoc.Value);
                    if (afiliadosPadre == null || afiliadosPadre.Count == 0)
                    {
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "No tiene Beneficiarios en Estado Activo, utilice el módulo de Trámites Beneficiarios." };
                    }
                }
                // A traslado needs the new contributor to have registered beneficiaries. It also
                // allows at most one existing member with this kinship there: a count of 2 or more
                // is refused.
                if (codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.TrasladoPC)
                {
                    //Because: Para novedades de traslado se debe verificar que el nuevo cotizante tenga beneficiarios activos 
                    var afiliadosNuCotizante = afiliadoPrc.ListaAfiliados(nuevoNumDoc.Value);
                    if (afiliadosNuCotizante.Count == 0)
                    {
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "El Nuevo Cotizante no Tiene Beneficiarios en Estado Activo. Para pasar un Padre Cotizante a otro Cotizante, debe Retirar al Padre Cotizante y anunciar al Nuevo Cotizante que debe realizar una Novedad de Afiliación, con los mismos datos del Padre Cotizante a transferir." };
                    }
                    // The new contributor's document goes through nuevoNumDoc.ToString() as the
                    // key, and codParentesco.Value must be present.
                    var grupoFamiliarxParentesco = _padreCotizanteBD.SeleccionarAfiliadoXParentesco(nuevoNumDoc.ToString(), codParentesco.Value, codTipoAfiliado);
                    if (grupoFamiliarxParentesco.Count >= 2)
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Para este parentesco el número máximo de beneficiarios es 2." };
                }
                // CambioTipoAfiliadoPC checks the employee's own beneficiary list; TrasladoPC
                // checks the new contributor's. An empty list is refused with the same message for
                // both.
                if (codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.CambioTipoAfiliadoPC || codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.TrasladoPC)
                {
                    var afiliadosNuCotizante = new List<Modelo.Afiliado_M>();
                    if (codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.CambioTipoAfiliadoPC) afiliadosNuCotizante = afiliadoPrc.ListaAfiliados(codEmpleado);
                    else afiliadosNuCotizante = afiliadoPrc.ListaAfiliados(nuevoNumDoc.Value);
                    if (afiliadosNuCotizante.Count == 0)
                    {
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "No tiene Beneficiarios Registrados en Estado Activo, utilice el Módulo de Cambio Tipo Afiliado PC a Beneficiario." };
                    }
                }
                //Because: El Módulo de Cambio de Tipo Afiliado de Cotizante PC a Beneficiario se puede realizar solo si el padre cotizante no tiene Tipo de Novedad >2- Reintegro por Pago UPC, Traslado PC aceptado o Cambio Tipo Afiliado Beneficiario a PC. Para un cotizante PC tener mas de uno de estos Tipos de Novedad, se debe enviar un mensaje de error diciendo que el Señor Docente si desea cambiar de Tipo Afiliado de Padre Cotizante a Padre Beneficiario, debe considerare que no debe tener ningún tipo de afiliado diferentes de Padres en Estado Activo y tener en cuenta estas dos opciones: Realizar una Novedad de Reintegro del Padre Cotizante, pagando una cuota de UPC. Realizar el Retiro de los Beneficiarios en Estado Activo y así poder Cambiar de Tipo Afiliado de padre Cotizante a Padre Beneficiario para no pagar una cuota de UPC.
                if (codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.ReintegroPC && nuevoCodTipoAfiliado !=null && nuevoCodTipoAfiliado != (decimal)Modelo.EnumFMTipoAfiliado.PadreCotizante)
                {
                    // Reintegro that changes the affiliate type away from PadreCotizante is
                    // allowed only when the employee has no active affiliates; any active one
                    // returns the long explanatory message.
                    var afiliadosPadre = afiliadoPrc.CargarAfiliadosActivos(codEmpleado);
                    if (afiliadosPadre.Count != 0)
                    {
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Señor Docente, si desea cambiar de Tipo Afiliado de Padre Cotizante a Padre Beneficiario, debe considerare que no debe tener ningún tipo de afiliado diferentes de Padres en Estado Activo y tener en cuenta estas dos opciones: 1. Realizar una Novedad de Reintegro del Padre Cotizante, pagando una cuota de UPC. 2. Realizar el Retiro de los Beneficiarios en Estado Activo y así poder Cambiar de Tipo Afiliado de padre Cotizante a Padre Beneficiario para no pagar una cuota de UPC." };
                    }
                }
            }
            return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
        }

        /// <summary>
        /// Checks city, UPC and payment capacity (skipped for RetiroPC), then email confirmation,
        /// mobile length, consistency between disability type and grade, and that the birth and
        /// residence cities exist.
        /// </summary>
        public RespuestaPadreCotizante_M ValidarDatosBasicos(PadreCotizanteViewModel padreCotizante)
        {
            // A withdrawal skips the zone, UPC and capacity checks entirely, because nothing is
            // charged for it.
            if (padreCotizante.CODTIPONOVEDAD != (decimal)Modelo.EnumTipoNovedad.RetiroPC)
            {
                string numeroDoc = "";
                // For a traslado, debt capacity is measured on the new contributor's document,
                // which must then be numeric. For other types the employee code is used.
                if (padreCotizante.CODTIPONOVEDAD == (decimal)Modelo.EnumTipoNovedad.TrasladoPC)
                    numeroDoc = padreCotizante.NUEVONUMERODOCUMENTO;
                // ObtenerValoresXCiudad applies the country check and the birth-month age bump,
                // then prices the UPC with padreCotizante.EDAD as the starting age.
                var valoresXCiudad = ObtenerValoresXCiudad(!String.IsNullOrWhiteSpace(numeroDoc) ? Convert.ToDecimal(numeroDoc) : padreCotizante.CODEMPLEADO, padreCotizante.CODCIUDADRESIDENCIA, padreCotizante.FECHANACIMIENTO, padreCotizante.EDAD);
                if (valoresXCiudad.EsValido == 0)
                    return new RespuestaPadreCotizante_M { EsValido = valoresXCiudad.EsValido, Mensaje = valoresXCiudad.Mensaje };

                // A UPC of 0, which is what an unmatched age or zone (code 0) can give, is refused
                // before the zone test below.
                if (valoresXCiudad.ValorUPC <= 0) return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "El valor del UPC no puede ser menor o igual a 0." };

                if (valoresXCiudad.ZonaCiudad == null)
                    return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "No se encuentra una Zona para la ciudad de residencia." };

                // Capacity is not required for ReactivacionPC, ReintegroPC, or a change of
                // affiliate type to Beneficiario.
                if (padreCotizante.CODTIPONOVEDAD != (decimal)Modelo.EnumTipoNovedad.ReactivacionPC
                    && padreCotizante.CODTIPONOVEDAD != (decimal)Modelo.EnumTipoNovedad.ReintegroPC
                    && padreCotizante.NUEVOCODTIPOAFILIADO != (decimal)Modelo.EnumFMTipoAfiliado.Beneficiario)
                {
                    // Lack of capacity is accepted when the user authorized direct payment; only
                    // having neither capacity nor that authorization fails.
                    if (!valoresXCiudad.TieneCapacidadEndeudamiento.TieneCapacidad && !padreCotizante.AUTORIZAPAGODIRECTO)
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "No cuenta con capacidad de endeudamiento, debe realizar pago directamente." };
                }
            }

            // Plain string comparison, so case or spacing differences in the confirmation fail.
            if (padreCotizante.EMAIL != padreCotizante.VERIFICAEMAIL) return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Los campos Correo y Confirmación Correo deben ser iguales." };

            // Length is counted in characters, so the mobile must be exactly 10 characters. A null
            // TELEFONOCELULAR is not handled here.
            if (padreCotizante.TELEFONOCELULAR.Length != 10) return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "El campo celular debe tener 10 dígitos exactos." };

            // Disability type 4 and grade 1 must go together: a type other than 4 cannot have
            // grade 1, and grade other than 1 cannot have type 4.
            if (padreCotizante.CODTIPODISCAPACIDAD != 4 && padreCotizante.CODGRADODISCAPACIDAD == 1)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Si selecciona un Tipo Discapacidad, el Grado Discapacidad no puede ser 'Ningún grado de discapacidad'." };

            if (padreCotizante.CODGRADODISCAPACIDAD != 1 && padreCotizante.CODTIPODISCAPACIDAD == 4)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Si selecciona un Grado Discapacidad, el Tipo Discapacidad no puede ser 'Sin Discapacidad'." };

            //Validaciones para la ciudad de nacimiento
            string ciudadNacimiento = ValidarCiudad(padreCotizante.CODCIUDADNACIMIENTO);
            // A city code of 0, or an empty text from ValidarCiudad, is rejected. Both cities use
            // the same message.
            if (string.IsNullOrEmpty(ciudadNacimiento) || padreCotizante.CODCIUDADNACIMIENTO == 0)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Ciudad no válida." };

            // Validaciones para la ciudad de residencia
            string ciudadResidencia = ValidarCiudad(padreCotizante.CODCIUDADRESIDENCIA);
            if (string.IsNullOrEmpty(ciudadResidencia) || padreCotizante.CODCIUDADRESIDENCIA == 0)
                return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Ciudad no válida." };

            return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
        }

        /// <summary>
        /// Applies duplicate limits by kinship unless a court ruling exists. A non-repeatable
        /// kinship allows no other request or affiliate with it. Kinship 7 allows at most two for
        /// some novedad types. parentescoConfiguracion must not be null, which ValidarParentesco
        /// ensures earlier in ValidarPadreCotizanteDatos.
        /// </summary>
        public RespuestaPadreCotizante_M ValidarXFallo(ParentescoConfiguracion_MFM parentescoConfiguracion, decimal codNovedad, decimal codEmpleado, decimal codParentesco, string falloJudicial, decimal codTipoNovedad, decimal? codTipoAfiliado = null)
        {
            // A court ruling ("S") bypasses every kinship duplicate limit.
            if (falloJudicial == "S")
                return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };

            // SEPUEDEREPETIR "N" means one of this kinship per employee: any other in-process
            // request or existing affiliate with it fails.
            if (parentescoConfiguracion.SEPUEDEREPETIR == "N")
            {
                var seleccionarNovedadXParentesco = _padreCotizanteBD.SeleccionarNovedadXParentesco(codNovedad, codEmpleado, codParentesco, codTipoNovedad);

                if (seleccionarNovedadXParentesco.Count > 0) return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Ya esta en proceso una novedad similar para el mismo parentesco." };

                var seleccionarAfiliadoXparentesco = _padreCotizanteBD.SeleccionarAfiliadoXParentesco(codEmpleado.ToString(), codParentesco, codTipoAfiliado);

                if (seleccionarAfiliadoXparentesco.Count > 0) return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Ya existe un afiliado para el mismo parentesco." };
            }
            else
            {
                // Repeatable kinship is limited only for code 7 on AfiliacionPC,
                // CambioTipoAfiliadoPC and ReintegroPC. Other repeatable kinships and types pass
                // without a count.
                if (codParentesco == 7 && (codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.AfiliacionPC
                    || codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.CambioTipoAfiliadoPC
                    || codTipoNovedad == (decimal)Modelo.EnumTipoNovedad.ReintegroPC))
                {
                    var seleccionarAfiliadoXparentesco = _padreCotizanteBD.SeleccionarAfiliadoXParentesco(codEmpleado.ToString(), codParentesco, codTipoAfiliado);

                    // Example: one existing affiliate with kinship 7 gives count 1 and passes; a
                    // second makes the count 2, so a third request is refused. The in-process
                    // request count uses the same limit of two.
                    if (seleccionarAfiliadoXparentesco.Count >= 2)
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Para este parentesco el número máximo de beneficiarios es 2." };

                    var verificaNovedad = _padreCotizanteBD.SeleccionarNovedadXParentesco(codNovedad, codEmpleado, codParentesco, codTipoNovedad);

                    if (verificaNovedad.Count >= 2)
                        return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = "Ya esta en proceso una novedad similar para el mismo parentesco." };
                }
            }

            return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
        }

        /// <summary>
        /// Lists the documents marked obligatory for this novedad and phase that have no uploaded
        /// file (empty Ruta). If any exist it returns an invalid result naming them, joined with
        /// commas.
        /// </summary>
        private RespuestaPadreCotizante_M ValidarDocumentos(decimal codNovedad, decimal fase)
        {
            using (var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
            {
                var documentosTramite = novedadDocumentoPrc.CargarDocumentos(codNovedad, fase);
                // Documents with a Ruta count as delivered whatever their content; only
                // EsObligatorio "S" rows are considered.
                string[] documentosObligatorios = documentosTramite.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();

                if (documentosObligatorios.Count() > 0)
                    return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = string.Format("Documento(s) obligatorio(s) para esta novedad: {0}", string.Join(", ", documentosObligatorios)) };

                return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
            }
        }
        /// <summary>
        /// Same check as ValidarDocumentos, but for the documents of one payment period of a
        /// monthly payment, as loaded by CargarDocumentosMensualidad.
        /// </summary>
        private RespuestaPadreCotizante_M ValidarDocumentosMensPago(decimal codNovedad, decimal fase, string periodoPago)
        {
            using (var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
            {
                var documentosTramite = novedadDocumentoPrc.CargarDocumentosMensualidad(codNovedad, fase, periodoPago);
                string[] documentosObligatorios = documentosTramite.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();

                if (documentosObligatorios.Count() > 0)
                    return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = string.Format("Documento(s) obligatorio(s) para  mensualidad: {0}", string.Join(", ", documentosObligatorios)) };

                return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
            }
        }
        /// <summary>
        /// Adds document requirements that depend on kinship. The comma-separated list of required
        /// document codes is read from DOCOBLXPAR for "noveltyType-kinship". Court-ruling documents
        /// are added when FALLOJUDICIAL is "S", and death documents when the withdrawal reason is
        /// 4. Any listed document without an uploaded file is reported.
        /// </summary>
        private RespuestaPadreCotizante_M ValidarDocumentosXParentescoPadreCotizante(PadreCotizanteViewModel beneficiarioViewModel)
        {
            decimal MotivoRetiroFallecido = 4;
            string docXparentescoColeccion = "";
            List<string> listaDocsXParentesco = new List<string>();
            using (var novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
            {
                var documentosTramite = novedadDocumentoPrc.CargarDocumentos(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.FASE);
                using (var novedadPrc = new NovedadPrc(Motor))
                {
                    var novedad = novedadPrc.Seleccionar(beneficiarioViewModel.CODNOVEDAD);
                    // The configuration key joins the stored novedad type and the form kinship
                    // with a dash; type 3 with kinship 7 would give "3-7".
                    string codEntrada = $"{novedad.CODTIPONOVEDAD}-{beneficiarioViewModel.CODPARENTESCO}";
                    docXparentescoColeccion = novedadPrc.TraerConfiguracionDocXParentesco("DOCOBLXPAR", codEntrada);


                    // Extra codes are appended with a leading comma, so an empty kinship list
                    // yields an empty first entry, which matches no document code.
                    if (beneficiarioViewModel.FALLOJUDICIAL == "S")
                    {
                        var docObligatorioFalloJuzgado = CargarDatosAlias("DOCOBLPCFAL", "S");
                        docXparentescoColeccion = docXparentescoColeccion + "," + docObligatorioFalloJuzgado;
                    }
                    // CODMOTIVORETIRO is compared with the local MotivoRetiroFallecido value 4 to
                    // add the documents configured under DOCOBLFALL.
                    if (beneficiarioViewModel.CODMOTIVORETIRO== MotivoRetiroFallecido)
                    {
                        var docObligatorioFalloJuzgado = CargarDatosAlias("DOCOBLFALL", "S");
                        docXparentescoColeccion = docXparentescoColeccion + "," + docObligatorioFalloJuzgado;
                    }
                    if (documentosTramite != null || (!String.IsNullOrEmpty(docXparentescoColeccion)))
                    {
                        // Codes are compared as text against CodTipoDocumento.ToString(), so the
                        // configured values must match that textual form exactly.
                        listaDocsXParentesco = docXparentescoColeccion?.Split(',').ToList();
                        // Only required documents that are present in this phase's document list
                        // can be reported; a configured code with no matching row in the list is
                        // not reported.
                        string[] documentosObligatorios = documentosTramite.FindAll(f => listaDocsXParentesco.Contains(f.CodTipoDocumento.ToString()) && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();

                        if (documentosObligatorios.Count() > 0)
                            return new RespuestaPadreCotizante_M { EsValido = 0, Mensaje = string.Format("Documento(s) obligatorio(s) para este parentesco: {0}", string.Join(", ", documentosObligatorios)) };
                    }
                }
                return new RespuestaPadreCotizante_M { EsValido = 1, Mensaje = "" };
            }
        }

        /// <summary>
        /// Returns the city text from ValidarCiudadExt for the code; callers treat an empty or null
        /// result as an unknown city.
        /// </summary>
        private string ValidarCiudad(decimal codCiudad)
        {
            var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
            return clasesGeneralesPrc.ValidarCiudadExt(codCiudad.ToString());
        }

        /// <summary>
        /// Builds a new active affiliate record from a novedad's personal data, linked to the
        /// reference affiliate codAfiliado and dated now. For novedad type 106 the new affiliate
        /// type is taken from NUEVOCODTIPOAFILIADO, otherwise from CODTIPOAFILIADO; whichever is
        /// used must have a value.
        /// </summary>
        public Afiliado_MFM ObtenerAfiliadoXNovedad(Novedad_MFM novedad, decimal codAfiliado)
        {
            var afiliadoPrc = new Afiliado_MFM();
            afiliadoPrc.CODTIPOAFILIADO = novedad.CODTIPONOVEDAD == 106 ? novedad.NUEVOCODTIPOAFILIADO.Value : novedad.CODTIPOAFILIADO.Value;
            afiliadoPrc.CODTIPODOCUMENTO = novedad.CODTIPODOCUMENTO;
            afiliadoPrc.NUMERODOCUMENTO = novedad.NUMERODOCUMENTO;
            // ACTIVO is stored as the string "1", which is the same value ValidarDatosAfiliacion
            // looks for when reporting a record as Activo.
            afiliadoPrc.ACTIVO = "1";
            afiliadoPrc.FECHANACIMIENTO = novedad.FECHANACIMIENTO;
            afiliadoPrc.CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO;
            afiliadoPrc.CODPARENTESCO = novedad.CODPARENTESCO;
            afiliadoPrc.TELEFONO = novedad.TELEFONO;
            afiliadoPrc.CELULAR = novedad.CELULAR;
            afiliadoPrc.DIRECCION = novedad.DIRECCION;
            afiliadoPrc.GRUPOSANGUINEO = novedad.GRUPOSANGUINEO;
            afiliadoPrc.CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA;
            afiliadoPrc.EMAIL = novedad.EMAIL;
            afiliadoPrc.NOMBRE1 = novedad.NOMBRE1;
            afiliadoPrc.NOMBRE2 = novedad.NOMBRE2;
            afiliadoPrc.APELLIDO1 = novedad.APELLIDO1;
            afiliadoPrc.APELLIDO2 = novedad.APELLIDO2;
            afiliadoPrc.CODESTADOCIVIL = novedad.CODESTADOCIVIL;
            afiliadoPrc.CODSEXO = novedad.CODSEXO;
            afiliadoPrc.CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD;
            afiliadoPrc.CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD;
            afiliadoPrc.CODAFILIADOREF = codAfiliado;
            afiliadoPrc.FECHAAFILIACION = DateTime.Now;
            afiliadoPrc.CODENTIDAD = novedad.CODENTIDAD;

            return afiliadoPrc;
        }

        /// <summary>
        /// Reads the output of an ALIAS configuration entry;
        /// ValidarDocumentosXParentescoPadreCotizante uses it to fetch extra required-document
        /// codes.
        /// </summary>
        public string CargarDatosAlias(string codAliasNumero, string codEntrada)
        {
            return _padreCotizanteBD.CargarDatosAlias(codAliasNumero, codEntrada);
        }

        /// <summary>
        /// Prefills a form from an existing beneficiary of the employee, then attaches the request
        /// and step identifiers, the texts and the novedad's current state. The blocks must run in
        /// this order, because the third reads the CODNOVEDAD set by the second.
        /// </summary>
        public PadreCotizanteViewModel CargarAfiliado(decimal codProcesoNovedad, decimal codEmpleado, decimal codAfiliado)
        {
            var beneficiario = new PadreCotizanteViewModel();
            using (var afiliadoPrc = new AfiliadoPrc(Motor))
            {
                var afiliado = afiliadoPrc.CargarAfiliado(codEmpleado, codAfiliado);
                beneficiario.TIPODOCUMENTO = afiliado.CODTIPODOCUMENTO;
                beneficiario.NUMERODOCUMENTO = afiliado.NUMERODOCUMENTO;
                // Nullable affiliate fields become DateTime.MinValue or 0 so the non-nullable
                // view-model properties can hold them.
                beneficiario.FECHANACIMIENTO = (afiliado.FECHANACIMIENTO ?? DateTime.MinValue);
                beneficiario.CODSEXO = afiliado.CODSEXO;
                beneficiario.CODPARENTESCO = afiliado.CODPARENTESCO ?? 0;
                beneficiario.CODCIUDADNACIMIENTO = afiliado.CODCIUDADNACIMIENTO ?? 0;
                beneficiario.TELEFONO = afiliado.TELEFONO;
                beneficiario.TELEFONOCELULAR = afiliado.CELULAR;
                beneficiario.DIRECCIONCOMPLETA = afiliado.DIRECCION;
                beneficiario.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                beneficiario.CODCIUDADRESIDENCIA = afiliado.CODCIUDADRESIDENCIA ?? 0;
                beneficiario.NOMBRE1 = afiliado.NOMBRE1;
                beneficiario.NOMBRE2 = afiliado.NOMBRE2;
                beneficiario.APELLIDO1 = afiliado.APELLIDO1;
                beneficiario.APELLIDO2 = afiliado.APELLIDO2;
                beneficiario.ESTADOCIVIL = afiliado.CODESTADOCIVIL ?? 0;
                beneficiario.EMAIL = afiliado.EMAIL;
                beneficiario.VERIFICAEMAIL = afiliado.EMAIL;
                beneficiario.CODTIPODISCAPACIDAD = afiliado.CODTIPODISCAPACIDAD ?? 0;
                beneficiario.CODGRADODISCAPACIDAD = afiliado.CODGRADODISCAPACIDAD ?? 0;
                beneficiario.VERIFICATELEFONOCELULAR = afiliado.CELULAR;
                beneficiario.CODEMPLEADO = codEmpleado;
                
            }
            using (var procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                var procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                beneficiario.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                beneficiario.CODPROCESONOVEDAD = codProcesoNovedad;
                // AUTORIZANOTIFICACIONTEXTO and DECLAROINFORMACIONTEXTO are loaded twice in this
                // block; the NOVAFIPCAN and NOVAFIPCDI values read later are the ones the caller
                // receives.
                beneficiario.DECLAROINFORMACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZANOTIFICACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"), "Configurar mensaje").ToString();
                beneficiario.ESCERTIFICADODISCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("ESCERDIS"), "Configurar mensaje").ToString();

                beneficiario.INFORMACIONUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIU"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZAVALORUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAU"), "Configurar mensaje").ToString();
                beneficiario.INFORMACIONCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIC"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZADESCUENTONOMINATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAD"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZAPAGODIRECTOTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAP"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZANOTIFICACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAN"), "Configurar mensaje").ToString();
                beneficiario.DECLAROINFORMACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCDI"), "Configurar mensaje").ToString();
                beneficiario.MENSAJERETIROANTICIPADO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("MSGRETIROANT"), "Configurar mensaje").ToString();
                beneficiario.MOSTRARDATOS = true;

            }
            // The affiliate type comes from the novedad here, and .Value requires it to be set;
            // CargarAfiliadoPC takes it from the affiliate record instead.
            using (var novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(beneficiario.CODNOVEDAD);
                beneficiario.CODESTADONOVEDAD = novedad.CODESTADONOVEDAD;
                beneficiario.CODTIPONOVEDAD = novedad.CODTIPONOVEDAD;
                beneficiario.CODMOTIVORETIRO = novedad.CODMOTIVORETIROBENEFICIARIO;
                beneficiario.FECHAEFECTIVARETIRO = novedad.FECHAEFECTIVARETIRO;
                beneficiario.CODTIPOAFILIADO= novedad.CODTIPOAFILIADO.Value;


            }            
                return beneficiario;
        }
        //Procedimimiento para consultar al titular que quedara como PC con base en los datos de la novedad
        public PadreCotizanteViewModel CargarAfiliadoPC(decimal codProcesoNovedad, string numeroDocumento, decimal codTipoDocumento,  decimal codEmpleado, decimal codAfiliado)
        {
            // Same prefill as CargarAfiliado, but the person is found by document type and number
            // instead of the employee's beneficiary code. codAfiliado is not used to find them.
            var beneficiario = new PadreCotizanteViewModel();
            using (var afiliadoPrc = new AfiliadoPrc(Motor))
            {
                // A missing person throws before any other lookup, so no partial form is returned.
                var afiliado = afiliadoPrc.Seleccionar(codTipoDocumento, numeroDocumento);
                if (afiliado == null) throw new ApplicationException("El tipo de documento y documento no existen.");

                beneficiario.TIPODOCUMENTO = afiliado.CODTIPODOCUMENTO;
                beneficiario.NUMERODOCUMENTO = afiliado.NUMERODOCUMENTO;
                beneficiario.FECHANACIMIENTO = (afiliado.FECHANACIMIENTO ?? DateTime.MinValue);
                beneficiario.CODSEXO = afiliado.CODSEXO;
                beneficiario.CODPARENTESCO = afiliado.CODPARENTESCO ?? 0;
                beneficiario.CODCIUDADNACIMIENTO = afiliado.CODCIUDADNACIMIENTO ?? 0;
                beneficiario.TELEFONO = afiliado.TELEFONO;
                beneficiario.TELEFONOCELULAR = afiliado.CELULAR;
                beneficiario.DIRECCIONCOMPLETA = afiliado.DIRECCION;
                beneficiario.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                beneficiario.CODCIUDADRESIDENCIA = afiliado.CODCIUDADRESIDENCIA ?? 0;
                beneficiario.NOMBRE1 = afiliado.NOMBRE1;
                beneficiario.NOMBRE2 = afiliado.NOMBRE2;
                beneficiario.APELLIDO1 = afiliado.APELLIDO1;
                beneficiario.APELLIDO2 = afiliado.APELLIDO2;
                beneficiario.ESTADOCIVIL = afiliado.CODESTADOCIVIL ?? 0;
                beneficiario.EMAIL = afiliado.EMAIL;
                beneficiario.VERIFICAEMAIL = afiliado.EMAIL;
                beneficiario.CODTIPODISCAPACIDAD = afiliado.CODTIPODISCAPACIDAD ?? 0;
                beneficiario.CODGRADODISCAPACIDAD = afiliado.CODGRADODISCAPACIDAD ?? 0;
                beneficiario.VERIFICATELEFONOCELULAR = afiliado.CELULAR;
                beneficiario.CODEMPLEADO = codEmpleado;
                beneficiario.CODTIPOAFILIADO = afiliado.CODTIPOAFILIADO;
            }
            using (var procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                var procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                beneficiario.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                beneficiario.CODPROCESONOVEDAD = codProcesoNovedad;
                beneficiario.DECLAROINFORMACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZANOTIFICACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"), "Configurar mensaje").ToString();
                beneficiario.ESCERTIFICADODISCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("ESCERDIS"), "Configurar mensaje").ToString();

                beneficiario.INFORMACIONUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIU"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZAVALORUPCTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAU"), "Configurar mensaje").ToString();
                beneficiario.INFORMACIONCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCIC"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZADESCUENTONOMINATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAD"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZAPAGODIRECTOTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAP"), "Configurar mensaje").ToString();
                beneficiario.AUTORIZANOTIFICACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCAN"), "Configurar mensaje").ToString();
                beneficiario.DECLAROINFORMACIONTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIPCDI"), "Configurar mensaje").ToString();
                beneficiario.MENSAJERETIROANTICIPADO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("MSGRETIROANT"), "Configurar mensaje").ToString();
                beneficiario.MOSTRARDATOS = true;

            }
            using (var novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(beneficiario.CODNOVEDAD);
                beneficiario.CODESTADONOVEDAD = novedad.CODESTADONOVEDAD;
                beneficiario.CODTIPONOVEDAD = novedad.CODTIPONOVEDAD;
                beneficiario.CODMOTIVORETIRO = novedad.CODMOTIVORETIROBENEFICIARIO;
                beneficiario.FECHAEFECTIVARETIRO = novedad.FECHAEFECTIVARETIRO;
                beneficiario.NUEVOCODTIPOAFILIADO = novedad.NUEVOCODTIPOAFILIADO;
            }
            return beneficiario;
        }

        /// <summary>
        /// Saves a data-change novedad; with UsaBDFOMAG "S" it runs the local method below.
        /// </summary>
        public bool NovedadesBeneficiarioPadreCotizanteAPI(PadreCotizanteViewModel beneficiarioViewModel)
        {
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return NovedadesBeneficiarioPadreCotizante(beneficiarioViewModel);
            else
            {              
                return false;
            }
        }
        /// <summary>
        /// Validates the form, builds the novedad with uppercased names and optional
        /// document-change and court-ruling fields, then completes the current step as Cumplido
        /// with the novedad data. The phase's documents are checked again after the transition.
        /// </summary>
        public bool NovedadesBeneficiarioPadreCotizante(PadreCotizanteViewModel beneficiarioViewModel)
        {
            ValidarPadreCotizanteDatos(beneficiarioViewModel);

            // NOMBRE1 and APELLIDO1 are uppercased directly and must not be null. The second name
            // and surname become "" when blank. New document fields are kept only when
            // CAMBIODOCUMENTO is set, otherwise type 0 and number "0".
            var novedad = new Novedad_MFM
            {
                CODNOVEDAD = beneficiarioViewModel.CODNOVEDAD,
                CODESTADONOVEDAD = beneficiarioViewModel.CODESTADONOVEDAD,
                CODPARENTESCO = beneficiarioViewModel.CODPARENTESCO,
                CODTIPODOCUMENTO = beneficiarioViewModel.TIPODOCUMENTO,
                NUMERODOCUMENTO = beneficiarioViewModel.NUMERODOCUMENTO,
                FECHANACIMIENTO = beneficiarioViewModel.FECHANACIMIENTO,
                CODCIUDADNACIMIENTO = beneficiarioViewModel.CODCIUDADNACIMIENTO,
                NOMBRE1 = beneficiarioViewModel.NOMBRE1.ToUpper(),
                NOMBRE2 = string.IsNullOrWhiteSpace(beneficiarioViewModel.NOMBRE2) ? "" : beneficiarioViewModel.NOMBRE2.ToUpper(),
                APELLIDO1 = beneficiarioViewModel.APELLIDO1.ToUpper(),
                APELLIDO2 = string.IsNullOrWhiteSpace(beneficiarioViewModel.APELLIDO2) ? "" : beneficiarioViewModel.APELLIDO2.ToUpper(),
                CODSEXO = beneficiarioViewModel.CODSEXO,
                GRUPOSANGUINEO = beneficiarioViewModel.GRUPOSANGUINEO,
                CODESTADOCIVIL = beneficiarioViewModel.ESTADOCIVIL,
                CELULAR = beneficiarioViewModel.TELEFONOCELULAR,
                TELEFONO = beneficiarioViewModel.TELEFONO,
                EMAIL = beneficiarioViewModel.EMAIL,
                CODTIPODISCAPACIDAD = beneficiarioViewModel.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = beneficiarioViewModel.CODGRADODISCAPACIDAD,

                CAMBIODOCUMENTO = beneficiarioViewModel.CAMBIODOCUMENTO ? "1" : "0",

                CODCIUDADRESIDENCIA = beneficiarioViewModel.CODCIUDADRESIDENCIA,
                DIRECCION = beneficiarioViewModel.DIRECCIONCOMPLETA,
                FALLOJUDICIAL = beneficiarioViewModel.FALLOJUDICIAL,
                CODTIPOFALLO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.CODTIPOFALLO : 0,
                NUMEROFALLO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.NUMEROFALLO : null,
                FECHAFALLO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.FECHAFALLO : null,
                FECHAINICIAL = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.FECHAINICIAL : null,
                FECHAFINAL = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.FECHAFINAL : null,
                CODTERCERO = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) ? beneficiarioViewModel.CODTERCERO : null,
                ORDENPRIORIDAD = !String.IsNullOrWhiteSpace(beneficiarioViewModel.FALLOJUDICIAL) && beneficiarioViewModel.FALLOJUDICIAL == "S" ? 1 : 5,
                NUEVOCODTIPODOCUMENTO = beneficiarioViewModel.CAMBIODOCUMENTO ? beneficiarioViewModel.NUEVOTIPODOCUMENTO : 0,
                NUEVONUMERODOCUMENTO = !beneficiarioViewModel.CAMBIODOCUMENTO ? "0" : beneficiarioViewModel.NUEVONUMERODOCUMENTO,
                CODTIPOAFILIADO = beneficiarioViewModel.CODTIPOAFILIADO
            };
            // Resubmitting a returned request sets priority 2, overriding the 1 or 5 chosen from
            // the court ruling in the initializer.
            if (beneficiarioViewModel.CODESTADONOVEDAD == (decimal)Modelo.EnumNovedadEstado.DevueltaPorEntidad)
                novedad.ORDENPRIORIDAD = 2;
            // Uses the transition variant without phase or padre cotizante row, since data-change
            // requests save only the novedad.
            TransaccionSiguientePasoNovedades(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.CODPROCESONOVEDAD, Modelo.EnumPadreCotizanteEstadoPaso.Cumplido, novedad);
            
            // The same document check already ran inside ValidarPadreCotizanteDatos with the same
            // novedad and phase.
            RespuestaPadreCotizante_M respuestaPadreCotizante = ValidarDocumentos(beneficiarioViewModel.CODNOVEDAD, beneficiarioViewModel.FASE);

            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);

            return true;
        }

        /// <summary>
        /// Same step transition as TransaccionSiguientePaso, but it hands only the novedad to
        /// TransaccionSiguientePasoNovedades in the data layer. The configured action is chosen
        /// with the state carried in the novedad argument.
        /// </summary>
        public void TransaccionSiguientePasoNovedades(decimal codNovedad, decimal codProcesoNovedad, EnumPadreCotizanteEstadoPaso estadoPaso, Novedad_MFM novedad)
        {            
            ProcesoNovedad_MFM procesoNovedadSiguiente = null;
            var codEstadoPaso = (decimal)estadoPaso;

            var procesoNovedad = SeleccionarProceso(codProcesoNovedad);
            var procesoAccion = SeleccionarProcesoAccion(procesoNovedad.CODPROCESOPASO, novedad.CODESTADONOVEDAD, codEstadoPaso);

            decimal? codEstadoNovedad = null;
            if (procesoAccion != null)
            {
                codEstadoNovedad = procesoAccion.CODESTADONOVEDAD;

                if (procesoAccion.CODPROCESOPASOSIGUIENTE != null)
                {
                    procesoNovedadSiguiente = new ProcesoNovedad_MFM
                    {
                        CODNOVEDAD = codNovedad,
                        CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                        CODESTADOPASO = procesoAccion.CODESTADOPASOSIGUIENTE.Value
                    };
                }
            }

            // When no action matches, codEstadoNovedad is null and procesoNovedadSiguiente is
            // null, so only the current step's closing state and the novedad data are passed on.
            _padreCotizanteBD.TransaccionSiguientePasoNovedades(codProcesoNovedad, codEstadoPaso, procesoNovedadSiguiente, novedad, codEstadoNovedad);
        }

        /// <summary>
        /// Returns how many months are left before the affiliate found by document type and number
        /// may be withdrawn. It is 0 when the withdrawal reason does not apply the clause, when no
        /// affiliation date or permanence period exists, or when the period has already ended.
        /// </summary>
        public int ObtenerCantidadMeses(decimal codMotivo, decimal codTipoDoc, string numdoc)
        {
            string apClausua = "N";

            // Reason 0 means no reason chosen and always goes on to the calculation; any other
            // reason applies the clause only when AplicaClausula returns "S".
            if(codMotivo !=0)
                apClausua= _padreCotizanteBD.AplicaClausula(codMotivo);

            double respuesta = 0;

            // The permanence period in months is the CODSALIDA of MESESPERMRETIRO for entry "S"; a
            // value of "0" turns the calculation off. It must be an integer, since Convert.ToInt32
            // parses it below.
            string aplicaClausula = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'MESESPERMRETIRO' AND CODENTRADA = " + Motor.Sql.Cadena("S"), "0").ToString();


            if ((apClausua == "S" && codMotivo !=0) || codMotivo == 0)
            {

                var afiliado = _padreCotizanteBD.TraerAfiliado(codTipoDoc, numdoc);

                // An affiliate without FECHAAFILIACION is treated as free to withdraw, returning
                // 0.
                if (afiliado.FECHAAFILIACION != null && aplicaClausula != "0")
                {
                    int mesespermRetiro = Convert.ToInt32(aplicaClausula);

                    // The end of the permanence period is the affiliation date plus the configured
                    // months. Only an end date still in the future produces a non-zero result.
                    DateTime fechaRetiro = afiliado.FECHAAFILIACION.Value.AddMonths(mesespermRetiro);

                    if (fechaRetiro > DateTime.Now)
                    {

                        DateTime inicio = DateTime.Now;

                        TimeSpan dias = fechaRetiro - inicio;
                        double diasDive = dias.TotalDays;

                        // Months are approximated as 30 days of remaining time. Example: about 75
                        // remaining days give 2.5, and Convert.ToInt32 rounds half to even, so the
                        // result is 2. About 80 days give 2.67, which becomes 3.
                        respuesta = diasDive / 30;
                    }



                }

                // TraerAfiliado must return a record here, since its FECHAAFILIACION is read
                // without a null check.
                return Convert.ToInt32(respuesta);



            }
            else
                return 0;
        }

        /// <summary>
        /// Returns the padre cotizante history rows for a document number as the data layer builds
        /// them.
        /// </summary>
        public List<FiltroHistorialItem> ConsultaHistorialPadreCotizante(string numDoc)
        {
            var resultado = _padreCotizanteBD.ConsultaHistorialPadreCotizante(numDoc);           

            return resultado;
        }

        /// <summary>
        /// Loads the monthly payment information for a padre cotizante document from the data
        /// layer.
        /// </summary>
        public MensualidadPago_M CargarInformacionMensualidadPago(string numDoc)
        {
            return _padreCotizanteBD.CargarInformacionMensualidadPago(numDoc);
        }

        /// <summary>
        /// Loads payment data for one novedad, payment type and period for a document number.
        /// </summary>
        public MensualidadPago_M CargarInformacionPago(string numDoc, decimal codNovedad, string tipoPago, string periodoPago)
        {
            return _padreCotizanteBD.CargarInformacionPago(numDoc, codNovedad, tipoPago, periodoPago);

        }
        /// <summary>
        /// Validates and then stores a monthly payment. It is saved with payment state 1 and the
        /// next consecutive number for the padre cotizante document.
        /// </summary>
        public void GuardarMensualidadPago(MensualidadPago_M modelo)
        {
            ValidarMensualidadPago(modelo);
            // The consecutive number is read just before the insert, and the contributor's
            // document number is the employee code written as text.
            var mensualidad = new MensualidadPago_MFM
            {
                CODCUPONPAGO = modelo.CodCuponPago,
                CODEMPLEADO = modelo.CodEmpleado,
                CODENTIDAD = modelo.CodEntidad,
                CODMEDIOPAGO = modelo.CodMedioPago,
                CODNOVEDAD = modelo.CodNovedad,
                CODTIPODOCUMENTOCOT = modelo.CodTipoDocumentoCot,
                CODTIPODOCUMENTOPADRECOT = modelo.CodTipoDocumentoPadreCot,
                CONSECUTIVO = _padreCotizanteBD.ObtenerConsecutivoMensualidad(modelo.NumeroDocumentoPadreCot),
                FECHAPAGO = modelo.FechaPAgo,
                NOMBREPADRECOTIZANTE = modelo.NombrePadreCotizante,
                NUMERODOCUMENTOCOT = modelo.CodEmpleado.ToString(),
                NUMERODOCUMENTOPADRECOT = modelo.NumeroDocumentoPadreCot,
                PERIODOPAGO = modelo.PeriodoPago,
                VALORPAGADO = modelo.ValorPagado,
                CODESTADOPAGO = 1
            };
            _padreCotizanteBD.GuardarMensualidadPago(mensualidad);
        }

        /// <summary>
        /// Passes edits straight to the data layer; unlike GuardarMensualidadPago, it runs no
        /// document or duplicate checks.
        /// </summary>
        public void EditarMensualidadPago(MensualidadPago_M modelo)
        {
            _padreCotizanteBD.EditarMensualidadPago(modelo);

        }
        /// <summary>
        /// A payment needs every required phase-4 document for its period uploaded, and no earlier
        /// payment for the same novedad and period. Either failure throws before anything is saved.
        /// </summary>
        public void ValidarMensualidadPago(MensualidadPago_M modelo)
        {
            // Phase 4 is the fixed document phase for monthly payments; the check runs per period
            // through CargarDocumentosMensualidad.
            var respuestaPadreCotizante = ValidarDocumentosMensPago(modelo.CodNovedad, 4, modelo.PeriodoPago);
            if (respuestaPadreCotizante.EsValido == 0) throw new ApplicationException(respuestaPadreCotizante.Mensaje);
            // Any count above zero for this novedad and period counts as a duplicate, so each
            // period can be paid only once per novedad.
            decimal existeMensualidad = _padreCotizanteBD.ConsultarMensualidadPago(modelo.CodNovedad, modelo.PeriodoPago);
            if (existeMensualidad > 0)
            {
                throw new ApplicationException("Ya existe un registro para este periodo de pago y esta novedad");

            }
        }


    }
}
