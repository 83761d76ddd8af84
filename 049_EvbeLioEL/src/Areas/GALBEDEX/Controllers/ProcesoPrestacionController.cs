/*
 * Runs the ProcesoPrestacion screens: a filter page, a create page, a detail page reached after
 * creating or desisting, a Desistir form, and a JSON endpoint that feeds a dependent type list.
 * Form actions first put their drop-down lists into ViewBag, then call a ProcesoPrestacionPrc
 * built on Motor and disposed by its using block. For filtering and creating, session flags decide
 * whether an external-user object is passed to the process call. For Desistir, the same flags
 * decide which user identifier is passed. Failures go to MostrarMensajes, ApplicationException
 * text via Mensajes and other exceptions directly, and the original view is returned.
 */
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using CrearViewModel = FendaNo.Modelo.PE.TO.CrearViewModel_TO;
using DesistirViewModel = FendaNo.Modelo.PE.TO.DesistirViewModel_TO;
using ProcesoPrestacionFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionFiltroViewModel_TO;

using ProcesoPrestacionViewModel = FendaNo.Modelo.PE.ProcesoPrestacionViewModel;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// The view-model names in this class are aliases for FendaNo transfer types, so action
    /// signatures and the views they render work with those types.
    /// </summary>
    public class ProcesoPrestacionController : PrestacionBaseController
    {
        #region "Procesar PRESTACION"

        [HttpGet]
        public ActionResult Filtro()
        {
            // Created before the try so the view receives a model even when list loading fails.
            ProcesoPrestacionFiltroViewModel procesoPrestacionFiltro = new ProcesoPrestacionFiltroViewModel();
            try
            {
                CargarListaTipoPrestacionPadre(true, false);
                CargarListaTipoTramite(true, false);
                // CodEmpleado is the only field prefilled on the empty filter.
                procesoPrestacionFiltro.CodEmpleado = CodEmpleado;

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPrestacionFiltro);
        }

        [HttpPost]
        public ActionResult Filtro(ProcesoPrestacionFiltroViewModel procesoPrestacionFiltro)
        {
            try
            {
                CargarListaTipoPrestacionPadre(true, false);
                CargarListaTipoTramite(true, false);
                using (PE.Proceso.ProcesoPrestacionPrc procesoPrestacionPrc = new PE.Proceso.ProcesoPrestacionPrc(Motor))
                {
                    HG.Modelo.UsuarioExterno_M usuarioExterno = null;
                    // The null test must come first: unboxing a missing session value to bool
                    // would throw, and && keeps the cast from running. When the flag is absent or
                    // false, null is passed and no external-user data reaches the process call.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        // Both session entries are cast directly; if either holds an object of
                        // another type, the cast throws and the general catch reports it.
                        usuarioExterno = new HG.Modelo.UsuarioExterno_M()
                        {
                            UsuarioExterno = (HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"]
                            ,
                            UsuarioExternoEmpleado = (HG.Modelo.UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    // The result replaces the posted filter, so on failure the view echoes the
                    // user's own criteria.
                    procesoPrestacionFiltro = procesoPrestacionPrc.CargarProcesoPrestacionFiltro(procesoPrestacionFiltro, usuarioExterno);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPrestacionFiltro);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            CrearViewModel crearViewModel = new CrearViewModel();
            try
            {

                CargarListaTipoPrestacionPadre(false, true);
                CargarListaTipoTramite(false, true);
                crearViewModel.CodEmpleado = CodEmpleado;
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        [HttpPost]
        public ActionResult Crear(CrearViewModel crearViewModel)
        {
            try
            {
                CargarListaTipoPrestacionPadre(false, true);
                CargarListaTipoTramite(false, true);

                using (PE.Proceso.ProcesoPrestacionPrc procesoPrestacionPrc = new PE.Proceso.ProcesoPrestacionPrc(Motor))
                {
                    HG.Modelo.UsuarioExterno_M usuarioExterno = null;
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExterno = new HG.Modelo.UsuarioExterno_M()
                        {
                            UsuarioExterno = (HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"]
                            ,
                            UsuarioExternoEmpleado = (HG.Modelo.UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }
                    decimal codPrestacionEconomica = procesoPrestacionPrc.CrearProcesoPrestacion(crearViewModel, usuarioExterno, false);
                    // On success the permanent redirect opens ProcesoPrestacion with the new code;
                    // the final return View runs only after a caught exception, with the lists
                    // already reloaded above.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacionEconomica = codPrestacionEconomica });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(crearViewModel);
        }

        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacionEconomica)
        {
            // Removing the key at the start means an entry stored under that name by an earlier
            // request is not available to this render or to later requests, even if the load below
            // fails.
            TempData.Remove("VALIDACION_MENSAJES");

            ProcesoPrestacionViewModel procesoPrestacion = new ProcesoPrestacionViewModel();
            try
            {
                // The key is set on a fresh model so CargarProcesoPrestacion can load by it; the
                // model it returns replaces this one.
                procesoPrestacion.CodPrestacionEconomica = codPrestacionEconomica;

                using (PE.Proceso.ProcesoPrestacionPrc procesoPrestacionPrc = new PE.Proceso.ProcesoPrestacionPrc(Motor))
                {
                    procesoPrestacion = procesoPrestacionPrc.CargarProcesoPrestacion(procesoPrestacion);
                }


            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(procesoPrestacion);
        }

        public ActionResult Desistir(decimal codPrestacionEconomica)
        {
            DesistirViewModel desistirModelo = new DesistirViewModel();
            try
            {
                // The reason list is loaded before the record, so the drop-down is present even
                // when CargarDesistir throws; in that case the view gets the empty model created
                // above.
                CargarListaMotivoDesistimiento(false, true);
                using (PE.Proceso.ProcesoPrestacionPrc procesoPrestacionPrc = new PE.Proceso.ProcesoPrestacionPrc(Motor))
                {
                    desistirModelo = procesoPrestacionPrc.CargarDesistir(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(desistirModelo);
        }

        [HttpPost]
        public ActionResult Desistir(DesistirViewModel desistirModelo)
        {
            try
            {
                CargarListaMotivoDesistimiento(false, true);
                using (PE.Proceso.ProcesoPrestacionPrc procesoPrestacionPrc = new PE.Proceso.ProcesoPrestacionPrc(Motor))
                {
                    // Defaults to the certificate user; an external session replaces it with that
                    // user's NUMERODOCUMENTO, and that value is what Desistir receives.
                    string usuario = Motor.Certificado.Usuario;

                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        // Only the UsuarioExterno entry is read here, whereas the filter and
                        // create paths also read UsuarioExternoEmpleado.
                        HG.Modelo.UsuarioExterno_MH usuarioExterno = (HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"];
                        usuario = usuarioExterno.NUMERODOCUMENTO;
                    }

                    procesoPrestacionPrc.Desistir(desistirModelo, usuario);
                    // The redirect key comes from the posted model, so the detail page opens for
                    // the same record that was just desisted.
                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacionEconomica = desistirModelo.CodPrestacionEconomica });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(desistirModelo);
        }

        /// <summary>
        /// Fills ViewBag.ListaTipoPrestacion for the chosen parent code and returns that same list
        /// as JSON, letting a page refresh the dependent drop-down. Unlike the other actions it has
        /// no try/catch, so any exception propagates out of the action.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre, false, true);
            return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        private void CargarListaTipoPrestacionPadre(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (PE.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new PE.Proceso.ClasesGeneralesPrc(Motor))
            {
                // Same query as CargarListaTipoPrestacion, but with -1 where that method passes
                // the chosen parent code; the result goes to ViewBag.ListaTipoPrestacionPadre.
                var ls = clasesGeneralesPrc.CargarListaTipoPrestacionSolicitud(-1, agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoPrestacionPadre = DataSourceASelectList(ls.DataSource);
            }
        }
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (PE.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new PE.Proceso.ClasesGeneralesPrc(Motor))
            {
                var ls = clasesGeneralesPrc.CargarListaTipoPrestacionSolicitud(codTipoPrestacionPadre, agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoPrestacion = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoTramite(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (PE.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new PE.Proceso.ClasesGeneralesPrc(Motor))
            {
                // The first argument is a fixed literal; the two flags come from the caller, with
                // the filter actions passing (true, false) and the create actions (false, true).
                var ls = clasesGeneralesPrc.CargarListaTipoTramiteCes("S", agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoTramite = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Used only by the two Desistir actions, both passing (false, true), and it stores its
        /// result in ViewBag.ListaMotivoDesistimiento.
        /// </summary>
        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (PE.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new PE.Proceso.ClasesGeneralesPrc(Motor))
            {
                var ls = clasesGeneralesPrc.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaMotivoDesistimiento = DataSourceASelectList(ls.DataSource);
            }
        }

        #endregion
    }
}
