/*
 * Serves the signed-in home page and a few utility actions. Index fills its view from indicator
 * and alert data cached in the session as JSON under "IndicadoresSession" and "AlertasSession". It
 * calls the process classes again only when a key is absent or the cached data is empty.
 * AccesoDenegado reads a comma-separated permission list from the session, hands it to the view
 * and makes sure each name exists as a role. Test runs one of two manual checks: a notification
 * insert or a test email. Errors are passed to AgregarMensaje instead of being rethrown, so each
 * view still renders.
 */
using FendaNo.BD;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Web.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Diagnostics;
using FendaNo.Proceso.AH;
using FendaNo.Modelo.AH;
using FendaNo.Web.Services;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.Alerta;
using FendaNo.Modelo.Alerta;
using FendaNo.Proceso.Email;
using FendaNo.Modelo.Email;

namespace FendaNo.Web.Controllers
{
    /// <summary>
    /// Every action here needs an authenticated user, and the shared Motor is handed to
    /// BaseController so the process and service classes below can be built from it.
    /// </summary>
    [Authorize]
    public class HomeController : BaseController
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public HomeController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor) 
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public async Task<IActionResult> Index()
        {
            Indicadores_M indicadores = new Indicadores_M();
            // If a load fails, the exception goes to AgregarMensaje and the view still gets
            // whatever indicadores held, which is the empty model when the indicator load itself
            // failed.
            try
            {                
                indicadores = await ObtenerIndicadores();
                // Alerts are not returned; this call only refreshes the session cache and, when it
                // reloads, ViewData["AlertasContador"].
                await ObtenerAlertas();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(indicadores);
        }

        private async Task<Indicadores_M> ObtenerIndicadores()
        {
            Indicadores_M indicadores = new Indicadores_M();
            if (HttpContext.Session.Keys.Any(x => x == "IndicadoresSession"))
            {
                indicadores = JsonConvert.DeserializeObject<Indicadores_M>(HttpContext.Session.GetString("IndicadoresSession"));
                // A cached model is reused unless both lists are empty: with 0 PrestacionXEstado
                // and 3 NovedadXEstado entries the cache stands, and with 0 and 0 it is reloaded
                // and rewritten.
                if (!indicadores.PrestacionXEstado.Any() && !indicadores.NovedadXEstado.Any())
                    indicadores = await CargarIndicadores();
            }
            else
            {                
                indicadores = await CargarIndicadores();                
            }

            return indicadores;
        }

        private async Task ObtenerAlertas()
        {
            if (HttpContext.Session.Keys.Any(x => x == "AlertasSession"))
            {
                List<Alerta2ViewModel> alertas = JsonConvert.DeserializeObject<List<Alerta2ViewModel>>(HttpContext.Session.GetString("AlertasSession"));
                // An empty cached list triggers a reload; a non-empty one is left as is, and in
                // that case this method sets nothing in ViewData.
                if (!alertas.Any())
                    await CargarAlertas();
            }
            else
            {
                await CargarAlertas();
            }
        }

        public async Task<IActionResult> AccesoDenegado()
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(_httpContextAccessor.HttpContext.Session.GetString("PermisoLista")))
                {
                    string listaSeparadaPorComa = _httpContextAccessor.HttpContext.Session.GetString("PermisoLista");
                    // No trimming is done, so "A, B" yields "A" and " B", and "A,,B" yields an
                    // empty entry; each entry is passed to the view and to CrearRolSiNoExiste as
                    // it stands.
                    List<string> permisoLista = listaSeparadaPorComa.Split(',').ToList();
                    ViewData["PermisoLista"] = permisoLista;

                    // Temporal, se envian a crear los nombre del rol que hagan falta
                    SeguridadService seguridadService = new SeguridadService(Motor);
                    foreach (var rol in permisoLista)
                        await seguridadService.CrearRolSiNoExiste(rol);
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View();
        }

        /// <summary>
        /// Does nothing unless pass equals the literal compared below; id 1 inserts a sample
        /// notification through AlertaHumanoELPrc, id 2 sends a sample HTML mail through
        /// MailService, and any other id throws.
        /// </summary>
        public async Task<IActionResult> Test(string pass, int id) 
        {
            // accion names the step in progress, so a failure while sending is reported as "Error
            // en Envio Correo" with the original exception inside.
            string accion = "Inicio";
            try
            {
                if (pass == "TEST_PASSWORD_PLACEHOLDER")
                {
                    if (id == 1)
                    {
                        accion = "Notificacion EL";
                        AlertaHumanoELPrc alertaHumanoELPrc = new AlertaHumanoELPrc(Motor);
                        NotificacionIngresarEL notificacionModelo = new NotificacionIngresarEL()
                        {
                            CODEMPLEADO = 21015442,
                            DETORIGEN = "NOVBENCAMEST",
                            DESCRIPCION = "Cambio de estado de una novedad de beneficiario",
                            ENLACE = "/GALBEDEX/ProcesoNovedad/Filtro",
                            ENTIDAD = "Beta"
                        };
                        await alertaHumanoELPrc.NotificacionELInsertar(notificacionModelo);
                    }
                    else if (id == 2)
                    {
                        accion = "Envio Correo";
                        string body = @"<html>
                            <body style=""font-family: arial, sans-serif;"">
                            <table>
	                            <tr><td style=""padding: 40px 0 0 20px;"">Apreciado Docente,</td></tr>
	                            <tr><td style=""padding: 20px 0 0 20px;"">Una novedad reportada por usted ha cambiado de estado para uno de sus beneficiarios. Para realizar el seguimiento puede ingresar al portal de Humano en Línea y validar el estado de la misma.</td></tr>
                            </table>
                            </body>
                            </html>";

                        MailService mailService = new MailService(Motor);
                        MailRequest mailRequest = new MailRequest()
                        {
                            ToEmail = "usuario.prueba@correo.example",
                            Subject = "Test correo",
                            Body = body
                        };
                        await mailService.SendEmailAsync(mailRequest);
                    }
                    else
                        throw new ApplicationException("Id desconocido");

                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(new Exception($"Error en {accion}", ex));
            }
            return View();
        }

        /// <summary>
        /// Caching is switched off so a stored copy of an error page is never served; RequestId
        /// prefers the current Activity id and falls back to the request's trace identifier.
        /// </summary>
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }

        /// <summary>
        /// Reloads indicators and overwrites the session copy, so later calls to ObtenerIndicadores
        /// read this result instead of querying again.
        /// </summary>
        private async Task<Indicadores_M> CargarIndicadores()
        {
            IndicadorPrc indicadorPrc = new IndicadorPrc(Motor);
            Indicadores_M modelo = await indicadorPrc.ObtenerIndicadoresAsync();            

            HttpContext.Session.SetString("IndicadoresSession", JsonConvert.SerializeObject(modelo));
            return modelo;
        }

        /// <summary>
        /// Loads the alerts for Motor.Usuario, stores them as JSON in the session and passes the
        /// same list to the view through ViewData["AlertasContador"].
        /// </summary>
        private async Task CargarAlertas()
        {
            AlertaPrc alertaPrc = new AlertaPrc(Motor);
            List<Alerta2ViewModel> modelo = await alertaPrc.ObtenerAlertasXUsuario(Motor.Usuario);

            HttpContext.Session.SetString("AlertasSession", JsonConvert.SerializeObject(modelo));
            ViewData["AlertasContador"] = modelo;
        }
    }
}
