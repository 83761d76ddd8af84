/*
 * Registers the Auxilios MVC area with a single route, Auxilios/{controller}/{action}/{id}, where
 * action defaults to Index and id may be left out of the URL.
 */
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Auxilios
{
    public class AuxiliosAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Auxilios";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Auxilios_default",
                "Auxilios/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
