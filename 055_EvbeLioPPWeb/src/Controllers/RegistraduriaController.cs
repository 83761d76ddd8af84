/*
 * Handles web requests for registry lookups: a single document query, a bulk report filter that
 * hands off to report generation, and a deceased-person filter with individual and bulk reporting.
 * Each action creates a process object from the shared Motor inside a using block, so it is
 * disposed before the view is rendered. An ApplicationException has its message added to Mensajes
 * and shown, while any other exception propagates. OnActionExecuting applies the same button setup
 * before every action.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.GE.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;

namespace EvbeLio.PP.Web.Controllers
{
    public class RegistraduriaController : EVROLIN.HG.Web.Controllers.HGBaseController
    {
        protected override void OnActionExecuting(System.Web.Mvc.ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs after the base handling, so every action in this controller gets the same five
            // button flags.
            ConfigurarBotones(true, false, false, true, false);
        }

        [HttpGet]
        public ActionResult ConsultaIndividual()
        {
            var obj = new RegistraduriaViewModel();
            return View(obj);
        }

        [HttpPost]
        public ActionResult ConsultaIndividual(RegistraduriaViewModel modelo)
        {

            try
            {
                // Both status values come from configuration, with "21" and "22" used when no
                // value is set. They are stored before the query runs so the view still has them
                // if the query throws.
                ViewBag.EstadosFallecido = (Motor.LeerConfiguracion2("RNEC_ESTADOS_FALLECIDO", "21"));
                ViewBag.EstadosCancelado = (Motor.LeerConfiguracion2("RNEC_ESTADOS_CANCELADO", "22"));

                using (RegistraduriaServicioPrc prc = new RegistraduriaServicioPrc(Motor))
                {
                    // On an ApplicationException this assignment is skipped, and the view receives
                    // the posted model with its previous modelo value.
                    modelo.modelo = prc.ConsultaRegistraduriaIndividual(modelo.NumeroDocumento.ToString(), false, false);
                }
            }
            catch (ApplicationException aexc)
            {
                Mensajes.Agregar(aexc.Message);
                MostrarMensajes(Mensajes);
            }
            return View(modelo);
        }

        [HttpGet]
        public ActionResult FiltroMasivo()
        {
            // The default "N" means a missing setting counts as false. Only the exact value "S"
            // loads the list; otherwise ViewBag.ListaVinculacionEstado is never set.
            bool esFunPublico = Motor.LeerConfiguracion(6425, "N") == "S";
            ViewBag.EsPensionado = esFunPublico;
            if (esFunPublico)
                CargarListaVinculacionEstado();
            return View(new SolicitudReporteRegistraduria_M());
        }

        private void CargarListaVinculacionEstado()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel listaS=prc.CargarListaVinculacionEstado("", false, true, false);
                ViewBag.ListaVinculacionEstado = DataSourceASelectList(listaS.DataSource);
            }
        }

        [HttpPost]
        public ActionResult FiltroMasivo(SolicitudReporteRegistraduria_M modelo)
        {
            // Sends a permanent redirect to RegistraduriaPorCedulas on GenerarReporte. The model's
            // properties are passed as route values, so the filter travels in the URL rather than
            // as a posted body.
            return RedirectToActionPermanent("RegistraduriaPorCedulas", "GenerarReporte", modelo);
        }

        /// <summary>
        /// Builds one item per row, in table order, reading the "Codigo" and "Descripcion" columns.
        /// A null or empty table returns an empty list, and a row without either column makes the
        /// indexer throw.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    items.Add(item);
                }
            }
            return items;
        }
        
        [HttpGet]
        public ActionResult FiltroFallecidos()
        {
            return View(new RegistraduriaFallecidosViewModel());
        }

        [HttpPost]
        public ActionResult FiltroFallecidos(RegistraduriaFallecidosViewModel modelo)
        {
            try
            {
                using (RegistraduriaPrc prc = new RegistraduriaPrc(Motor))
                {
                    modelo.Lista = prc.ObtenerFiltroFallecidosRegistraduria(modelo);
                }
            }
            catch (ApplicationException aexc)
            {
                Mensajes.Agregar(aexc.Message);
                MostrarMensajes(Mensajes);
            }
            // The filtered list is rendered directly. If the query fails, Lista keeps whatever the
            // posted model held.
            return View("FiltroFallecidos", modelo);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ReportarFallecidoIndividual(decimal numVinculacion, string numeroDocumento, decimal tipoPersona)
        {
            try
            {
                using (RegistraduriaPrc prc = new RegistraduriaPrc(Motor))
                {
                    prc.ReportarFallecidoIndividual(numVinculacion, numeroDocumento, tipoPersona);
                }
                // Reached only when the process call returns without throwing.
                Mensajes.Agregar("Se reportó satisfactoriamente", null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException aexc)
            {
                Mensajes.Agregar(aexc.Message);
                MostrarMensajes(Mensajes);
            }

            // Both paths redirect to the GET filter, which starts from an empty model, so the
            // previous filter and its results are not shown again.
            return RedirectToAction("FiltroFallecidos");
        }

        [HttpPost]
        public JsonResult ReportarFallecidosActivacionesYSuspenciones(string[] fallecidos)
        {
            try
            {
                using (RegistraduriaPrc prc = new RegistraduriaPrc(Motor))
                {
                    prc.ReportarFallecidosActivacionesYSuspenciones(fallecidos);
                }
            }
            catch (ApplicationException aexc)
            {
                // Errors are reported in the JSON body: RESULT 0 with MENSAJE here, and RESULT 1
                // on success. Exceptions other than ApplicationException still propagate.
                return Json(new { RESULT = 0, MENSAJE = aexc.Message });
            }

            return Json(new { RESULT = 1 });
        }
    }
}
