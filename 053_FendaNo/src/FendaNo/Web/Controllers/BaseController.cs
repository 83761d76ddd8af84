/*
 * Base MVC controller that other controllers derive from. Before each action it copies the
 * session's alerts and role list into ViewData and RolUsuarioLista, and puts the Motor's user in
 * ViewData. It also exposes AJAX endpoints for description lookups and search lists, which
 * BuscarPrc answers and which return JSON with codEstado 1 on success or 0 with a message on
 * failure. Every caught exception that reaches GuardarError is logged through LogPrc, unless it is
 * an ApplicationException, whose text is shown as is. User messages travel to the next request as
 * JSON in TempData["Mensaje"], and helpers load lookup lists and turn dictionaries into select
 * lists.
 */
using System.Linq.Expressions;
using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.HG.TO;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PE.TO;
using PEListaPrc = FendaNo.Proceso.PE.PEListaPrc;
using PrestacionEconomicaPrc = FendaNo.Proceso.PE.PrestacionEconomicaPrc;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using SelectListItem = Microsoft.AspNetCore.Mvc.Rendering.SelectListItem;
using Microsoft.AspNetCore.Http;

namespace FendaNo.Web.Controllers
{
    public class BaseController : Controller
    {
        /// <summary>
        /// Passed to every process object the controller creates; its Usuario is also exposed to
        /// views before each action.
        /// </summary>
        protected Motor? Motor { get; set; }
        public readonly UsuarioExternoPrc _usuarioExternoPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        /// <summary>
        /// Null until CargarRolUsuarioLista runs, so read it only after OnActionExecuting or
        /// EstaEnRol has loaded it.
        /// </summary>
        protected List<string>? RolUsuarioLista { get; set; }
        public BaseController(Motor motor)
        {
            Motor = motor;
            // Both process objects share the same Motor as the controller itself.
            _usuarioExternoPrc = new UsuarioExternoPrc(motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
        }

        /// <summary>
        /// Runs before every action of derived controllers, so view data and roles are ready before
        /// the action body executes.
        /// </summary>
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            // The alerts are optional: without the "AlertasSession" key,
            // ViewData["AlertasContador"] stays unset and views must cope with its absence.
            if (HttpContext.Session.Keys.Any(x => x == "AlertasSession"))
            {
                var Alerta1s = JsonConvert.DeserializeObject<List<Alerta2ViewModel>>(HttpContext.Session.GetString("AlertasSession"));
                ViewData["AlertasContador"] = Alerta1s;
            }


            // Loading roles here lets action bodies read RolUsuarioLista without calling the
            // loader themselves.
            CargarRolUsuarioLista();

            ViewData["Usuario"] = Motor.Usuario;
            base.OnActionExecuting(context);
        }

        /// <summary>
        /// A missing session key yields an empty list rather than null, so later Any calls over the
        /// list still work.
        /// </summary>
        private void CargarRolUsuarioLista()
        {
            RolUsuarioLista = HttpContext.Session.Keys.Any(x => x == "RolUsuarioLista") ?
            JsonConvert.DeserializeObject<List<string>>(HttpContext.Session.GetString("RolUsuarioLista")) : new List<string>();
        }

        /// <summary>
        /// Reloads the roles from session on each call, so the answer reflects the session at call
        /// time. The comparison ignores case by upper-casing both sides, so "admin" matches a
        /// stored "ADMIN".
        /// </summary>
        public bool EstaEnRol(string rol)
        {
            CargarRolUsuarioLista();

            return RolUsuarioLista.Any(x => x.ToUpperInvariant() == rol.ToUpperInvariant());
        }

        /// <summary>
        /// JSON description lookup. On success it returns codEstado 1 and descripcion, which is ""
        /// when the process returns null. On any exception it returns codEstado 0 and the text from
        /// GuardarError.
        /// </summary>
        public async Task<JsonResult> Buscar(string codBuscar, string valor)
        {
            try
            {

                var buscarPrc = new BuscarPrc(Motor);

                var modelo = new BuscarDescripcionRequest
                {
                    CodBuscar = codBuscar,
                    Valor = valor
                };

                var respuesta = await buscarPrc.ObtenerDescripcionAsyncAPI(modelo);

                return Json(new { codEstado = 1, descripcion = respuesta?.Descripcion ?? "" });
            }
            catch (Exception ex)
            {
                var mensaje = GuardarError(ex);
                return Json(new { codEstado = 0, mensaje });
            }
        }

