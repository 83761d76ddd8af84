/*
 * An ASP.NET MVC controller for validating certificates built from consolidated work-history
 * records. It serves a filter page and an edit page, and gives JSON and partial-view endpoints to
 * load an employee's history, show the management form, save a response, and list reasons for a
 * state. Each action opens its own HistoriaLabConsolidadaPrc over the inherited Motor in a using
 * block, so no process object is shared between requests. Page actions show errors and still
 * return their view; JSON actions return result 1 with data, or result 0 with the exception
 * message.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.FM.Proceso;
using GestionarHistoriaLabViewModel = EvbeLio.PP.Modelo.GestionarHistoriaLabViewModel;

namespace EvbeLio.FM.Web.Controllers
{
    public class ValidarCertificadoController : FMBaseController
    {
        /// <summary>
        /// The base handler runs first, then the same five-flag button configuration is applied
        /// before every action of this controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            base.ConfigurarBotones(true, false, false, true, false);
        }
        [HttpGet]
        public ActionResult Filtro()
        {
            ValidarCertificadoFiltroViewModel modelo = new ValidarCertificadoFiltroViewModel();
            return View(modelo);
        }

        /// <summary>
        /// The posted model is replaced by the one the process returns. If the call throws, the
        /// assignment never happens, so the view re-renders the posted filter values as the user
        /// entered them.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(ValidarCertificadoFiltroViewModel modelo)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    modelo = proceso.CargarValidarCertificadoFiltro(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                // Messages from ApplicationException are queued in Mensajes and shown. Any other
                // exception is passed whole to MostrarMensajes.
                Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }
        /// <summary>
        /// If loading fails, the view gets the empty model created below rather than an error page.
        /// </summary>
        [HttpGet]
        public ActionResult Editar(decimal codEntidad, decimal codEmpleado)
        {
            ValidarCertificadoEditarViewModel modelo = new ValidarCertificadoEditarViewModel();
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    modelo = proceso.CargarValidarCertificadoEditar(codEntidad, codEmpleado);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }
        [HttpGet]
        public JsonResult CargarHistoriaLabConsolidada(decimal codEmpleado)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    var data = proceso.ObtenerHistoriaLabConsolidadaView(codEmpleado);
                    // AllowGet is required because MVC's JsonResult rejects GET requests by
                    // default. Returning inside the using block still disposes the process.
                    return Json(new { result = 1, data = data }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        [HttpGet]
        public ActionResult GestionarHistoriaLab(decimal codHistoriaLabConsolidada)
        {
            GestionarHistoriaLabViewModel modelo = new GestionarHistoriaLabViewModel();

            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    modelo = proceso.GestionarHistoriaLabSolicitud(codHistoriaLabConsolidada);

                    // This call needs the entity codes of the record loaded just above, so it must
                    // follow GestionarHistoriaLabSolicitud.
                    var estadosGestion = proceso.SeleccionarEstadoGestion(
                        modelo.CodEntidadRegistro,
                        modelo.CodEntidadActual
                        ,
                        false,
                        true
                    );

                    // The dropdown is only set when states exist. Otherwise
                    // ViewBag.ListaEstadoHistoriaLab stays null, and the partial must cope with
                    // that.
                    if (estadosGestion != null && estadosGestion.Any())
                    {
                        // Keys are state codes formatted with "#0", so 3 becomes "3". Duplicate
                        // codes would make ToDictionary throw, and the catch below would report
                        // that.
                        var lista = estadosGestion.ToDictionary(
                            x => x.CODESTADOHISTORIALAB.ToString("#0"),
                            x => x.ESTADOHISTORIALAB);

                        ViewBag.ListaEstadoHistoriaLab = DataSourceASelectList(lista, "(seleccionar)");
                    }

                    ViewBag.SoloLectura = proceso.EsSoloLecturaGestionRespuesta(modelo.CodEstadoActual);
                }
            }
            catch (Exception ex)
            {
                // The partial is still rendered. If the failure came from the first call, it shows
                // the empty model created above.
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaLab", modelo);
        }
        [HttpPost]
        public JsonResult GuardarRespuestaHistoriaLab()
        {
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    decimal codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab;
                    string observaciones;

                    try
                    {
                        codHistoriaLabConsolidada = Convert.ToDecimal(Request["CodHistoriaLabConsolidada"]);
                        codEstadoHistoriaLab = Convert.ToDecimal(Request["CodEstadoHistoriaLab"]);
                        codMotivoHistoriaLab = Convert.ToDecimal(Request["CodMotivoHistoriaLab"]);
                        observaciones = Request["Observaciones"];
                    }
                    catch (Exception ex)
                    {
                        // The wrapped exception reaches the outer catch and is returned as result
                        // 0 with this prefix on the message.
                        throw new ApplicationException("Error leyendo los valores de entrada. " + ex.Message);
                    }

                    proceso.ActualizarGestion(codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observaciones);

                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mensaje = ex.Message });
            }
        }
        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaLab(decimal codEstadoHistoriaLab)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // Returns the reasons allowed for the given state. Failures are reported as
                    // result 0 instead of an error response.
                    var motivos = proceso.SeleccionarMotivoLista(codEstadoHistoriaLab);
                    return Json(new { result = 1, data = motivos }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
