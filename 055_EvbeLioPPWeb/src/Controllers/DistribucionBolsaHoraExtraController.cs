/*
 * An MVC controller that lists, creates, edits and deletes DistribucionBolsaHoraExtra records.
 * Each action opens its own DistribucionBolsaHoraExtraPrc or ClasesGeneralesPrc over the shared
 * Motor in a using block, so it is disposed before the action returns. Dropdown lists go into
 * ViewBag before a view is rendered, and on a failed post they are reloaded so the submitted model
 * can be shown again. Results and errors build up in Mensajes and are shown through
 * MostrarMensajes, while Eliminar answers with either a redirect or JSON depending on the request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.Web.Controllers
{
    public class DistribucionBolsaHoraExtraController : HGBaseController
    {
        /// <summary>
        /// Runs before every action in this controller: the base setup goes first, then
        /// ConfigurarBotones is called with all five flags true.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, true, true, true, true);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            CargarListas();
            return View();
        }

        /// <summary>
        /// The lists are loaded before CargarFiltro runs, and exceptions from CargarFiltro are not
        /// caught here.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(FiltroDistribucionBolsaHoraExtraViewModel filtro)
        {
            using (DistribucionBolsaHoraExtraPrc tProceso = new DistribucionBolsaHoraExtraPrc(Motor))
            {
                CargarListas();
                FiltroDistribucionBolsaHoraExtraViewModel lModelo = tProceso.CargarFiltro(filtro);
                return View(lModelo);
            }
        }

        protected void CargarListas()
        {
            CargarListaTipoHora();
        }


        private void CargarListasEditar()
        {
            CargarListaTipoHora();
            using (DistribucionBolsaHoraExtraPrc tProceso = new DistribucionBolsaHoraExtraPrc(Motor))
            {
                var subTiposHora = tProceso.ObtenerSubTipoHora(null);
                ViewBag.ListaSubTipoHora = DiccionarioASelectList(
                    subTiposHora.ToDictionary(x => x.CODSUBTIPOHORA.ToString(), x => x.SUBTIPOHORA), true);
            }
        }

        private void CargarListaActoAdministrativo(decimal? ItemSeleccionado = null)
        {
            using (ClasesGeneralesPrc lClaseGeneral = new ClasesGeneralesPrc(Motor))
            {
                LsSel lModelo = lClaseGeneral.CargarListaActoAdministrativo(false, true, false);
                ViewBag.ListaActoAdministrativo = DataSourceASelectList(lModelo.DataSource, false, ItemSeleccionado);
            }
        }

        /// <summary>
        /// Replaces ViewBag.ListaSubTipoHora with the rows ObtenerSubTipoHora returns for the given
        /// code, so calling it after CargarListasEditar overrides the earlier list.
        /// </summary>
        private void CargarListaSubtipoHora(decimal? ItemSeleccionado = null)
        {
            using (DistribucionBolsaHoraExtraPrc tProceso = new DistribucionBolsaHoraExtraPrc(Motor))
            {
                var subTiposHora = tProceso.ObtenerSubTipoHora(ItemSeleccionado);
                ViewBag.ListaSubTipoHora = DiccionarioASelectList(
                    subTiposHora.ToDictionary(x => x.CODSUBTIPOHORA.ToString(), x => x.SUBTIPOHORA), true);
            }
        }

        private void CargarListaTipoHora(int? ItemSeleccionado = null)
        {
            using (ClasesGeneralesPrc lClaseGeneral = new ClasesGeneralesPrc(Motor))
            {
                LsSel lModelo = lClaseGeneral.CargarListaTipoHoraPorOpcion(1, true, false, false); // Tipo hora extra
                ViewBag.ListaTipoBolsaHoraExtra = DataSourceASelectList(lModelo.DataSource, false, ItemSeleccionado);
            }
        }

        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource, bool agregarItemTodo = false, decimal? ItemSeleccionado = null)
        {
            List<SelectListItem> listaSelectList = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    item.Selected = ItemSeleccionado.ToString() == dataSource.Rows[i]["Codigo"].ToString();
                    listaSelectList.Add(item);
                }
            }

            if (agregarItemTodo)
            {
                listaSelectList.Insert(0, new SelectListItem { Value = "", Text = "(todos)" });
            }

            return listaSelectList;
        }

        /// <summary>
        /// Items follow the dictionary's enumeration order, and none is marked selected.
        /// </summary>
        private List<SelectListItem> DiccionarioASelectList(Dictionary<string, string> diccionario, bool agregarItemTodo = false)
        {
            List<SelectListItem> listaSelectList = new List<SelectListItem>();

            if (diccionario != null && diccionario.Count > 0)
            {
                foreach (var entrada in diccionario)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = entrada.Key;
                    item.Text = entrada.Value;
                    listaSelectList.Add(item);
                }
            }

            if (agregarItemTodo)
            {
                listaSelectList.Insert(0, new SelectListItem { Value = "", Text = "(todos)" });
            }

            return listaSelectList;
        }

        /// <summary>
        /// Returns subtypes as JSON for the given codTipoHora; with DenyGet a GET request cannot
        /// receive the data, so callers must POST.
        /// </summary>
        public async System.Threading.Tasks.Task<JsonResult> ObtenerSubTipoHora(decimal? codTipoHora)
        {
            try
            {
                List<SubTipoBolsaHoraExtra_MPP> lista;
                using (DistribucionBolsaHoraExtraPrc tProceso = new DistribucionBolsaHoraExtraPrc(Motor))
                {
                    // The list is fully loaded before the process is disposed, so the projection
                    // below runs without it.
                    lista = await tProceso.ObtenerSubTipoHoraAsync(codTipoHora);
                }

                // Uses the same Codigo/Descripcion names as the columns read by
                // DataSourceASelectList.
                var result = lista.Select<SubTipoBolsaHoraExtra_MPP, object>(x => new { Codigo = x.CODSUBTIPOHORA, Descripcion = x.SUBTIPOHORA }).ToList();
                return Json(result, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                // Any failure becomes a 500 response whose body carries only the exception
                // message.
                HttpContext.Response.StatusCode = 500;
                return Json(new { message = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        [HttpGet]
        public ActionResult Editar(decimal id)
        {
            // Created up front so the view still gets an empty model if loading fails.
            EditarDistribucionBolsaHoraExtraViewModel lModelo = new EditarDistribucionBolsaHoraExtraViewModel();
            try
            {
                CargarListasEditar();
                using (DistribucionBolsaHoraExtraPrc tProceso = new DistribucionBolsaHoraExtraPrc(Motor))
                {
                    lModelo = tProceso.CargarEditar(id);
                }
                // The subtype and act lists are loaded after the record so they can use its
                // codtipohora and codactoadministrativo; they are skipped if CargarEditar throws.
                CargarListaSubtipoHora(lModelo.codtipohora);
                CargarListaActoAdministrativo(lModelo.codactoadministrativo);
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are shown to the user as errors, and any other
                // exception is handed to MostrarMensajes as is.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(lModelo);
        }

        [HttpPost]
        public ActionResult Editar(EditarDistribucionBolsaHoraExtraViewModel editarDistribucionBolsaHoraExtraViewModel)
        {
            try
            {
                CargarListasEditar();
                using (DistribucionBolsaHoraExtraPrc lConsulta = new DistribucionBolsaHoraExtraPrc(Motor))
                {
                    lConsulta.Actualizar(editarDistribucionBolsaHoraExtraViewModel);
                }

                Mensajes.Agregar("El registro se actualizó correctamente.", null, ExcepcionTipo.Exitoso, null);
                MostrarMensajes(Mensajes);
                // On success the browser is sent back to Filtro, carrying the IDMM kept in
                // TempData.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Only reached on failure: the lists are rebuilt and the subtype and act lists are
            // matched to the posted values so the form redisplays with the user's input.
            CargarListasEditar();
            CargarListaSubtipoHora(editarDistribucionBolsaHoraExtraViewModel.codtipohora);
            CargarListaActoAdministrativo(editarDistribucionBolsaHoraExtraViewModel.codactoadministrativo);
            return View(editarDistribucionBolsaHoraExtraViewModel);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            NuevoDistribucionBolsaHoraExtraViewModel lModelo = new NuevoDistribucionBolsaHoraExtraViewModel();
            try
            {
                // Marks the view as insert mode.
                ViewBag.Modo = "I";
                CargarListasEditar();
                CargarListaActoAdministrativo();
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(lModelo);
        }

        [HttpPost]
        public ActionResult Crear(NuevoDistribucionBolsaHoraExtraViewModel nuevoDistribucionBolsaHoraExtraViewModel)
        {
            try
            {
                // No lists are loaded before inserting; they are built only on the failure path
                // below.
                using (DistribucionBolsaHoraExtraPrc lConsulta = new DistribucionBolsaHoraExtraPrc(Motor))
                {
                    lConsulta.Insertar(nuevoDistribucionBolsaHoraExtraViewModel);
                }

                Mensajes.AgregarExitoso("I");
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // Unexpected errors are passed to UtilHGPrc.EventoCatch, and the text it returns
                // is added as a Fatal message before the exception itself is shown.
                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "DistribucionBolsaHoraExtra/Crear"), null, ExcepcionTipo.Fatal, null);
                MostrarMensajes(ex);
            }

            CargarListasEditar();
            CargarListaSubtipoHora(nuevoDistribucionBolsaHoraExtraViewModel.Codtipohora);
            CargarListaActoAdministrativo(nuevoDistribucionBolsaHoraExtraViewModel.Codactoadministrativo);
            return View(nuevoDistribucionBolsaHoraExtraViewModel);
        }

        [HttpPost]
        public ActionResult Eliminar(decimal id)
        {
            // True when the HGA query value is "C", ignoring case; this picks a redirect response
            // over a JSON one in every branch.
            bool retorno = string.Compare(Request.QueryString["HGA"], "C", true) == 0;
            try
            {

                using (DistribucionBolsaHoraExtraPrc lConsulta = new DistribucionBolsaHoraExtraPrc(Motor))
                {
                    if (lConsulta.Eliminar(id))
                    {
                        if (retorno)
                        {
                            Mensajes.AgregarExitoso("D");
                            MostrarMensajes(Mensajes);
                            // Builds the target by plain text replacement on the current URL, for
                            // example .../Eliminar/7?IDMM=3&HGA=C becomes .../Crear/7?IDMM=3; the
                            // "&HGA=C" removal is case-sensitive and needs the leading ampersand.
                            return Redirect(
                                    Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Crear")
                                        .Replace("&HGA=C", ""));
                        }

                        RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], modo = "I" });
                        // JSON callers get result "1" when Eliminar reports success.
                        return Json(new { result = "1" });
                    }

                    // Eliminar returned false: redirect callers are sent to the Editar URL with a
                    // Fatal message.
                    if (retorno)
                    {
                        Mensajes.Agregar("No fue posible eliminar la distribución del centro de costo.", null, ExcepcionTipo.Fatal, null);
                        MostrarMensajes(Mensajes);

                        return Redirect(
                                   Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar")
                                       .Replace("&HGA=C", ""));
                    }

                    RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], modo = "I" });
                    // JSON callers get result "0" and a message when the delete was not done.
                    return Json(new { result = "0", message = "No fue posible eliminar la distribución de bolsa horas extra." });
                }
            }
            catch (Exception ex)
            {
                // Exceptions follow the same split: redirect callers go to the Editar URL, and
                // JSON callers get result "0" with the EventoCatch text.
                if (retorno)
                {
                    Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "DistribucionBolsaHoraExtra/Eliminar"), null, ExcepcionTipo.Fatal, null);
                    MostrarMensajes(Mensajes);

                    return Redirect(
                                Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }

                Mensajes.Agregar(UtilHGPrc.EventoCatch(Motor, ex, "PP", "DistribucionBolsaHoraExtra/Eliminar"), null, ExcepcionTipo.Fatal, null);
                MostrarMensajes(Mensajes);
                return Json(new { result = "0", message = UtilHGPrc.EventoCatch(Motor, ex, "PP", "DistribucionBolsaHoraExtra/Eliminar") });
            }
        }
    }
}
