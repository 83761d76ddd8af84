/*
 * Serves a JSON endpoint that returns an employee's fund record for a given fund type, fetched
 * through FondoEmpleadoPrc with the controller's Motor. Failures also come back as JSON, with
 * status 500 and the innermost exception message under mensajeError.
 */
using EvbeLio.EL.Utilidades;
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Tramite.Controllers
{
    public class FondoEmpleadoController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            Mensajes.Limpiar();
        }
        public async Task<JsonResult> ObtenerFondoPorEmpleadoYTipoFondo(decimal codEmpleado, EnumFondoTipo tipoFondo)
        {
            try
            {
                using (FondoEmpleadoPrc servicio = new FondoEmpleadoPrc(this.Motor))
                {
                    var resultado = await servicio.ObtenerFondoPorEmpleadoYTipoFondo(codEmpleado, tipoFondo);
                    return Json(resultado, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                // GetBaseException follows InnerException down to the innermost error, so the
                // client sees the root cause rather than a wrapper message.
                HttpContext.Response.StatusCode = 500;
                return Json(new { mensajeError = e.GetBaseException().Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
