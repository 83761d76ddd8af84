/*
 * Returns employees for a combo box as JSON, asking RecobroPrc for at most the given limit of
 * entries that match a search value, using the controller's Motor.
 */
using EvbeLio.SS.Proceso;
using System;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.SS.Web.Controllers
{
    public class EmpleadoController : EVROLIN.HG.Web.Controllers.HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, true, true, true, true);
        }

        public async Task<JsonResult> ObtenerComboBoxPorCodigoNombre(int limite, string valor)
        {
            try
            {
                using (RecobroPrc servicio = new RecobroPrc(Motor))
                {
                    var model = await servicio.ObtenerComboBoxPorCodigoNombre(limite, valor);
                    // AllowGet is needed because MVC's Json result refuses GET requests by
                    // default. The service is disposed when the using block exits after the await.
                    return Json(model, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                // On failure an error status and a generic message are returned, so the caller
                // gets JSON either way.
                Response.StatusCode = 500;
                return Json(new { error = "No se pudieron obtener los empleados." }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
