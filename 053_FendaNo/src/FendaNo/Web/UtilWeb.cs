/*
 * Helpers for MVC controllers. A permission check matches a user's role names against keys built
 * from area, controller, action and HTTP method. A parser turns a short route path into area,
 * controller and action names by regenerating it through the URL helper. An extension renders a
 * Razor view to a string. ValidarPermiso and ObtenerPermisoLista build the same three keys, so the
 * two must change together.
 */
using FendaNo.Modelo.AH;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace FendaNo.Web
{
    public static class UtilWeb
    {
        /// <summary>
        /// Grants access in three cases: the user holds the Administrador role; any of the three
        /// keys or the bare controller name appears among the roles; or an ignore rule from the
        /// PermisoIgnorarLista claim matches. Example: area AH, controller Cliente, action Editar
        /// and method POST give the keys AH.Cliente, AH.Cliente.Editar and AH.Cliente.Editar.POST.
        /// </summary>
        public static ValidarPermisoModelo ValidarPermiso(ClaimsPrincipal User, string areaName, string controllerName, string actionName, string method, List<string> rolUsuarioLista)
        {
            if (EstaEnRol(rolUsuarioLista, "Administrador"))
            {
                // Administrators return with an empty PermisoLista, since the keys are built only
                // in the other branch.
                return new ValidarPermisoModelo { TienePermiso = true };
            }
            else
            {
                var rolControlador = controllerName;
                var permisoLista = new List<string>
                {
                    areaName+"."+controllerName,
                    $"{areaName}.{controllerName}.{actionName}",
                    $"{areaName}.{controllerName}.{actionName}.{method}"

                };


                // Only the first claim of this type is read; its value is a JSON array of
                // PermisoIgnorar_MH rules.
                var listaIgnorarRol = User.Claims.Where(x => x.Type == "PermisoIgnorarLista");
                var listaIgnorar = new List<PermisoIgnorar_MH>();
                if (listaIgnorarRol != null && listaIgnorarRol.Any())
                    listaIgnorar = JsonConvert.DeserializeObject<List<PermisoIgnorar_MH>>(listaIgnorarRol.FirstOrDefault().Value);


                var tienePermiso = permisoLista.Any(x => EstaEnRol(rolUsuarioLista, x));
                // A blank AREA, CONTROLADOR or ACCION acts as a wildcard and the HTTP method is
                // not checked, so a rule with only CONTROLADOR set exempts every action of that
                // controller in every area.
                var tieneExcepcion = listaIgnorar.Any(x =>
                    (string.IsNullOrWhiteSpace(x.AREA) || x.AREA == areaName) &&
                    (string.IsNullOrWhiteSpace(x.CONTROLADOR) || x.CONTROLADOR == controllerName) &&
                    (string.IsNullOrWhiteSpace(x.ACCION) || x.ACCION == actionName)
                    );

                return new ValidarPermisoModelo
                {
                    TienePermiso = tienePermiso || EstaEnRol(rolUsuarioLista, rolControlador) || (tieneExcepcion),
                    PermisoLista = permisoLista
                };

            }
        }

        private static bool EstaEnRol(List<string> rolUsuarioLista, string rol)
        {
            // A null role list counts as holding no role; names are compared case-insensitively by
            // upper-casing both sides.
            return rolUsuarioLista != null ? rolUsuarioLista.Any(x => x.ToUpperInvariant() == rol.ToUpperInvariant()) : false;
        }



        public static List<string> ObtenerPermisoLista(string areaName, string controllerName, string actionName, string method)
        {
            var permisoLista = new List<string>
            {
                    areaName+"."+controllerName,
                    $"{areaName}.{controllerName}.{actionName}",
                    $"{areaName}.{controllerName}.{actionName}.{method}"
            };
            return permisoLista;
        }


        /// <summary>
        /// Accepts "action", "controller/action" or "area/controller/action" with an optional
        /// leading slash, then regenerates the URL with Url.Action so the names come from routing.
        /// Example: "AH/Cliente/Buscar" becomes "/AH/Cliente/Buscar", giving area AH, controller
        /// Cliente and action Buscar.
        /// </summary>
        public static UrlPartes ObtenerUrlPartes(string url, IUrlHelper Url)
        {
            if (string.IsNullOrWhiteSpace(url)) throw new System.ApplicationException("No se puede evaluar una url vacia");
            string[] arreglo = url.Split("/", System.StringSplitOptions.None);
            if (url.Substring(0, 1) == "/")
                arreglo = url.Substring(1).Split("/", System.StringSplitOptions.None);

            string[] entrada = arreglo;
            string urlReal;
            // With one segment, Url.Action uses the current request's controller; segments after
            // the third are ignored.
            if (arreglo.Length == 1)
                urlReal = Url.Action(arreglo[0]);
            else if (arreglo.Length == 2)
                urlReal = Url.Action(arreglo[1], arreglo[0]);
            else
                urlReal = Url.Action(arreglo[2], arreglo[1], new { area = arreglo[0] });

            arreglo = urlReal.Split("/", System.StringSplitOptions.None);
            if (urlReal.Substring(0, 1) == "/")
                arreglo = urlReal.Substring(1).Split("/", System.StringSplitOptions.None);

            // Throws when the generated URL has fewer than two segments, as when routing drops
            // default values, e.g. Home/Index generating "/".
            if (arreglo.Length < 2)
                throw new System.ApplicationException("Error evaluando la URL " + url);

            var urlPartes = new UrlPartes();
            if (arreglo.Length >= 3 || entrada.Length >= 3)
            {
                urlPartes.AreaName = arreglo[0];
                urlPartes.ControllerName = arreglo[1];
                // When the generated URL omits the action but the input had three segments, the
                // action is taken from the input.
                urlPartes.ActionName = arreglo.Length >= 3 ? arreglo[2] : entrada[2];


            }
            else
            {
                urlPartes.ControllerName = arreglo[0];
                urlPartes.ActionName = arreglo[1];
            }

            return urlPartes;
        }

        /// <summary>
        /// Renders a view to a string using the controller's context, ViewData and TempData; the
        /// model replaces any model already in the controller's ViewData. An empty viewName falls
        /// back to the current action's name, and partial=false looks the view up as a main page so
        /// its layout applies. A missing view yields a message string instead of an exception.
        /// </summary>
        public static async Task<string> RenderViewAsync<TModel>(this Controller controller, string viewName, TModel model, bool partial = false)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                viewName = controller.ControllerContext.ActionDescriptor.ActionName;
            }

            controller.ViewData.Model = model;

            using var writer = new StringWriter();
            IViewEngine viewEngine = controller.HttpContext.RequestServices.GetService(typeof(ICompositeViewEngine)) as ICompositeViewEngine;
            ViewEngineResult viewResult = viewEngine.FindView(controller.ControllerContext, viewName, !partial);

            if (!viewResult.Success)
            {
                return $"A view with the name {viewName} could not be found";
            }

            ViewContext viewContext = new ViewContext(
                controller.ControllerContext,
                viewResult.View,
                controller.ViewData,
                controller.TempData,
                writer,
                new HtmlHelperOptions()
            );

            await viewResult.View.RenderAsync(viewContext);

            return writer.GetStringBuilder().ToString();
        }



    }



    /// <summary>
    /// AreaName stays null when the path has no area part.
    /// </summary>
    public class UrlPartes
    {
        public string AreaName { get; set; }
        public string ControllerName { get; set; }
        public string ActionName { get; set; }
    }

    public class ValidarPermisoModelo
    {
        public bool TienePermiso { get; set; }
        public List<string> PermisoLista { get; set; } = new List<string>();

    }
}
