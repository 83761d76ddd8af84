/*
 * Serves a JSON endpoint that returns an employee's bank information through the most-recent
 * lookup of InformacionBancariaPrc. Any exception yields status 500 and the innermost exception
 * message under mensajeError.
 */
using EvbeLio.EL.Utilidades;
using EvbeLio.TL.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Tramite.Controllers
{
    public class InformacionBancariaController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            Mensajes.Limpiar();
        }

        public async Task<JsonResult> ObtenerInformacionBancariaPorEmpleado(decimal codEmpleado)
        {
            try
            {
                using (InformacionBancariaPrc servicio = new InformacionBancariaPrc(this.Motor))
                {
                    // The service is disposed when the using block ends, which happens after the
                    // result has been awaited and wrapped in the JSON response.
                    var resultado = await servicio.ObtenerInformacionBancariaPorEmpleadoReciente(codEmpleado);
                    return Json(resultado, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = 500;
                return Json(new { mensajeError = e.GetBaseException().Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
