/*
 * Drives the cesantías prestación pages: a search by employee, creation of a prestación process,
 * viewing one by its code and a withdrawal (desistimiento) form. A JSON action also returns the
 * child benefit types of a chosen parent type. Because it derives from PrestacionBaseController,
 * it also exposes the document list, download, upload and delete actions for the same prestación
 * code. The search, create and withdrawal actions load their drop-down lists into ViewData before
 * calling ProcesoPrestacionPrc, so a failed request can return the same view with the lists
 * filled. Errors go to AgregarMensaje instead of being rethrown.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionCesantiasController : PrestacionBaseController
    {
        /// <summary>
        /// Source of the drop-down lists loaded by this class's own helpers.
        /// </summary>
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;
        private readonly UsuarioBD _usuarioBD;

        public PrestacionCesantiasController(Motor motor,
                                             IHttpContextAccessor httpContextAccessor
            ) : base(motor, httpContextAccessor)
        {
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
            _usuarioBD = new UsuarioBD(motor);
        }

        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            // Returned empty, with the lists loaded, on the first display of the search page.
            ProcesoPrestacionFiltroViewModel_TO prestacionModelo = new ProcesoPrestacionFiltroViewModel_TO();

            try
            {
                await CargarListaTipoPrestacionPadre();
                await CargarListaTipoTramite(false, false);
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

            return View(prestacionModelo);
        }

        [HttpPost]
        public async Task<ActionResult> Filtro(ProcesoPrestacionFiltroViewModel_TO procesoPrestacionFiltro)
        {
            try
            {
                // Result blocks the request until the role lookup ends; either GestionarTO or
                // ConsultorTO is enough to search.
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO", "ConsultorTO" });
                // A refused user gets the view without lists, since the loads below are skipped by
                // the throw.
                if (!tieneRol.Result) throw new ApplicationException("No tiene permisos para realizar esta acción.");

                await CargarListaTipoPrestacionPadre();
                await CargarListaTipoTramite(false, false);
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();

                // A zero or negative code stops the search with a message before any employee data
                // is loaded.
                if (procesoPrestacionFiltro.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(procesoPrestacionFiltro);
                }

                // Stored in the inherited CodEmpleado before the search, so later code in this
                // controller instance sees the chosen employee.
                CodEmpleado = procesoPrestacionFiltro.CodEmpleado;
                // The returned object replaces the posted model, so the view shows the loaded
                // search data.
                procesoPrestacionFiltro = _procesoPrestacionPrc.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(procesoPrestacionFiltro);
        }

        [HttpGet]
        public async Task<ActionResult> Crear()
        {
            CrearViewModel_TO crearViewModel = new CrearViewModel_TO();

            try
            {
                // Only GestionarTO may open the creation form, which starts empty apart from the
                // lists.
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
                if (!tieneRol.Result) throw new ApplicationException("No tiene permisos para realizar esta acción.");

                await CargarListaTipoPrestacionPadre();
                await CargarListaTipoTramite(false, false);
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
        public async Task<ActionResult> Crear(CrearViewModel_TO crearViewModel)
        {
            try
            {
                var tieneRol = _usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "GestionarTO" });
                if (!tieneRol.Result) throw new ApplicationException("No tiene permisos para realizar esta acción.");

                await CargarListaTipoPrestacionPadre();
                await CargarListaTipoTramite(false, false);
                await CargarListaTipoDocumento();
                CargarListaMotivoAcceso();

                // Checked after the lists are loaded so the returned view still has its
                // drop-downs.
                if (crearViewModel.CodEmpleado <= 0)
                {
                    AgregarMensaje(new Exception("El código de empleado es requerido"));
                    return View(crearViewModel);
                }

                // The new prestación's code becomes the codPrestacionEconomica route value of a
                // 301 redirect to its detail page.
                decimal codPrestacionEconomica = _procesoPrestacionPrc.CrearProcesoPrestacion(crearViewModel);

                return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacionEconomica });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // Reached only after an exception; the posted values are shown again.
            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacionEconomica)
        {
            // Removes any pending "VALIDACION_MENSAJES" entry from TempData so messages stored by
            // an earlier request do not appear on this page.
            TempData.Remove("VALIDACION_MENSAJES");

            ProcesoPrestacionViewModel_TO procesoPrestacion = new ProcesoPrestacionViewModel_TO();

            try
            {
                procesoPrestacion.CodPrestacionEconomica = codPrestacionEconomica;
                // Only the code is set before loading; the returned, filled model replaces this
                // one.
                procesoPrestacion = _procesoPrestacionPrc.CargarProcesoPrestacion(procesoPrestacion);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(procesoPrestacion);
        }

        public async Task<ActionResult> Desistir(decimal codPrestacionEconomica)
        {
            DesistirViewModel_TO desistirModelo = new DesistirViewModel_TO();

            try
            {
                // The reasons list is loaded before the model, so it is present even when loading
                // the withdrawal data fails.
                await CargarListaMotivoDesistimiento();
                desistirModelo = _procesoPrestacionPrc.CargarDesistir(codPrestacionEconomica);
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
        public async Task<ActionResult> Desistir(DesistirViewModel_TO desistirModelo)
        {
            try
            {
                await CargarListaMotivoDesistimiento();
                // On success the user goes back to the prestación's page through a 301 redirect;
                // on failure the posted model is shown again with the reasons list.
                _procesoPrestacionPrc.Desistir(desistirModelo);
                return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacionEconomica = desistirModelo.CodPrestacionEconomica });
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

        public async Task<ActionResult> FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            await CargarListaTipoPrestacion(codTipoPrestacionPadre);
            // Serializes the SelectList that the call above stored, so each item reaches the
            // client with its option value and text.
            return Json(ViewData["ListaTipoPrestacion"]);
        }

        private async Task CargarListaTipoPrestacionPadre()
        {
            // The parent list passes -1 where CargarListaTipoPrestacion passes the chosen parent
            // code; both use the same value and text columns.
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoPrestacionSolicitud(-1);
            ViewData["ListaTipoPrestacionPadre"] = new SelectList(lsSel, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoPrestacionSolicitud(codTipoPrestacionPadre);
            // Stored under ListaTipoPrestacion, which FiltrarListaTipoPrestacion reads back right
            // after this call.
            ViewData["ListaTipoPrestacion"] = new SelectList(lsSel, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarListaTipoTramite(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoTramite();
            // The option value is CODTIPOTRAMITE and the visible text TIPOTRAMITE.
            ViewData["ListaTipoTramite"] = new SelectList(lsSel, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        private async Task CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaMotivoDesistimiento();
            // The option value is CODMOTIVODESISTIMIENTO and the visible text MOTIVODESISTIMIENTO.
            ViewData["ListaMotivoDesistimiento"] = new SelectList(lsSel, "CODMOTIVODESISTIMIENTO", "MOTIVODESISTIMIENTO");
        }

        private async Task CargarListaTipoDocumento()
        {
            var lsSel = await _clasesGeneralesPrc.CargarListaTipoDocumento();
            // The option value is CODTIPODOCUMENTO and the visible text TIPODOCUMENTO.
            ViewData["ListaTipoDocumento"] = new SelectList(lsSel, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }
    }
}
