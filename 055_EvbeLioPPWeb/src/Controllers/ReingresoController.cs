/*
 * Runs the re-entry process from an MVC filter page. The GET action fills a selection list and
 * sends an empty model. CargarMetodo renders the method section for a chosen value. The POST
 * action runs the process and records its progress in a process-state record. It then always
 * redirects to the process-state page.
 */
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.Web.Controllers
{
    public class ReingresoController : HGBaseController
    {
        /// <summary>
        /// Calls the base setup first, then NoImplementaNavegacion, before every action of this
        /// controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        public ActionResult Filtro()
        {

            // The placeholder has an empty value, so no method is chosen by default; the other
            // entries carry "1" and "2".
            ViewBag.SeleccionLista = new List<SelectListItem>
            {
                new SelectListItem() { Text = "Seleccione...", Value = ""},
                new SelectListItem() { Text= "Empleado", Value = "1"},         
                        new SelectListItem() { Text= "Lista Importada", Value = "2"},  
            };


            return View(new Reingreso_MPP());
        }

        [HttpPost]
        public async Task<ActionResult> Filtro(Reingreso_MPP model)
        {
            using (ProcesoEstadoPrc prcProcesoEstado = new ProcesoEstadoPrc(Motor))
            {
                // The state record is created before the try, so every catch branch can use its
                // code to report the failure.
                var lCodProcesoEstado = prcProcesoEstado.Nuevo("Proceso de Reingreso.", "RI");

                try
                {
                    using (ReingresoPrc prcReingreso = new ReingresoPrc(Motor))
                    {
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado");

                        // Awaited so that the finished state is set only after ProcesoReingreso
                        // completes; an exception skips it and a catch records "E" instead.
                        await prcReingreso.ProcesoReingreso(model, lCodProcesoEstado);

                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", string.Format("" +
                            "\n Proceso de Reingreso Terminado "),
                            100
                            );
                    }
                }
                catch (ApplicationException aexc)
                {
                    // This path shows the controller's collected Mensajes rather than the
                    // exception itself.
                    MostrarMensajes(Mensajes);
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", aexc.Message.ToString());
                }
                catch (Exception ex)
                {
                    MostrarMensajes(ex);
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.Message.ToString());
                }
            }

            // Runs on success and failure alike, so the outcome is read from the state record, not
            // from this response.
            return Redirect("~/Default.aspx?IDMM=PR&IdControl=HG/ProcesoEstadoUC");
        }
  
        /// <summary>
        /// Builds a model that holds only the selection and renders the "_Metodo" partial for it.
        /// </summary>
        public ActionResult CargarMetodo(string selecion)
        {
            Reingreso_MPP reingreso_MPP = new Reingreso_MPP
            {
                SeleccionMetodo = selecion
            };

            return PartialView("_Metodo", reingreso_MPP);
        }
    }
}
