using System.Web.Mvc;

namespace EvbeLio.EL.Areas.GALBEDEX
{
    public class GALBEDEXAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "GALBEDEX";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // The controller segment is required. For example, GALBEDEX/{controller} alone runs that
            // controller's Index action, and id may be omitted.
            context.MapRoute(
                "GALBEDEX_default",
                "GALBEDEX/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
