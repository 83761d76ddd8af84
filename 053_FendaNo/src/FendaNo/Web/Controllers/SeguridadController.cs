/*
 * Handles sign-in and sign-out with cookie authentication. The login form shows or hides reCAPTCHA
 * depending on a database setting. The POST checks the captcha, then the credentials, then the
 * inactive flag, and stops at the first failure with a model error. On success it stores the
 * user's role names and menu tree in the session and adds the permission-ignore list as a claim
 * when there is one. It then signs in the cookie principal and redirects home, while logging out
 * clears the session before signing out.
 */
using Microsoft.AspNetCore.Mvc;
using FendaNo.Web.Models;
using FendaNo.Web.Services;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using FendaNo.BD;
using Newtonsoft.Json;
using FendaNo.Proceso.AH;
using FendaNo.Modelo.AH;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace FendaNo.Web.Controllers
{
    public class SeguridadController: Controller
    {
        private readonly Motor _motor;
        public SeguridadController(Motor motor)
        {   
            _motor = motor;            
        }

        public IActionResult Login()
        {
            // The view needs both values to decide whether to render the captcha widget and which
            // site key to give it.
            ViewBag.CaptchaActivo = _motor.LeerConfiguracion2("CAPTCHA", "S") == "S";  // Toma la configuracion desde la BD
            ViewBag.CaptchaSiteKey = _motor.Settings.CaptchaSettings.SiteKey;  // Toma la configuracion desde el appsettings.json

            return View();
        }

        [HttpPost]
        public async Task<IActionResult> Login(UsuarioModel usuarioIngreso)
        {
            try
            {
                // These ViewBag values are set again because every failed attempt returns this
                // same view, which needs them to render the captcha.
                ViewBag.CaptchaActivo = _motor.LeerConfiguracion2("CAPTCHA", "S") == "S";  // Toma la configuracion desde la BD
                ViewBag.CaptchaSiteKey = _motor.Settings.CaptchaSettings.SiteKey;  // Toma la configuracion desde el appsettings.json

                string llavePrivada = _motor.Settings.CaptchaSettings.SecretKey; // Toma la configuracion desde el appsettings.json
                bool captchaActivo = (_motor.LeerConfiguracion2("CAPTCHA", "S") == "S");    // Toma la configuracion desde la BD
                string gRecaptchaRespuesta = Request.Form["g-Recaptcha-Response"];
                // When the captcha is off, ConfirmarReCaptcha returns true without any network
                // call.
                bool respuestaReCaptcha = ConfirmarReCaptcha(gRecaptchaRespuesta, llavePrivada, captchaActivo);
                if (!respuestaReCaptcha)
                {
                    ModelState.AddModelError(string.Empty, "Por favor, completa el CAPTCHA correctamente.");
                    return View();
                }

                SeguridadService seguridadService = new SeguridadService(_motor);
                var usuario = await seguridadService.ObtenerUsuario(usuarioIngreso.USUARIO, usuarioIngreso.CLAVE);
                if (usuario == null)
                {
                    ModelState.AddModelError("", "Nombre de usuario o clave incorrectos.");
                    return View();
                }
                // Any INACTIVO value containing "S" blocks the login, not only an exact "S".
                if(usuario.INACTIVO.Contains("S"))
                {
                    ModelState.AddModelError("", "El usuario se encuentra Inactivo");
                    return View();
                }

                // A non-empty authentication type makes the identity count as authenticated; only
                // the user name is added as a standard claim.
                var identity = new ClaimsIdentity("Cookies");
                identity.AddClaim(new Claim(ClaimTypes.Name, usuario.USUARIO));

                var rolesUsuario = await seguridadService.TraerRolesAsync(usuario.USUARIO);
                var rolMenuLista = await seguridadService.TraerRolMenuListaAsync(usuario.USUARIO);

                // Role names are stored as a JSON array, and a null role result is stored as "[]".
                HttpContext.Session.SetString("RolUsuarioLista", JsonConvert.SerializeObject(rolesUsuario?.Select(x=>x.ROL).ToList() ?? new List<string>()));

                List<PermisoIgnorar_MH> permisoIgnorarLista = await seguridadService.TraerPermisoIgnorarLista();

                // The claim is added only for a non-empty list, so code that reads it must allow
                // for the claim being absent.
                if (permisoIgnorarLista != null && permisoIgnorarLista.Any())
                    identity.AddClaim(new Claim("PermisoIgnorarLista", JsonConvert.SerializeObject(permisoIgnorarLista)));

                Proceso.AH.MenuPrc menuPrc = new Proceso.AH.MenuPrc(_motor);
                List<MenuPadre> menuPadreLista = await menuPrc.SeleccionarLista(rolMenuLista);

                // The menu lives in the session, not in the cookie, so it is lost when the session
                // ends or on LogOut.
                HttpContext.Session.SetString("Menu", JsonConvert.SerializeObject(menuPadreLista));

                var principal = new ClaimsPrincipal(identity);

                // Signing in comes last, so a failure in any earlier lookup leaves the user signed
                // out, with the exception message shown by the catch below.
                await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, principal);

                return RedirectToAction("Index", "Home");
            }
            catch (Exception ex)
            {
                ModelState.AddModelError("", ex.Message);
                return View();
            }            
        }

        public async Task<IActionResult> LogOut()
        {
            // The session is cleared first so the role list, menu and cached indicators do not
            // carry over into the next login on the same session.
            HttpContext.Session.Clear();
            await HttpContext.SignOutAsync();
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Returns true straight away when the captcha is inactive; otherwise it asks Google's
        /// siteverify endpoint, with both values URL-escaped and null treated as empty, and waits
        /// on the reply synchronously.
        /// </summary>
        private static bool ConfirmarReCaptcha(string gRecaptchaRespuesta, string llavePrivada, bool activo)
        {
            if (!activo)
            {
                // si no está habilitado el captcha, se devuelve true            
                return true;
            }
            else
            { 
                // si está habilitado, se devuelve true si la respuesta del captcha es correcta
                HttpClient httpClient = new HttpClient();
                var res = httpClient.GetAsync($"https://www.google.com/recaptcha/api/siteverify?secret={Uri.EscapeDataString(llavePrivada ?? string.Empty)}&response={Uri.EscapeDataString(gRecaptchaRespuesta ?? string.Empty)}").Result;
                // Any reply other than 200 counts as a failed captcha.
                if (res.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    return false;
                }
                string JSONres = res.Content.ReadAsStringAsync().Result;
                dynamic JSONdata = JObject.Parse(JSONres);
                // Passing needs success and a score above 0.5, so a score of 0.5 is rejected and
                // 0.7 is accepted.
                if (JSONdata.success != "true" || JSONdata.score <= 0.5m)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
