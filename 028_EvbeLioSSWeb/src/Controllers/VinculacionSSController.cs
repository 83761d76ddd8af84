/*
 * Returns, as JSON, the key/value pairs of a given employee's linkages. They are fetched through a
 * VinculacionPrc built on the base controller's Motor. Any failure becomes an HTTP 500 with a JSON
 * error message.
 */
using EVROLIN.HG.Web.Controllers;
using EvbeLio.SS.Proceso;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.SS.Web.Controllers
{
    public class VinculacionSSController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, true, true, true, true);
        }

        public async Task<JsonResult> BuscarVinculacionPorCodEmpleado(string codigoEmpleado)
        {
            try
            {
                List<KeyValuePair<string, string>> values;
                using (VinculacionPrc servicio = new VinculacionPrc(Motor))
                {
                    // decimal.Parse throws on null or non-numeric codes, so such input also ends
                    // in the 500 response below.
                    values = await servicio.ObtenerComboBoxVinculacionesPorEmpleado(decimal.Parse(codigoEmpleado));
                }

                return Json(values, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                Response.StatusCode = 500;
                // Keeps IIS from replacing this JSON body with its own error page for the 500
                // status.
                Response.TrySkipIisCustomErrors = true;
                return Json(new { error = "Error al obtener las vinculaciones del empleado." }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
