/*
 * Serves the pensioner suspension, activation and retirement screens as an MVC controller. Filtro
 * searches pensioners and can export the result, Editar loads one record by NumVinculacion and
 * saves it through Gestionar, and the JSON endpoints fill dependent dropdowns, confirm marked
 * records in bulk and remove a mark. Each action opens its own PensionadoActivacionSuspensionPrc
 * or ClasesGeneralesPrc over the shared Motor inside a using block. Dropdown data travels to the
 * views through ViewBag, so every action that returns a view loads its lists before doing any
 * other work. Handled errors become messages on the same view instead of an error page.
 */
using EvbeLio.CL.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Helpers;
using EvbeLio.GE.BD;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.PP.Web.Controllers
{
    public class PensionadoActivacionSuspensionController : PensionadoNominaBase
    {
        #region Cargar combos
        private void CargarListaTipoNovedad()
        {
            List<SelectListItem> Lista = new List<SelectListItem>();
            Lista.Add(new SelectListItem() { Value = "", Text = "(todo)", Selected = true });
            Lista.Add(new SelectListItem() { Value = "1", Text = "Suspender" });
            Lista.Add(new SelectListItem() { Value = "2", Text = "Activar" });
            Lista.Add(new SelectListItem() { Value = "3", Text = "Retirar" });
            ViewBag.ListaTipoNovedad = Lista;
        }

        /// <summary>
        /// Uses the same codes as CargarListaTipoNovedad, so both lists must be changed together.
        /// Here the blank "(seleccionar)" entry is the default on the edit form.
        /// </summary>
        private void CargarListaAccion()
        {
            List<SelectListItem> Lista = new List<SelectListItem>();
            Lista.Add(new SelectListItem() { Value = "", Text = "(seleccionar)", Selected = true });
            Lista.Add(new SelectListItem() { Value = "1", Text = "Suspender" });
            Lista.Add(new SelectListItem() { Value = "2", Text = "Activar" });
            Lista.Add(new SelectListItem() { Value = "3", Text = "Retirar" });
            ViewBag.ListaAccion = Lista;
        }

        private void CargarListaCausalSuspension()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // Falls back to "1" when PPNOMPEN_SITLABSUS is not configured. The value is
                // inserted into IN (...) exactly as read, so it must be a comma-separated list of
                // codes. For example, "1,4" produces "CODSITUACIONLABORAL IN (1,4)".
                string codigosSituacion = Motor.LeerConfiguracion2("PPNOMPEN_SITLABSUS", "1");
                string filtro = "CODSITUACIONLABORAL IN (" + codigosSituacion + ")";
                var ls = prc.CargarListaSituacionLaboral(filtro, false, true, false);
                ViewBag.ListaCausalSuspension = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaCausalActivacion()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // Works like the suspension list, but reads PPNOMPEN_SITLABACT and fills
                // ViewBag.ListaCausalActivacion.
                string codigosSituacion = Motor.LeerConfiguracion2("PPNOMPEN_SITLABACT", "1");
                string filtro = "CODSITUACIONLABORAL IN (" + codigosSituacion + ")";
                var ls = prc.CargarListaSituacionLaboral(filtro, false, true, false);
                ViewBag.ListaCausalActivacion = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaCausalRetiro()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // Differs from the other causal lists: it defaults to "0", filters on
                // CODCAUSARETIRO rather than CODSITUACIONLABORAL, and loads through
                // CargarListaCausaRetiro.
                string codigosCausaRetiro = Motor.LeerConfiguracion2("PPNOMPEN_SITLABRET", "0");
                string filtro = "CODCAUSARETIRO IN (" + codigosCausaRetiro + ")";
                var ls = prc.CargarListaCausaRetiro(filtro, false, true, false);
                ViewBag.ListaCausalRetiro = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoDocumentoRetiro()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // Passes an empty filter string, so no configuration key narrows this list.
                var ls = prc.CargarListaDocumentoRetiro("", false, true, false);
                ViewBag.ListaDocumentoRetiro = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoPensionado()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                var ls = prc.CargarListaTipoPensionado(true, false, false);
                ViewBag.ListaTipoPensionado = DataSourceASelectList(ls.DataSource);
            }
        }
        #endregion

        #region Ajax
        /// <summary>
        /// Returns err = Exitoso with the list in dat, or err = Interno with the exception message
        /// in msg. AllowGet is required because MVC refuses JSON responses to GET requests without
        /// it.
        /// </summary>
        [HttpGet]
        public JsonResult CargarListaPensionadoAccion(Decimal codAccion)
        {
            try
            {
                using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
                {
                    var ls = prc.CargarListaPensionadoAccion(codAccion, true, false, false);
                    var resultado = DataSourceASelectList(ls.DataSource);
                    return Json(new { err = (int)eAjaxError.Exitoso, dat = resultado }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { err = (int)eAjaxError.Interno, msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Loads the vinculaciones tied to the chosen codSituacionLaboral and returns them in the
        /// same err/dat or err/msg shape as CargarListaPensionadoAccion.
        /// </summary>
        [HttpGet]
        public JsonResult CargarListaVinculacionNovedad(Decimal codSituacionLaboral)
        {
            try
            {
                using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
                {
                    var ls = prc.CargarListaVinculacionNovedadXSituacion(codSituacionLaboral, false, true, false);
                    var resultado = DataSourceASelectList(ls.DataSource);
                    return Json(new { err = (int)eAjaxError.Exitoso, dat = resultado }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { err = (int)eAjaxError.Interno, msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        /// <summary>
        /// Passes the whole list of strings to prc.Confirmar and returns the process code it
        /// produces in cod. Filtro GET accepts a codProceso value and reports it as the code of the
        /// mass confirmation process.
        /// </summary>
        [HttpPost]
        public JsonResult Confirmar(List<string> lista)
        {
            try
            {
                using (var prc = new PensionadoActivacionSuspensionPrc(Motor))
                {
                    long codProceso = prc.Confirmar(lista);
                    return Json(new { err = (int)eAjaxError.Exitoso, cod = codProceso });
                }
            }
            catch (Exception ex)
            {
                return Json(new { err = (int)eAjaxError.Interno, msg = ex.Message });
            }
        }

        /// <summary>
        /// Removes the mark for one vinculación and action code. On success only err is returned;
        /// on failure the exception message is included.
        /// </summary>
        [HttpPost]
        public JsonResult QuitarMarca(decimal numVinculacion, decimal codAccion)
        {
            try
            {
                using (var prc = new PensionadoActivacionSuspensionPrc(Motor))
                {
                    prc.QuitarMarca(numVinculacion, codAccion);
                    return Json(new { err = (int)eAjaxError.Exitoso });
                }
            }
            catch (Exception ex)
            {
                return Json(new { err = (int)eAjaxError.Interno, msg = ex.Message }); 
            }
        }

        #region Acciones principales
        /// <summary>
        /// Each query value counts only if it is numeric (or, for mostrarError, non-blank), and any
        /// one of them turns on the search. For example, codEmpleado = "123" with the rest empty
        /// sets CodEmpleado = 123 and runs CargarFiltro. mostrarError = "N" sets MostrarConError =
        /// false but still triggers the search. With every value blank, the view is shown with a
        /// default model and no search.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro(string codEmpleado, string codTipoPensionado, string codTipoNovedad, string mostrarError, string codProceso)
        {
            var modelo = new PensionadoActivacionSuspensionFiltro_M() ;
                       
            try
            {
                CargarListaTipoNovedad();
                CargarListaTipoPensionado();
                bool buscar = false;

                if (Validar.EsNumero(codEmpleado))
                {
                    modelo.CodEmpleado = Convert.ToDecimal(codEmpleado);
                    buscar = true;
                }
                if (Validar.EsNumero(codTipoPensionado))
                {
                    modelo.CodTipoPensionado = Convert.ToDecimal(codTipoPensionado);
                    buscar = true;
                }
                if (Validar.EsNumero(codTipoNovedad))
                {
                    modelo.CodTipoNovedad = Convert.ToDecimal(codTipoNovedad);
                    buscar = true;
                }
                if (!String.IsNullOrWhiteSpace(mostrarError))
                {
                    modelo.MostrarConError = (mostrarError == "S");
                    buscar = true;
                }
                if (buscar)
                {
                    using (var prc = new PensionadoActivacionSuspensionPrc(Motor))
                    {
                        String jsonMemoriaFiltro;
                        // The JSON produced here is discarded, because only the POST action uses
                        // it for export.
                        prc.CargarFiltro(modelo, out jsonMemoriaFiltro);
                    }

                }

                // Checked whether or not a search ran, so the confirmation message also appears on
                // an otherwise empty filter page.
                if (!String.IsNullOrWhiteSpace(codProceso))
                {
                    Mensajes.Agregar("Se realizo la confirmación masiva a través del proceso con código " + codProceso);
                    MostrarMensajes(Mensajes);
                }


            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are shown as error messages. Any other exception
                // goes to the MostrarMensajes overload that takes the exception.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Every path, including the error paths, returns the view with the model as it stood
            // when the work stopped.
            return View(modelo);
        }

        
        #endregion

        #region Acciones de Exportar a excel
        /// <summary>
        /// Unlike the GET action, this always runs CargarFiltro, even when every field is empty.
        /// Export happens only when HG_Exportar is true and CargarFiltro returned non-blank JSON,
        /// which is then passed to Exportar with "PE" and an empty string.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(PensionadoActivacionSuspensionFiltro_M modelo, bool HG_Exportar = false)
        {
            try
            {
                CargarListaTipoNovedad();
                CargarListaTipoPensionado();
                string jsonMemoriaFiltro;
                using (var prc = new PensionadoActivacionSuspensionPrc(Motor))
                {
                    prc.CargarFiltro(modelo, out jsonMemoriaFiltro);
                }

                if (HG_Exportar && !String.IsNullOrWhiteSpace(jsonMemoriaFiltro))
                {
                    Exportar(jsonMemoriaFiltro, "PE", "");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        #endregion

        #region Acciones de Editar

        [HttpGet]
        public ActionResult Editar(Decimal numVinculacion)
        {
            // The model starts out holding only numVinculacion, so if loading fails the view still
            // carries the key. On success, CargarParaEditar replaces it completely.
            var modelo = new PensionadoActivacionSuspension_M() { NumVinculacion = numVinculacion };

            try
            {
                CargarListaAccion();
                CargarListaCausalSuspension();
                CargarListaCausalActivacion();
                CargarListaCausalRetiro();
                CargarListaTipoDocumentoRetiro();
                using (var prc = new PensionadoActivacionSuspensionPrc(Motor))
                {
                    modelo = prc.CargarParaEditar(numVinculacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Editar(PensionadoActivacionSuspension_M modelo)
        {
            try
            {
                // The lists are loaded before saving so that a failed Gestionar re-renders the
                // form with its dropdowns filled.
                CargarListaAccion();
                CargarListaCausalSuspension();
                CargarListaCausalActivacion();
                CargarListaCausalRetiro();
                CargarListaTipoDocumentoRetiro();
                
                using (var prc = new PensionadoActivacionSuspensionPrc(Motor))
                {
                    prc.Gestionar(modelo);
                }
                // The success message is queued before the redirect, and TempData["IDMM"] is
                // forwarded as TEMP together with R = "I".
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);
                return RedirectToAction("Filtro", new { TEMP = TempData["IDMM"], R = "I" });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after a caught exception; the posted model goes back to the form so the
            // user's entries are kept.
            return View(modelo);
        }
        #endregion

        /// <summary>
        /// Runs the base setup first, then calls ConfigurarBotones with all five flags true before
        /// every action in this controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, true, true, true, true);
        }
    }



}