        /// <summary>
        /// Same JSON contract as Buscar, but the lookup is keyed by a query code and a parameter
        /// code instead of a search code.
        /// </summary>
        public async Task<JsonResult> BuscarConsultaParametro(decimal codConsulta, decimal codParametro,
            string valor)
        {
            try
            {
                var buscarPrc = new BuscarPrc(Motor);

                var modelo = new BuscarDescripcionConsultaParametroRequest
                {
                    CodConsulta = codConsulta,
                    CodParametro = codParametro,
                    Valor = valor
                };

                var respuesta = await buscarPrc.ObtenerDescripcionConsultaParametro(modelo);

                return Json(new { codEstado = 1, descripcion = respuesta?.Descripcion ?? "" });
            }
            catch (Exception ex)
            {
                var mensaje = GuardarError(ex);
                return Json(new { codEstado = 0, mensaje });
            }
        }

        /// <summary>
        /// Always answers with HTML. Success renders the partial with the results. Failure renders
        /// the same partial with an empty list and puts the error text in ViewData["ErrorBuscar"].
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> BuscarLista(string codBuscar, string textoABuscar)
        {
            try
            {
                var buscarPrc = new BuscarPrc(Motor);

                var modelo = new BuscarListaRequest
                {
                    CodBuscar = codBuscar,
                    TextoABuscar = textoABuscar
                };

                var lista = await buscarPrc.ObtenerListaAsyncAPI(modelo);

                return PartialView("_BuscarResultado", lista);
            }
            catch (Exception ex)
            {
                var mensaje = GuardarError(ex);
                ViewData["ErrorBuscar"] = mensaje;
                return PartialView("_BuscarResultado", new List<ResultadoBusqueda_MH>());
            }
        }

        /// <summary>
        /// Employee results use their own partial. The failure path renders the general
        /// _BuscarResultado partial with an empty list and ViewData["ErrorBuscar"].
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> BuscarEmpleado(string codBuscar, string textoABuscar)
        {
            try
            {
                var buscarPrc = new BuscarPrc(Motor);

                var modelo = new BuscarListaRequest
                {
                    CodBuscar = codBuscar,
                    TextoABuscar = textoABuscar
                };

                var lista = await buscarPrc.ObtenerListaEmpleadoAsync(modelo);

                return PartialView("_BuscarResultadoEmpleado", lista);
            }
            catch (Exception ex)
            {
                var mensaje = GuardarError(ex);
                ViewData["ErrorBuscar"] = mensaje;
                return PartialView("_BuscarResultado", new List<ResultadoBusqueda_MH>());
            }
        }

        /// <summary>
        /// Returns both the key and the name of one employee, so the client can fill a code field
        /// and a description field from a single call.
        /// </summary>
        public async Task<JsonResult> BuscarEmp(string codBuscar, string tipo, string valor)
        {
            try
            {
                var buscarPrc = new BuscarPrc(Motor);

                var modelo = new BuscarDescripcionEmpleadoRequest
                {
                    CodBuscar = codBuscar,
                    Tipo = tipo,
                    Valor = valor
                };

                var respuesta = await buscarPrc.ObtenerEmpleadoAsync(modelo);

                // The null-conditional chain makes the whole llave expression null when respuesta
                // is null, so both llave and descripcion fall back to "".
                return Json(new { codEstado = 1, llave = respuesta?.CODEMPLEADO.ToString() ?? "", descripcion = respuesta?.NOMBRECOMPLETO ?? "" });
            }
            catch (Exception ex)
            {
                var mensaje = GuardarError(ex);
                return Json(new { codEstado = 0, mensaje });
            }
        }

        /// <summary>
        /// Query-parameter variant of BuscarLista. Its error path keeps the same partial as its
        /// success path.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> BuscarListaConsultaParametro(decimal codConsulta, decimal codParametro, string textoABuscar)
        {
            try
            {
                var buscarPrc = new BuscarPrc(Motor);

                var modelo = new BuscarListaConsultaParametroRequest
                {
                    CodConsulta = codConsulta,
                    CodParametro = codParametro,
                    TextoABuscar = textoABuscar
                };

                var lista = await buscarPrc.ObtenerListaConsultaParametro(modelo);

                return PartialView("_BuscarResultadoConsultaParametro", lista);
            }
            catch (Exception ex)
            {
                var mensaje = GuardarError(ex);
                ViewData["ErrorBuscar"] = mensaje;
                return PartialView("_BuscarResultadoConsultaParametro", new List<ResultadoBusqueda_MH>());
            }
        }

