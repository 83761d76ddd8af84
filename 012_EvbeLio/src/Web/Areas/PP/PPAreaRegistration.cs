/*
 * Registers the MVC area PP with a single route, PP/{controller}/{action}/{id}, where action
 * defaults to Index and id may be left out.
 */
using System.Web.Mvc;

namespace EvbeLio.Web.Areas.PP

{
    public class PPAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "PP";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Giving namespaces here turns off fallback lookup, so controllers are found only in
            // these three namespaces. For example, PP/X resolves to the X controller's Index
            // action.
            context.MapRoute(
	            "PP_default",
	            "PP/{controller}/{action}/{id}", 
	            new { 
		            action = "Index", id = UrlParameter.Optional 
	            },
	            new[] {
		            "EvbeLio.PP.Web.Controllers",
		            "EvbeLio.PP.Web.Areas.Portabilidad.Controllers",
                    "EvbeLio.PP.Web.Areas.Dotacion.Controllers"
	            }
            );
        }
    }
}
