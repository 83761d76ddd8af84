/*
 * Drives the pension benefit workflow for the PE area through paired GET/POST actions that load
 * select lists into ViewData, call the process layer and render or redirect. A filter screen and a
 * creation form both check roles, require an employee code and store it in the session. The
 * creation form validates the model and passes it through TempData, as JSON, to the pension type
 * screen, which creates the process and redirects to its detail view. Whenever a model names an
 * external employee, that person's records are fetched with the entity's connection string and
 * passed to the process layer. Errors become on-page messages, and the same model is rendered
 * again.
 */
using System;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Proceso.PE.TO;
using FendaNo.Web.Controllers;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action needs the named authorization policy; some actions also check roles inside
    /// their bodies.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionPensionController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Handles identification, creation, validation, loading and withdrawal of pension
        /// processes; all actions here share it.
        /// </summary>
        private readonly ProcesoPrestacionPensionPrc _procesoPrestacionPensionPrc;        
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        private readonly UsuarioBD _usuarioBD;

        /// <summary>
        /// Set in the constructor and used only to write the employee code into the session.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor = null;
        /// <summary>
        /// All helpers are built from the same Motor passed to the base class. _usuarioExternoPrc,
        /// Motor and CodEntidad are inherited members, not declared in this class.
        /// </summary>
        public PrestacionPensionController(Motor motor, IHttpContextAccessor httpContextAccessor)
            : base(motor, httpContextAccessor)
        {
            _procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(motor);            
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _httpContextAccessor = httpContextAccessor;
            _usuarioBD = new UsuarioBD(motor);
        }

        /// <summary>
        /// Identificar el tipo de pensión de acuerdo con la información laboral de un empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codTipoTramitePension"></param>
        /// <param name="codEntidad"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult IdentificarTipoPension(decimal codEmpleado,
                                                    decimal codTipoTramitePension,
                                                    decimal codEntidad)
        {
            // A zero entity code falls back to the controller's CodEntidad, so codEntidad=0 with
            // CodEntidad=5 gives a model with entity 5.
            var model = new CrearPensionViewModel_TO()
            {
                CodEmpleado = codEmpleado,
                CodTipoTramitePension = codTipoTramitePension,
                CodEntidad = codEntidad == 0 ? CodEntidad : codEntidad,
            };
            try
            {
                // Loaded before any call that may throw, so the view still has its pension type
                // list when an error message is shown.
                CargarListaTipoPension();

                // When the Crear POST left a serialized model, it replaces the one built from the
                // query string as a whole. Reading TempData marks the entry for removal, so a
                // later reload relies on the query values.
                if (TempData["CrearPensionViewModel"] != null)
                {
                    model = JsonConvert.DeserializeObject<CrearPensionViewModel_TO>((string)TempData["CrearPensionViewModel"]);                    
                }

                // The deserialized model can carry an entity code of zero or less, so the
                // inherited CodEntidad is applied again here.
                if (model.CodEntidad <= 0)
                {
                    model.CodEntidad = CodEntidad;
                }

                UsuarioExterno_M_TO usuarioExternoOrigen = null;
                // External user data is looked up only when an external employee name is present.
                // CodEmpleado.Value throws if the code is null, and the general catch below
                // handles it.
                if (!string.IsNullOrEmpty(model.NombreEmpleadoBUE))
                {
                    string cadenaConexion = _usuarioExternoPrc.ObtenerCadenaConexion(Motor, model.CodEntidad);
                    usuarioExternoOrigen = new UsuarioExterno_M_TO()
                    {
                        UsuarioExterno = _usuarioExternoPrc.Seleccionar(model.CodTipoDocumentoBUE, model.NumeroDocumentoBUE, cadenaConexion),
                        UsuarioExternoEmpleado = _usuarioExternoPrc.SeleccionarEmpleado(model.CodTipoDocumentoBUE, model.NumeroDocumentoBUE, model.CodEmpleado.Value,                                                                                         model.MotivoAccesoBUE, cadenaConexion)
                    };
                }
                // Receives null as the external user when no external name was given.
                _procesoPrestacionPensionPrc.IdentificarPrestacion(model, usuarioExternoOrigen);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Reached on success and on error alike, so the user always sees the identification
            // screen.
            return View(model);
        }

        /// <summary>
        /// Identificar el tipo de pensión de acuerdo con la información laboral de un empleado
        /// </summary>
        /// <param name="crearViewModel"></param>
        /// <param name="buscar"></param>
        /// <param name="crear"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult IdentificarTipoPension(CrearPensionViewModel_TO crearViewModel, string buscar, string crear)
        {
            try
            {
                CargarListaTipoPension();

                // A non-blank buscar submit does no work and falls through to render the posted
                // model. Any other submit creates the process.
                if (!String.IsNullOrWhiteSpace(buscar))
                {
                }
                else
                {
                    UsuarioExterno_M_TO usuarioExternoOrigen = null;
                    if (!string.IsNullOrEmpty(crearViewModel.NombreEmpleadoBUE))                    
                    {
                        string cadenaConexion = _usuarioExternoPrc.ObtenerCadenaConexion(Motor, crearViewModel.CodEntidad);
                        usuarioExternoOrigen = new UsuarioExterno_M_TO()
                        {
                            UsuarioExterno = _usuarioExternoPrc.Seleccionar(crearViewModel.CodTipoDocumentoBUE, crearViewModel.NumeroDocumentoBUE, cadenaConexion),
                            UsuarioExternoEmpleado = _usuarioExternoPrc.SeleccionarEmpleado(crearViewModel.CodTipoDocumentoBUE, crearViewModel.NumeroDocumentoBUE, crearViewModel.CodEmpleado.Value,
                                                                                        crearViewModel.MotivoAccesoBUE, cadenaConexion)
                        };
                    }

                    // Returns the new benefit code, which is the only route value the detail
                    // action needs.
                    var codPrestacion = _procesoPrestacionPensionPrc.CrearProcesoPrestacion(crearViewModel, 
                                                                                            usuarioExterno: usuarioExternoOrigen);
                    return RedirectToActionPermanent("ProcesoPrestacionPension", new { codPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                // Business errors appear as a warning showing only their message; other exceptions
                // go through the general message helper.
                AgregarMensaje("Advertencia", ex.Message, "warning");
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(crearViewModel);
        }

        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            // Starts with an empty filter, so the page first shows only the lists.
            var procesoPrestacionPensionFiltro = new ProcesoPrestacionPensionFiltroViewModel_TO();
            try
            {
                CargarListaTipoTramite();
                CargarListaMotivoAcceso();
                await CargarListaTipoDocumento();
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(procesoPrestacionPensionFiltro);
        }

        [HttpPost]
        public async Task<ActionResult> Filtro(ProcesoPrestacionPensionFiltroViewModel_TO procesoPrestacionPensionFiltro)
        {
            try
            {
                // Either of the two roles is enough. When the check fails, the exception skips the
                // list loading below, and the view is rendered with the posted filter and no
                // lists.
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO", "ConsultorTO" });
                if (!tieneRol.Result)
                    throw new ApplicationException("No tiene permisos para realizar esta acción.");

                CargarListaTipoTramite();
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();

                // A missing or non-positive employee code stops here with a message, after the
                // lists are loaded, so the form can be shown again.
                if (procesoPrestacionPensionFiltro.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(procesoPrestacionPensionFiltro);
                }

                UsuarioExterno_M_TO usuarioExterno = null;
                if (!string.IsNullOrEmpty(procesoPrestacionPensionFiltro.NombreEmpleadoBUE))
                {
                    // Here CodEntidad is nullable, and .Value throws when no entity was posted;
                    // the general catch reports it.
                    string cadenaConexion = _usuarioExternoPrc.ObtenerCadenaConexion(Motor, procesoPrestacionPensionFiltro.CodEntidad.Value);
                    usuarioExterno = new UsuarioExterno_M_TO()
                    {
                        UsuarioExterno = _usuarioExternoPrc.Seleccionar(procesoPrestacionPensionFiltro.CodTipoDocumentoBUE, procesoPrestacionPensionFiltro.NumeroDocumentoBUE, cadenaConexion),
                        UsuarioExternoEmpleado = _usuarioExternoPrc.SeleccionarEmpleado(procesoPrestacionPensionFiltro.CodTipoDocumentoBUE, procesoPrestacionPensionFiltro.NumeroDocumentoBUE, procesoPrestacionPensionFiltro.CodEmpleado,
                                                                                    procesoPrestacionPensionFiltro.MotivoAccesoBUE, cadenaConexion)
                    };
                }

                // Stored as a string before the process loads, so the session keeps the code even
                // if loading fails.
                _httpContextAccessor.HttpContext.Session.SetString("codEmpleadoPension", procesoPrestacionPensionFiltro.CodEmpleado.ToString());
                // The filter is replaced by the process result. If the call throws, the view shows
                // the posted filter instead.
                procesoPrestacionPensionFiltro = _procesoPrestacionPensionPrc.CargarProcesoPrestacionFiltro(procesoPrestacionPensionFiltro, usuarioExterno);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(procesoPrestacionPensionFiltro);
        }

        /// <summary>
        /// JSON endpoint: success returns { result }, and a failure returns { error = 0, mensaje }
        /// with the exception text. The decimal document number is turned into a string for the
        /// lookup.
        /// </summary>
        public async Task<JsonResult> ObtenerCodEntidad(decimal numeroDocumento)
        {
            try
            {
                var codEntidad = _procesoPrestacionPensionPrc.ObtenerCodEntidad(numeroDocumento.ToString());
                return Json(new
                {
                    result = codEntidad,
                });
            }
            catch (Exception ex)
            {
                return Json(new { error = 0, mensaje = ex.Message });
            }
            
        }

        [HttpGet]
        public async Task<ActionResult> Crear()
        {
            var crearViewModel = new CrearPensionViewModel_TO();
            try
            {
	            // Only GestionarTO may start a creation; the filter also allows ConsultorTO.
	            var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
	            if (!tieneRol.Result)
		            throw new ApplicationException("No tiene permisos para realizar esta acción.");

                CargarListaTipoTramite();
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(crearViewModel);
        }

        [HttpPost]
        public async Task<ActionResult> Crear(CrearPensionViewModel_TO crearViewModel)
        {
            try
            {
	            var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
	            if (!tieneRol.Result)
		            throw new ApplicationException("No tiene permisos para realizar esta acción.");

	            CargarListaTipoTramite();
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();

                // Same employee code guard as the filter; the lists are already in ViewData for
                // the re-rendered form.
                if (crearViewModel.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(crearViewModel);
                }

                // Written before validation, so the session holds the code even when validation
                // rejects the model.
                _httpContextAccessor.HttpContext.Session.SetString("codEmpleadoPension", crearViewModel.CodEmpleado.ToString());
                // Validation errors thrown here keep the user on the creation form, because the
                // TempData and redirect lines below never run.
                _procesoPrestacionPensionPrc.ValidarPrestacionPension(crearViewModel);
                // Carries the whole model across the redirect as JSON; the IdentificarTipoPension
                // GET reads it back.
                TempData["CrearPensionViewModel"] = JsonConvert.SerializeObject(crearViewModel);
                // The key fields also travel as route values, so the target action can build a
                // model when TempData is empty.
                return RedirectToActionPermanent("IdentificarTipoPension", new { codEmpleado = crearViewModel.CodEmpleado, codTipoTramitePension = crearViewModel.CodTipoTramitePension, codEntidad = crearViewModel.CodEntidad});
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(crearViewModel);
        }

        /// <summary>
        /// Obtener la información del proceso de calificación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ProcesoPrestacionPension(decimal codPrestacion)
        {
            var viewModel = new ProcesoPrestacionPensionViewModel_TO();
            try
            {
                CargarListaTipoTramite();

                // The code must be set before loading, because CargarProcesoPension reads it and
                // returns the model that replaces this one.
                viewModel.CodPrestacion = codPrestacion;
                viewModel = _procesoPrestacionPensionPrc.CargarProcesoPension(viewModel);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(viewModel);
        }

        private void CargarListaTipoTramite()
        {
            // The value and text names must match the uppercase property names of the loaded type,
            // or the SelectList cannot bind them.
            var lsTramite = CargarListaPE_TO<Modelo.PE.TipoTramitePension_MPE>();
            ViewData["TipoTramite"] = new SelectList(lsTramite, "CODTIPOTRAMITEPENSION", "TIPOTRAMITEPENSION");
        }

        [HttpPost]
        public JsonResult Cancelar(decimal codCertificacion)
        {
            try
            {
                // A new process object is built for each call instead of using a field.
                var prcI = new PrestacionPrc(Motor);
                prcI.Cancelar(codCertificacion);

                // In this endpoint error = 1 means success and error = 0 means failure, the same
                // failure shape as ObtenerCodEntidad.
                return Json(new
                {
                    error = 1
                });
            }
            catch (Exception ex)
            {
                return Json(new { error = 0, mensaje = ex.Message });
            }
        }

        public async Task<ActionResult> Desistir(decimal codPrestacion)
        {
            var desistirModelo = new DesistirPensionViewModel_TO();
            try
            {
                // Loaded before the data, so the withdrawal view keeps its reason list even when
                // CargarDesistir throws.
                await CargarListaMotivoDesistimiento();
                desistirModelo = _procesoPrestacionPensionPrc.CargarDesistir(codPrestacion);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(desistirModelo);
        }

        [HttpPost]
        public async Task<ActionResult> Desistir(DesistirPensionViewModel_TO desistirModelo)
        {
            try
            {
                // Reloaded on POST so the reason list is present if withdrawal fails and the form
                // is shown again.
                await CargarListaMotivoDesistimiento();
                _procesoPrestacionPensionPrc.Desistir(desistirModelo);

                // After a successful withdrawal the user goes back to the process detail for the
                // same benefit code.
                return RedirectToActionPermanent("ProcesoPrestacionPension", new { codPrestacion = desistirModelo.CodPrestacion });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(desistirModelo);
        }

        /// <summary>
        /// Fills the reason dropdown used by both Desistir actions.
        /// </summary>
        private async Task CargarListaMotivoDesistimiento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaMotivoDesistimiento();
            ViewData["ListaMotivoDesistimiento"] = new SelectList(lsSel, "CODMOTIVODESISTIMIENTO", "MOTIVODESISTIMIENTO");
        }

        /// <summary>
        /// Fills the document type dropdown used by the filter and creation forms for the external
        /// employee fields.
        /// </summary>
        private async Task CargarListaTipoDocumento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento();
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        /// <summary>
        /// Fills the pension type dropdown on the identification screen, using the same generic
        /// loader as the procedure type list.
        /// </summary>
        private void CargarListaTipoPension()
        {
            var lsTipoPension = CargarListaPE_TO<Modelo.PE.TipoPension_MPE>();
            ViewData["ListaTipoPension"] = new SelectList(lsTipoPension, "CODTIPOPENSION", "TIPOPENSION");
        }
    }
}