        /// <summary>
        /// Maps three modes to fixed Spanish texts with a "success" or "info" type. Any other enum
        /// value stores nothing and leaves TempData unchanged.
        /// </summary>
        protected void AgregarMensaje(EnumModoMensaje modoMensaje)
        {
            switch (modoMensaje)
            {
                case EnumModoMensaje.Insertar:
                    GuardarMensaje(new Mensaje_M("Muy bien!", "El registro se insertó satisfactoriamente.",
                        "success"));
                    break;

                case EnumModoMensaje.Actualizar:
                    GuardarMensaje(new Mensaje_M("Muy bien!", "El registro se actualizó satisfactoriamente.",
                        "success"));
                    break;

                case EnumModoMensaje.SinResultados:
                    GuardarMensaje(new Mensaje_M("Lo sentimos!", "Su consulta no obtuvo ningún resultado.",
                        "info"));
                    break;
            }
        }

        /// <summary>
        /// The shown text is either the value InsertarError returns, for logged exceptions, or the
        /// ApplicationException message.
        /// </summary>
        protected void AgregarMensaje(Exception exception)
        {
            var mensaje = GuardarError(exception);
            GuardarMensaje(new Mensaje_M("Error!", mensaje, "error"));
        }

        /// <summary>
        /// ApplicationException is treated as a business message: it is not logged, and its Message
        /// is returned verbatim. Any other exception is recorded with its area, controller and
        /// action, and the caller gets InsertarError's return value (codAuditoria) instead of the
        /// exception text.
        /// </summary>
        private string GuardarError(Exception exception)
        {
            if (exception is not ApplicationException)
            {
                var logPrc = new LogPrc(Motor);

                // A route outside an area has no "area" key; ObtenerValor then returns null
                // instead of throwing KeyNotFoundException.
                var routeValues = ControllerContext.ActionDescriptor.RouteValues;

                var codAuditoria = logPrc.InsertarError(exception, ObtenerValor(routeValues, "area"),
                    ObtenerValor(routeValues, "controller"), ObtenerValor(routeValues, "action"));
                return codAuditoria;
            }

            return exception.Message;
        }

        private string ObtenerValor(IDictionary<string, string> diccionario, string clave)
        {
            if (diccionario.ContainsKey(clave)) return diccionario[clave];

            return null;
        }

        protected void AgregarMensaje(string titulo, string mensaje, string tipoMensaje)
        {
            GuardarMensaje(new Mensaje_M(titulo, mensaje, tipoMensaje));
        }

        /// <summary>
        /// The value is stored as a JSON string under one fixed key, so a later call in the same
        /// request replaces an earlier message. TempData keeps it for the next request, such as the
        /// one after a redirect.
        /// </summary>
        private void GuardarMensaje(Mensaje_M mensaje)
        {
            var stringMensaje = JsonConvert.SerializeObject(mensaje);
            TempData["Mensaje"] = stringMensaje;
        }

        /// <summary>
        /// Each loader builds a new process object per call. The filter overloads pass the
        /// expression through unchanged to ObtenerListaAsync.
        /// </summary>
        protected async Task<IEnumerable<T>> CargarListaPE<T>() where T : class
        {
            var listaPrc = new PEListaPrc(Motor);

            return await listaPrc.ObtenerListaAsync<T>();
        }

        protected async Task<IEnumerable<T>> CargarListaPE<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            var listaPrc = new PEListaPrc(Motor);

            return await listaPrc.ObtenerListaAsync(filtro);
        }

        protected async Task<IEnumerable<T>> CargarListaFM<T>() where T : class
        {
            var listaPrc = new FMListaPrc(Motor);

            return await listaPrc.ObtenerListaAsync<T>();
        }

        protected async Task<IEnumerable<T>> CargarListaFM<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            var listaPrc = new FMListaPrc(Motor);

