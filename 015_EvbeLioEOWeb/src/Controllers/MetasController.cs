/*
 * Lists, creates and edits "meta" records, each tied to a dependency code and start/end dates.
 * Every action opens its own MetaPrc over the inherited Motor inside a using block. Filtro copies
 * MetaItem rows into MetaVM objects and puts them in ViewBag.Filtro. Crear and Editar share the
 * "Editar" view, tell it apart through ViewBag.Modo ("I" or "U"), and fill its dropdown through
 * CargarListasEditar. An ApplicationException becomes a warning in Mensajes, any other exception
 * goes to MostrarMensajes(ex), and the view is then shown again with the current model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Management;

namespace EvbeLio.EO.Web.Controllers
{
    public class MetasController : EVROLIN.HG.Web.Controllers.HGBaseController
    {
        /// <summary>
        /// Runs before every action here; the base hook runs first, then the five flags go to
        /// ConfigurarBotones as they stand.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            this.ConfigurarBotones(true, true, true, false, true);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // Stays null if SeleccionarFiltro throws, and ViewBag.Filtro is then never set.
            List<EOProceso.MetaItem> Lista = null;
            try
            {
                using (EOProceso.MetaPrc Proc = new EOProceso.MetaPrc(Motor))
                {
                    // Null is passed for all three criteria, so the first listing is whatever
                    // SeleccionarFiltro returns with no criteria given.
                    Lista = Proc.SeleccionarFiltro(null, null, null);
                    // The projection is built with ToList inside the using block, so the view gets
                    // a finished list before Proc is disposed.
                    ViewBag.Filtro = new List<EvbeLio.EO.Modelo.MetaVM>((from x in Lista select new EvbeLio.EO.Modelo.MetaVM()
                    {
                        CodMeta = x.CodMeta,
                        Meta = x.Meta,
                        CodDependencia = x.CodDependencia,
                        Dependencia = x.CodDependencia,
                        FechaInicio = x.FechaInicio,
                        FechaFin = x.FechaFin
                    }).ToList());
                }
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is shown to the user as a warning with its own message,
                // not as an error.
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // A blank MetaVM is passed so the filter form opens empty, whatever the listing holds.
            return View(new EvbeLio.EO.Modelo.MetaVM());
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Filtro(EvbeLio.EO.Modelo.MetaVM model)
        {
            List<EOProceso.MetaItem> Lista = null;
            try
            {
                using (EOProceso.MetaPrc Proc = new EOProceso.MetaPrc(Motor))
                {
                    // The same three fields the user posted become the criteria, and the posted
                    // model is returned so the form keeps its entries.
                    Lista = Proc.SeleccionarFiltro(model.CodMeta, model.Meta, model.CodDependencia);

                    ViewBag.Filtro = new List<EvbeLio.EO.Modelo.MetaVM>((from x in Lista select new EvbeLio.EO.Modelo.MetaVM()
                        {
                            CodMeta = x.CodMeta,
                            Meta = x.Meta,
                            CodDependencia = x.CodDependencia,
                            Dependencia = x.CodDependencia,
                            FechaInicio = x.FechaInicio,
                            FechaFin = x.FechaFin
                        }).ToList());
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(model);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            EvbeLio.EO.Modelo.MetaVM model = new EvbeLio.EO.Modelo.MetaVM();
            try
            {
                // Crear renders the shared "Editar" view, and "I" tells that view it is in insert
                // mode.
                ViewBag.Modo = "I";
                CargarListasEditar(model);

                // Set only after the lists load; if CargarListasEditar throws, EsNuevaMeta keeps
                // its default.
                model.EsNuevaMeta = true;
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Editar", model);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Crear (EvbeLio.EO.Modelo.MetaVM metaVM)
        {
            try
            {
                ViewBag.Modo = "I";
                // A posted form does not carry ListaMetas back, so the list is rebuilt before
                // Insertar; if Insertar fails, the re-rendered view still has its dropdown.
                CargarListasEditar(metaVM);

                using (EOProceso.MetaPrc Proc = new EOProceso.MetaPrc(Motor))
                {
                    Proc.Insertar(metaVM);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    // On success the user is redirected to Filtro, so refreshing the page does not
                    // post the insert again.
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], Modo = "I" });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after an exception was caught above.
            return View("Editar",metaVM);
        }

        [HttpGet]
        public ActionResult Editar(decimal codMeta, string codDependencia, DateTime fechaInicio )
        {
            EvbeLio.EO.Modelo.MetaVM model = new EvbeLio.EO.Modelo.MetaVM();
            try
            {
                ViewBag.Modo = "U";
                using (EOProceso.MetaPrc Proc = new EOProceso.MetaPrc(Motor))
                {
                     // The record is looked up by the key codMeta, codDependencia and fechaInicio;
                     // if the lookup throws, the blank model created above is shown.
                     model = Proc.CargarDatos(codMeta, codDependencia, fechaInicio);
                }
                // Called after CargarDatos so the loaded CodMeta marks the matching option as
                // selected.
                CargarListasEditar(model);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(model);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Editar(EvbeLio.EO.Modelo.MetaVM metaVM)
        {
            try
            {
                ViewBag.Modo = "U";
                // Rebuilt before Actualizar for the same reason as in the Crear post.
                CargarListasEditar(metaVM);

                using (EOProceso.MetaPrc Proc = new EOProceso.MetaPrc(Motor))
                {
                    Proc.Actualizar(metaVM);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], Modo = "I" });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(metaVM);
        }

        /// <summary>
        /// Replaces model.ListaMetas with one option per meta from SeleccionarTodasLasMetas and
        /// uses its own MetaPrc. Example: if model.CodMeta is 5, the option with Valor "5" gets
        /// Seleccionado true and all others false; if CodMeta is null, none is selected.
        /// </summary>
        private void CargarListasEditar(EvbeLio.EO.Modelo.MetaVM model)
        {
            using (EOProceso.MetaPrc Proc = new EOProceso.MetaPrc(Motor))
            {
                List<EOProceso.MetaItem> Lista = Proc.SeleccionarTodasLasMetas();
                model.ListaMetas = new List<EvbeLio.EO.Modelo.OpcionItem>(
                    from x in Lista
                    select new EvbeLio.EO.Modelo.OpcionItem { 
                        Valor = x.CodMeta.ToString(), 
                        Texto = x.Meta,
                        Seleccionado = model.CodMeta != null && model.CodMeta.Value == x.CodMeta
                    });
                // Added after the projection so the placeholder always comes first; it has an
                // empty Valor and is not marked selected.
                model.ListaMetas.Insert(0, new EvbeLio.EO.Modelo.OpcionItem { Valor = "", Texto = "Seleccione..." });
            }
        }
    }
}
