/*
 * Returns as JSON the recovery-state types that RecobroPrc lists for one recovery state code, for
 * filling a dependent combo box.
 */
using EvbeLio.SS.Proceso;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.SS.Web.Controllers
{
    public class EstadoRecobroTipoController : EVROLIN.HG.Web.Controllers.HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, true, true, true, true);
        }

        public async Task<JsonResult> ObtenerComboBoxPorEstadoRecobro(decimal codEstadoRecobro)
        {
            try
            {
                using (RecobroPrc servicio = new RecobroPrc(Motor))
                {
                    // A service is created for each request on the controller's Motor and disposed
                    // when the using block exits after the awaited call.
                    var model = await servicio.ObtenerComboBoxEstadosRecobrosTiposPorEstadoRecobro(codEstadoRecobro);
                    return Json(model, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                // On failure an empty list is returned with an error status, so the caller
                // gets JSON either way.
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                // Without this flag IIS may replace the 500 response body with its own error page,
                // and the client would not receive the empty JSON array.
                Response.TrySkipIisCustomErrors = true;
                return Json(new object[0], JsonRequestBehavior.AllowGet);
            }
        }      
    }  
}