            return await listaPrc.ObtenerListaAsync(filtro);
        }

        /// <summary>
        /// Loads code/description pairs from any table over the named connection. condicion
        /// defaults to "" when no filter is given.
        /// </summary>
        protected async Task<Dictionary<string, string>> CargarLista(string codConexion, string tabla,
            string campoCodigo, string campoDescripcion, string condicion = "")
        {
            var listaPrc = new ListaPrc(Motor, codConexion);

            return await listaPrc.ObtenerLista(tabla, campoCodigo, campoDescripcion, condicion);
        }

        /// <summary>
        /// Never returns null: when no header is found it returns a new empty
        /// PrestacionEncabezado_MPE, so views can bind to it directly.
        /// </summary>
        public async Task<PrestacionEncabezado_MPE> CargarEncabezadoAsync(decimal codPrestacionEconomica)
        {
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);

            var prestacionEncabezado =
                await prestacionEconomicaPrc.SeleccionarPrestacionEncabezadoAsyncAPI(codPrestacionEconomica);
            if (prestacionEncabezado != null) return prestacionEncabezado;

            return new PrestacionEncabezado_MPE();
        }

        /// <summary>
        /// "I" and "U" in ViewData["Accion"] tell a shared view whether it is inserting or
        /// updating.
        /// </summary>
        public void AccionCrear()
        {
            ViewData["Accion"] = "I";
        }

        public void AccionEditar()
        {
            ViewData["Accion"] = "U";
        }

        /// <summary>
        /// Permission check the client runs before an AJAX call. It validates the inputs, loads the
        /// roles, splits the URL into area, controller and action through UtilWeb, then asks
        /// ValidarPermiso. A denial or any error gives codEstado 0 with the message.
        /// </summary>
        [HttpPost]
        public JsonResult ValidarAccesoAjax(string url, string method)
        {
            // Declared outside the try so the catch can report the parsed parts. It stays null
            // when the failure happens before parsing, and then only the exception message is
            // returned.
            UrlPartes? urlPartes = null;

            try
            {
                if (string.IsNullOrWhiteSpace(url) || string.IsNullOrWhiteSpace(method))
                    throw new ApplicationException("No se puede evaluar una url vacia");

                // ValidarPermiso receives RolUsuarioLista, so the list must hold the current
                // session's roles first.
                CargarRolUsuarioLista();

                urlPartes = UtilWeb.ObtenerUrlPartes(url, Url);

                var validarPermiso = UtilWeb.ValidarPermiso(User, urlPartes.AreaName, urlPartes.ControllerName,
                    urlPartes.ActionName, method, RolUsuarioLista);
                if (validarPermiso.TienePermiso) return Json(new { codEstado = 1 });

                throw new ApplicationException("No tiene permisos para ejecutar esta acción");
            }
            catch (Exception exception)
            {
                var mensajeURL = "";

                // The parts are joined with dashes in area, controller, action, method order after
                // the raw URL, to show which route the check evaluated.
                if (urlPartes != null)
                    mensajeURL = $"Url: {url}. Partes: {urlPartes.AreaName}-{urlPartes.ControllerName}-{urlPartes.ActionName}-{method}";

                return Json(new { codEstado = 0, mensaje = exception.Message + ". " + mensajeURL });
            }
        }

        public ContentResult Mensaje(string codMensaje)
        {
            return Content(Motor.LeerMensaje(codMensaje));
        }

        /// <summary>
        /// Exposes the access reasons as a SelectList in ViewData["ListaMotivoAcceso"], with
        /// CODMOTIVOACCESO as the value and MOTIVOACCESO as the text.
        /// </summary>
        public void CargarListaMotivoAcceso()
        {
            var listaMotivoAcceso = _clasesGeneralesPrc.CargarListaMotivoAcceso();

            ViewData["ListaMotivoAcceso"] = new SelectList(listaMotivoAcceso, "CODMOTIVOACCESO", "MOTIVOACCESO");            
        }

        /// <summary>
        /// Resolves a connection string from CodEntidad, and looks up the external user only when a
        /// matching employee exists. The reply carries an empty email and a full name. Any
        /// exception returns both fields empty, with no error key.
        /// </summary>
        [HttpGet]
        public JsonResult ConsultarUsuarioExterno(decimal CodTipoDocumentoFiltro, string IdentificacionFiltro, decimal CodEmpleadoFiltro, decimal MotivoAccesoFiltro, decimal CodEntidad)
        {
            try
            {
                string cadenaConexion = _usuarioExternoPrc.ObtenerCadenaConexion(Motor, CodEntidad);

                UsuarioExternoEmpleado_MH consultarEmpleado = _usuarioExternoPrc.SeleccionarEmpleado(CodTipoDocumentoFiltro, IdentificacionFiltro, CodEmpleadoFiltro, MotivoAccesoFiltro, cadenaConexion);

                if (consultarEmpleado is not null)
                {
                    UsuarioExterno_MH existeUsuarioExterno = _usuarioExternoPrc.Seleccionar(CodTipoDocumentoFiltro, IdentificacionFiltro, cadenaConexion);

                    // The name pairs are trimmed separately and then together. For example,
                    // NOMBRE1 "Ana", a null NOMBRE2 and APELLIDO1/APELLIDO2 "Ruiz"/"Gómez" become
                    // "Ana Ruiz Gómez", because interpolation turns null into "".
                    return Json(new
                    {
                        CorreoElectronico = string.Empty,
                        Nombre = ($"{existeUsuarioExterno.NOMBRE1} {existeUsuarioExterno.NOMBRE2}".Trim() + " " + $"{existeUsuarioExterno.APELLIDO1} {existeUsuarioExterno.APELLIDO2}".Trim()).Trim()
                    });
                }
                else
                {
                    return Json(new { error = "No se encontro usuario externo" });
                }
            }
            catch(Exception ex)
            {
                return Json(new
                {
                    CorreoElectronico = "",
                    Nombre = ""
                });
            }
        }

        /// <summary>
        /// Same two-step lookup as ConsultarUsuarioExterno, but with an empty connection string,
        /// and it returns the whole user record instead of just the name.
        /// </summary>
        [HttpGet]
        public JsonResult ConsultarUsuarioExternoSolicitud(decimal CodTipoDocumentoFiltro, string IdentificacionFiltro, decimal CodEmpleadoFiltro, decimal MotivoAccesoFiltro)
        {
            try
            {
                UsuarioExternoEmpleado_MH consultarEmpleado = _usuarioExternoPrc.SeleccionarEmpleado(CodTipoDocumentoFiltro, IdentificacionFiltro, CodEmpleadoFiltro, MotivoAccesoFiltro, "");

                if (consultarEmpleado is not null)
                {
                    UsuarioExterno_MH existeUsuarioExterno_M = _usuarioExternoPrc.Seleccionar(CodTipoDocumentoFiltro, IdentificacionFiltro, "");

                    // CLAVE, ACTIVO and NUMERODOCUMENTOAFP are blanked before serialization, so
                    // those values are not sent in the JSON.
                    existeUsuarioExterno_M.CLAVE = string.Empty;
                    existeUsuarioExterno_M.ACTIVO = string.Empty;
                    existeUsuarioExterno_M.NUMERODOCUMENTOAFP = string.Empty;

                    return Json(existeUsuarioExterno_M);
                }
                else
                {
                    return Json(new{ error = "El solicitante consultado no existe o no esta asociado al docente." });
                }
            }
            catch(Exception ex)
            {
                // On any exception the client gets an empty UsuarioExterno_M_TO instead of an
                // error object.
                return Json(new UsuarioExterno_M_TO());
            }
        }

        /// <summary>
        /// Adds an optional placeholder with Value "" first, then each pair in dictionary
        /// enumeration order. For example, {"1":"Sí"} with "Seleccione" gives ("", "Seleccione"),
        /// ("1", "Sí"). A blank or whitespace valorInicial adds no placeholder.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            var selectListItemList = new List<SelectListItem>();

            if (!string.IsNullOrWhiteSpace(valorInicial))
                selectListItemList.Add(new SelectListItem { Value = "", Text = valorInicial });

            foreach (var key in diccionario)
            {
                selectListItemList.Add(new SelectListItem { Value = key.Key, Text = key.Value });
            }

            return selectListItemList;
        }

        /// <summary>
        /// "Trident" catches IE 11, whose user agent has no "MSIE". Both checks are case-sensitive
        /// substring matches.
        /// </summary>
        protected bool EsInternetExplorer(string userAgent)
        {
            return userAgent.Contains("Trident") || userAgent.Contains("MSIE");
        }
    }
}
