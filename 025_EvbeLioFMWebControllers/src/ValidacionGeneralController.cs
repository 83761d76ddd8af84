/*
 * Serves MVC actions for several validation screens. Each action opens a disposable process object
 * over this.Motor in a using block and hands it the work, then either renders a view with the
 * model or returns JSON. View actions pass exceptions to MostrarMensajes and still render the
 * model they hold. JSON actions report success as res = 1 and failure as res = 0 with a message
 * string. BuscarAfiliado fills ViewBag for the shared Buscar partial, including the URL of
 * BuscarAfiliadoDescripcion, which turns an afiliado code into its description as plain text.
 */
using EVROLIN.HG.Web.Controllers;
using System;
using System.Web.Mvc;
using System.Web;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web;
using EVROLIN.HG.Proceso;

namespace EvbeLio.FM.Web.Controllers
{
    public class ValidacionGeneralController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            base.ConfigurarBotones(false, false, false, false, true);
        }

        #region Módulo Validar

        [HttpGet]
        public ActionResult Validar()
        {
            // The empty model is created before the call so the view always gets a non-null model;
            // if CargarValidacionGeneral throws, this empty instance is what gets rendered.
            ValidacionGeneral_M modelo = new ValidacionGeneral_M();

            try
            {
                using (ValidacionGeneralPrc prc = new ValidacionGeneralPrc(this.Motor))
                {
                    modelo = prc.CargarValidacionGeneral();  
                }
            }
            catch (Exception ex)
            {
                base.MostrarMensajes(ex);
            }

            return View(modelo);
        }
        #endregion

        #region Módulo de Validar Afiliación
        [HttpGet]
        public ActionResult ValidarAfiliacion()
        {
            ValidarAfiliacion_M modelo = new ValidarAfiliacion_M();

            try
            {
                using(ValidacionAfiliacionPrc prc =  new ValidacionAfiliacionPrc(this.Motor))
                {
                    // The process fills the model in place instead of returning one. The GET and
                    // POST actions differ only in whether that model is fresh or bound from the
                    // posted form.
                    prc.ValidarAfiliacion(modelo);
                }
            }
            catch(Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo); 
        }

        [HttpPost]
        public ActionResult ValidarAfiliacion(ValidarAfiliacion_M modelo)
        {
            try
            {
                using(ValidacionAfiliacionPrc prc = new ValidacionAfiliacionPrc(this.Motor))
                {
                    prc.ValidarAfiliacion(modelo);
                }
            }
            catch(Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo); 
        }
        #endregion

        [HttpGet]
        public JsonResult ValidarEnvioCorreo(string email)
        {
            try
            {
                using (ValidacionGeneralPrc prc = new ValidacionGeneralPrc(this.Motor))
                {
                    prc.ValidarEnvioCorreo(email);

                    // Reaching this line means ValidarEnvioCorreo did not throw, since failure is
                    // signalled only by an exception. AllowGet is required because MVC refuses to
                    // return JSON to a GET request by default.
                    return Json(new { res = 1},
                        JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // The exception is turned into a message string for the client instead of being
                // shown through MostrarMensajes, because this action returns JSON and not a page.
                var str = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { res = 0, msg = str }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult ValidarSinonimos()
        {
            return View(new ValidarSinonimos_M());
        }

        [HttpPost]
        public ActionResult ValidarSinonimos(ValidarSinonimos_M modelo, string validar, string consultar)
        {
            try
            {
                using(ValidacionGeneralPrc prc = new ValidacionGeneralPrc(this.Motor))
                {
                    // The validar and consultar parameters are filled only for the submit button
                    // that was pressed. If both are non-blank, validar wins. If neither is set,
                    // the thrown exception is caught below and shown like any other error.
                    if (!String.IsNullOrWhiteSpace(validar))
                        prc.ValidarSinonimos(modelo);
                    else if (!String.IsNullOrWhiteSpace(consultar))
                        prc.ConsultarValidarSinonimos(modelo);
                    else
                        throw new ApplicationException("Acción desconocida");
                }
            }
            catch(Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        [HttpGet]
        public JsonResult ConsultarProceso(decimal codProceso)
        {
            try
            {
                using(ValidacionGeneralPrc prc = new ValidacionGeneralPrc(this.Motor))
                {
                    var proceso = prc.ConsultarProceso(codProceso);

                    // If ConsultarProceso returns null, reading ESTADO throws and the catch
                    // answers with res = 0 instead.
                    return Json(new { res = 1, estado = proceso.ESTADO, 
                        estadoDescripcion = proceso.ESTADODESCRIPCION }, JsonRequestBehavior.AllowGet);
                }
            }
            catch(Exception ex)
            {
                var msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                // The property name msg comes from the variable, so this failure response has the
                // same shape as the one in ValidarEnvioCorreo.
                return Json(new { res = 0, msg }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Métodos para buscar Afiliado

        public PartialViewResult BuscarAfiliado(
            string CampoCodigo = "CodAfiliado", string CampoDescripcion = "Afiliado",
            string CodAfiliado = "", string Afiliado = "", string CampoEtiqueta = "Afiliado",
            bool EsRequerido = false)
        {
            // The generated search script is built from the same field names that the partial
            // receives below, so the two must stay in step.
            ViewBag.JsBuscar = BuscarPEJs.BuscarAfiliado(CampoCodigo, CampoDescripcion);

            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodAfiliado;
            ViewBag.Descripcion = Afiliado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial gets the lookup URL from NombreAccion, which points at
            // BuscarAfiliadoDescripcion in this controller.
            ViewBag.NombreAccion = Url.Action("BuscarAfiliadoDescripcion");

            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarAfiliadoDescripcion(string Codigo)
        {
            string descripcion = string.Empty;

            using(EvbeLio.PP.Proceso.ClasesGeneralesPrc prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(this.Motor))
            {
                // A blank or whitespace code skips the lookup and returns an empty body. There is
                // no catch here, so errors from ValidarAfiliado propagate to MVC.
                if (!String.IsNullOrWhiteSpace(Codigo))
                    descripcion = prc.ValidarAfiliado(Codigo);
            }

            return Content(descripcion);
        }

        #endregion

    }
}
