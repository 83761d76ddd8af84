/*
 * Razor view engine that replaces the default folder search lists with the application's module
 * folders.
 */
using System.Web;
using System.Web.Mvc;

namespace Humano
{
    public class MotorVistasPersonalizado : RazorViewEngine
    {
        public MotorVistasPersonalizado()
        {
            // In area lookups {2} is the area, {1} the controller and {0} the view name, and only
            // the PP and ED trees are searched.
            base.AreaPartialViewLocationFormats = new[] {
                "~/PP/Areas/{2}/Views/{1}/{0}.cshtml",
                "~/ED/Areas/{2}/Views/{1}/{0}.cshtml",
            };
            base.AreaMasterLocationFormats = new[] {
                "~/PP/Areas/{2}/Views/{1}/{0}.cshtml",
                "~/ED/Areas/{2}/Views/{1}/{0}.cshtml",
            };
            base.AreaViewLocationFormats = new[] {
                "~/PP/Areas/{2}/Views/{1}/{0}.cshtml",
                "~/ED/Areas/{2}/Views/{1}/{0}.cshtml",
            };
            // Paths are tried in array order and the first existing file wins, so a view present
            // in several modules resolves to the earlier folder. The two Shared entries lack {1}
            // and match any controller.
            base.ViewLocationFormats = new[] {
                "~/HG/Views/{1}/{0}.cshtml",
                "~/AH/Views/{1}/{0}.cshtml",
                "~/EO/Views/{1}/{0}.cshtml",
                "~/TL/Views/{1}/{0}.cshtml",
                "~/CL/Views/{1}/{0}.cshtml",
                "~/PP/Areas/Portabilidad/Views/{1}/{0}.cshtml",
                "~/PP/Areas/Dotacion/Views/{1}/{0}.cshtml",
                "~/Areas/HG/Views/{1}/{0}.cshtml",
                "~/ED/Areas/EvaluacionDesempeno/Views/{1}/{0}.cshtml",
                "~/ED/Views/{1}/{0}.cshtml",
                "~/FM/Views/{1}/{0}.cshtml",
                "~/FM/Views/Shared/{0}.cshtml",
                "~/PE/Views/{1}/{0}.cshtml",
                "~/PE/Views/Shared/{0}.cshtml",
                 "~/PP/Views/{1}/{0}.cshtml",
                 "~/SS/Views/{1}/{0}.cshtml",


            };
            // Partials share this same array instance, so they are searched in the same folders
            // and order as full views.
            base.PartialViewLocationFormats = base.ViewLocationFormats;
        }
    }
}
