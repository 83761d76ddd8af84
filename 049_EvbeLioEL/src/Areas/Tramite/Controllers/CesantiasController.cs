/*
 * Serves ObtenerInformacionCesantiasAcumuladas as JSON. Before each action, OnActionExecuting
 * clears Mensajes. The action builds a CesantiasPrc on the base controller's Motor, awaits its
 * LiquidacionModelView and disposes the service. Any failure becomes HTTP 500 with a Mensaje
 * field.
 */
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using System;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Tramite.Controllers
{
    public class CesantiasController : EVROLIN.HG.Web.Controllers.HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            Mensajes.Limpiar();
        }

        public async Task<JsonResult> ObtenerInformacionCesantiasAcumuladas(decimal codEmpleado)
        {
            try
            {
                using (CesantiasPrc servicio = new CesantiasPrc(Motor))
                {
                    LiquidacionModelView resultado = await servicio.ObtenerInformacionCesantiasAcumuladas(codEmpleado);
                    return Json(resultado, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                Response.StatusCode = 500;
                // GetBaseException walks to the innermost exception, so the client sees the root
                // cause's message rather than that of a wrapping exception.
                return Json(new { Mensaje = ex.GetBaseException().Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
