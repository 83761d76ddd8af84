/*
 * Drives the certification pages of a prestación: a search by employee, creation of a
 * certification process, viewing one by its code and a JSON cancel action. Page actions fill the
 * ViewData drop-down lists before the step that builds or loads the model. The lists are
 * certification reasons and, for search and create, document types. Search and create check roles
 * through UsuarioBD. Errors of either caught type go to AgregarMensaje, and the same view is
 * returned with the model as it stands. The entity code is read lazily from the employee record
 * and cached in _codEntidad, so CodEmpleado must be set before CodEntidad is first read.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.PP.TO;
using ClasesGeneralesPrc = FendaNo.Proceso.PE.TO.ClasesGeneralesPrc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionCertificacionController : CertificacionBaseController
    {
        private readonly ProcesoCertificacionPrc _procesoCertificacionPrc;
        private readonly CertificacionPrc _certificacionPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        private readonly UsuarioBD _usuarioBD;
        private readonly EmpleadoPrc _empleadoPrc;
        /// <summary>
        /// Zero means "not loaded yet"; the CodEntidad getter fills it at most once per successful
        /// lookup in this controller instance.
        /// </summary>
        private decimal _codEntidad;

        public PrestacionCertificacionController(Motor motor,
                                                 IHttpContextAccessor httpContextAccessor
            ) : base(motor, httpContextAccessor)
        {
            _procesoCertificacionPrc = new ProcesoCertificacionPrc(motor);
            _certificacionPrc = new CertificacionPrc(motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _usuarioBD = new UsuarioBD(motor);
            _empleadoPrc = new EmpleadoPrc(motor);
        }

        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            // Created before the try so the view gets a model even when loading the lists fails.
            ProcesoCertificacionFiltroViewModel_TO procesoCertificacionFiltro = new ProcesoCertificacionFiltroViewModel_TO();

            try
            {
                CargarListaMotivoCertificacion();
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

            return View(procesoCertificacionFiltro);
        }

        [HttpPost]
        public async Task<ActionResult> Filtro(ProcesoCertificacionFiltroViewModel_TO procesoCertificacionFiltro)
        {
            try
            {
                // The task's Result is read synchronously, blocking until the role lookup ends;
                // either of the two roles allows the search.
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO", "ConsultorTO" });
                // Throwing here skips the list loads below, so a refused user sees the view
                // without its drop-downs.
                if (!tieneRol.Result) throw new ApplicationException("No tiene permisos para realizar esta acción.");

                CargarListaMotivoCertificacion();
                await CargarListaTipoDocumento();

                // A zero or negative code stops the search with a message; the lists are already
                // loaded for the returned view.
                if (procesoCertificacionFiltro.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(procesoCertificacionFiltro);
                }

                // CodEmpleado is assigned before CodEntidad is read three lines down, because the
                // entity lookup uses the employee code.
                CodEmpleado = procesoCertificacionFiltro.CodEmpleado;
                // These values come from this controller's inherited state, not from the form, so
                // they overwrite whatever was posted.
                procesoCertificacionFiltro.CodTipoDocumento = CodTipoDocumento;
                procesoCertificacionFiltro.NumeroDocumento = NumeroDocumento;
                procesoCertificacionFiltro.CodEntidad = CodEntidad;
                // The returned object replaces the posted model, so the view shows the loaded
                // search data.
                procesoCertificacionFiltro = _procesoCertificacionPrc.CargarProcesoCertificacionFiltro(procesoCertificacionFiltro);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(procesoCertificacionFiltro);
        }

        [HttpGet]
        public async Task<ActionResult> Crear()
        {
            CrearViewModel_TO crearViewModel = new CrearViewModel_TO();

            try
            {
                // Opening the form needs GestionarTO; ConsultorTO alone is refused.
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
                if (!tieneRol.Result) throw new ApplicationException("No tiene permisos para realizar esta acción.");

                CargarListaMotivoCertificacion();
                await CargarListaTipoDocumento();

                // The flag comes from the HAB_CETIL_CERT setting, with "N" passed as the default.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                // The form is prefilled with the document and employee codes this controller
                // already holds.
                crearViewModel.CodTipoDocumento = CodTipoDocumento;
                crearViewModel.NumeroDocumento = NumeroDocumento;
                crearViewModel.CodEmpleado = CodEmpleado;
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
        public async Task<ActionResult> Crear(CrearViewModel_TO crearViewModel)
        {
            try
            {
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
                if (!tieneRol.Result) throw new ApplicationException("No tiene permisos para realizar esta acción.");

                CargarListaMotivoCertificacion();
                await CargarListaTipoDocumento();
                // Set again here because the view is shown again with it if creation throws.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                // The new code becomes the codCertificacion route value; RedirectToActionPermanent
                // answers with a 301 status.
                object codCertificacion = _procesoCertificacionPrc.CrearProcesoCertificacion(crearViewModel);
                return RedirectToActionPermanent("ProcesoCertificacion", new { codCertificacion });

            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Reached only after an exception; the posted model goes back so the user keeps what
            // was entered.
            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoCertificacion(decimal codCertificacion)
        {
            ProcesoCertificacionViewModel_TO procesoCertificacion = new ProcesoCertificacionViewModel_TO();

            try
            {
                // Only the reasons list is loaded for this page; document types are not.
                CargarListaMotivoCertificacion();

                procesoCertificacion.CodCertificacion = codCertificacion;
                procesoCertificacion = _procesoCertificacionPrc.CargarProcesoCertificacion(procesoCertificacion);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(procesoCertificacion);
        }

        private async Task CargarListaTipoDocumento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento();
            // The option value is CODTIPODOCUMENTO and the visible text TIPODOCUMENTO.
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }

        private void CargarListaMotivoCertificacion()
        {
            var lsSel = _certificacionPrc.CargarListaMotivoCertificacion();
            ViewData["ListaMotivoCertificacion"] = new SelectList(lsSel, "CODMOTIVOCERTIFICACION", "MOTIVOCERTIFICACION");
        }

        [HttpPost]
        public JsonResult Cancelar(decimal codCertificacion)
        {
            try
            {
                // Success returns result 1; any exception returns result 0 with its message under
                // "mensaje".
                _certificacionPrc.Cancelar(codCertificacion);
                return Json(new { result = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mensaje = ex.Message });
            }
        }

        public decimal CodEntidad
        {
            get
            {
                // Example: on the first read _codEntidad is 0, so the entity for CodEmpleado is
                // looked up. If it comes back as 12, later reads return 12 with no further lookup.
                // If it comes back as 0, an exception is thrown and the next read tries the lookup
                // again.
                if (_codEntidad == 0)
                {
                    _codEntidad = Convert.ToDecimal(_empleadoPrc.ObtenerEntidad(CodEmpleado).CODENTIDAD);

                    if (_codEntidad == 0)
                        throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }

                return _codEntidad;
            }
        }
    }
}
