/*
 * Picks an MVC action method by which submitted key is present in the request rather than by the
 * action name, so several submit buttons on one form can reach different methods.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.PP.Web.Controllers
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class MultipleAccionesAttribute : ActionNameSelectorAttribute
    {
        public String Nombre { get; set; }
        public String Argumentos { get; set; }

        public override Boolean IsValidName(ControllerContext controllerContext, String actionName, MethodInfo methodInfo)
        {
            Boolean tieneAccionValida = false;
            // With Nombre "accion" and Argumentos "Guardar", the key looked up is
            // "accion:Guardar"; actionName is ignored.
            String valorDeBoton = string.Format("{0}:{1}", Nombre, Argumentos);
            ValueProviderResult resultado = controllerContext.Controller.ValueProvider.GetValue(valorDeBoton);
            if (resultado != null)
            {
                // Stores Argumentos in route data under Nombre, e.g. "accion" = "Guardar".
                controllerContext.Controller.ControllerContext.RouteData.Values[Nombre] = Argumentos;
                tieneAccionValida = true;
            }
            return tieneAccionValida;
        }
    }
}
