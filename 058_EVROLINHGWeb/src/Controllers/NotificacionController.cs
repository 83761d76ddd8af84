/*
 * Serves the signed-in user's notifications. It can render them as a partial view, mark them seen
 * by period, mark one as reviewed, or trigger notification processing for an employee user. Every
 * action identifies the user through Motor.Certificado.Usuario and calls the process layer through
 * NotificacionPrc or NotificacionELPrc. The esHumanoEL flag switches both the process code ("8"
 * instead of "4") and the partial view to its EL variant. In the EL case the issuing employee's
 * name is filled in as well. Failures become a message from UtilHGPrc.EventoCatch, placed in
 * ViewBag or in the JSON reply.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EVROLIN.NTF.MD;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;


namespace EVROLIN.HG.Web.Controllers
{
    /// <summary>
    /// Every action requires an authenticated request, which Motor.Certificado.Usuario relies on.
    /// </summary>
    [Authorize]
    public class NotificacionController : HGBaseController
    {
        #region Acciones

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        public async Task<PartialViewResult> ListaNotificaciones(bool esHumanoEL = false)
        {
            // Starts as an empty list so that, if the search throws, the partial view still
            // receives an empty model rather than null.
            List<NotificacionBuscarRespuestaMD> notificacionBuscarRespuestasMD = new List<NotificacionBuscarRespuestaMD>();
            try
            {
                using (NotificacionPrc notificacionPrc = new NotificacionPrc(this.Motor))
                {
                    NotificacionBuscarMD notificacionBuscarMD = new NotificacionBuscarMD
                    {
                        Usuario = this.Motor.Certificado.Usuario
                    };

                    // "8" selects the EL search and "4" the standard one; the edit actions below
                    // use the same pairing.
                    notificacionBuscarRespuestasMD = await notificacionPrc.Buscar(esHumanoEL ? "8" : "4", notificacionBuscarMD);

                    if (esHumanoEL)
                    {
                        foreach (NotificacionBuscarRespuestaMD item in notificacionBuscarRespuestasMD)
                        {
                            // A new BuscarDescripcionEmpleado is created and disposed for each
                            // notification.
                            using (BuscarDescripcionEmpleado bdBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor))
                            {
                                // ToTitleCase leaves all-uppercase words as they are, so the name
                                // is lowercased first. For example, "JUAN PEREZ" becomes "juan
                                // perez" and then "Juan Perez".
                                TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                                textInfo.ToTitleCase(bdBuscarDescripcionEmpleado.Empleado(item.CodEmpleadoEmisor));
                                item.EmpleadoEmisor = textInfo.ToTitleCase(bdBuscarDescripcionEmpleado.Empleado(item.CodEmpleadoEmisor).ToLower());

                            }
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                // The error text goes to ViewBag, and the partial view below is still returned
                // with whatever list was built.
                ViewBag.ErrorMensaje = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ProcesosController");
            }

            // Resolves to "_Notificaciones" or "_NotificacionesEL".
            return PartialView("_Notificaciones" + (esHumanoEL ? "EL" : ""), notificacionBuscarRespuestasMD);
        }

        public async Task<JsonResult> NotificacionesVistas(bool esHumanoEL = false)
        {
            try
            {
                using (NotificacionPrc notificacionPrc = new NotificacionPrc(this.Motor))
                {
                    // Uses the Periodo edit type and sets no CodNotificacion, unlike
                    // NotificacionRevisada, which targets one id.
                    NotificacionEditarMD notificacionBuscarMD = new NotificacionEditarMD
                    {
                        Usuario = this.Motor.Certificado.Usuario,
                        NotificacionEdicionTipo = EnumNotificacionEdicionTipo.Periodo,
                    };

                    await notificacionPrc.Editar(esHumanoEL ? "8" : "4", notificacionBuscarMD);
                    // AllowGet is needed because the action has no HttpPost attribute, and MVC
                    // rejects JSON results on GET requests without it.
                    return Json(new { mensaje = "Ok" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ProcesosController");
                // Errors use the same "mensaje" key, so the client tells success apart by the
                // value "Ok".
                return Json(new { mensaje = mensaje }, JsonRequestBehavior.AllowGet);
            }
        }

        public async Task<JsonResult> NotificacionRevisada(decimal id, bool esHumanoEL = false)
        {
            try
            {
                using (NotificacionPrc notificacionPrc = new NotificacionPrc(this.Motor))
                {
                    NotificacionEditarMD notificacionBuscarMD = new NotificacionEditarMD
                    {

                        Usuario = this.Motor.Certificado.Usuario,
                        CodNotificacion = id,
                        NotificacionEdicionTipo = EnumNotificacionEdicionTipo.Revisar,
                    };

                    // Revisar with CodNotificacion set to the id applies the edit to a single
                    // notification.
                    await notificacionPrc.Editar(esHumanoEL ? "8" : "4", notificacionBuscarMD);
                    return Json(new { mensaje = "Ok" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ProcesosController");
                return Json(new { mensaje = mensaje }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult ProcesarNotificacionEmpleado()
        {
            try
            {
                using (NotificacionELPrc NotificacionPrc = new NotificacionELPrc(this.Motor))
                {
                    string Usuario = this.Motor.Certificado.Usuario;
                    // Processing runs only when the user name is numeric, since it is passed as a
                    // decimal. A non-numeric user skips it and still gets resultado 1.
                    if (Validar.EsNumero(Usuario))
                    {
                        NotificacionPrc.ProcesarNotificacionEL(Convert.ToDecimal(Usuario));
                    }
                }
                return Json(new
                {
                    resultado = 1
                });
            }
            catch (Exception ex)
            {
                // The exception message is returned to the client as well as resultado 0.
                return Json(new
                {
                    resultado = 0,
                    mensaje = ex.Message
                });
            }
        }
        #endregion
    }
}
