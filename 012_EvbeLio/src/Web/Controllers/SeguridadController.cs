/*
 * Handles the session check and logout. It keeps its own lazily built database engine from the
 * session's certificate, as the base controller does. The anonymous JSON check reports "1" or "0"
 * for the authentication state. Logout writes an audit trail entry before abandoning the session
 * and clearing the forms-authentication cookie.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace EvbeLio.Web.Controllers
{
    public class SeguridadController : Controller
    {
        /// <summary>
        /// Instancia de BD
        /// </summary>
        private EVROLIN.HG.BD.Motor motor;
        /// <summary>
        /// Instancia de BD
        /// </summary>
        protected EVROLIN.HG.BD.Motor Motor
        {
            get
            {
                if (motor == null && Session["Certificado"] != null)
                {
                    motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
                }
                return motor;
            }
        }

        [HttpPost]
        [AllowAnonymous]
        public JsonResult ValidarSesion()
        {
            try
            {
                // The flag is wrapped in Respuesta so the client reads it from the data member;
                // any exception yields "0".
                return Json(new Respuesta<string> { data = User.Identity.IsAuthenticated ? "1" : "0" });
            }
            catch (Exception ex)
            {
                return Json(new Respuesta<string> { data = "0" });
            }
        }

        [Authorize]
        public ActionResult CerrarSesion()
        {
            TempData.Remove("GesOc");
            try
            {
                // The user is read from Session before Abandon clears it. Any exception here,
                // including a null Motor, skips the remaining steps, and the redirect to the login
                // page still happens.
                String datos = Motor.Auditoria.SerializarObjetoJson(new { usuario = Session["Usuario"] });
                Motor.Auditoria.Pista("HG", "CerrarSesion", "S", datos);
                Session.Abandon();
                FormsAuthentication.SignOut();
            }
            catch (System.Exception ex)
            {

            }
            return Redirect("~/Ingresar.aspx");
        }
    }
}
