/*
 * Registers the Gestion MVC area so that URLs under Gestion/ reach the area's controllers through
 * one default route.
 */
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Gestion
{
    public class GestionAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Gestion";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Action defaults to Index and id may be left out, so Gestion/Home reaches Home's
            // Index.
            context.MapRoute(
                "Gestion_default",
                "Gestion/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
