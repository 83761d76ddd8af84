/*
 * Declares an ASP.NET MVC area named Dotacion whose registration step adds no routes or other
 * settings.
 */
using System.Web.Mvc;

namespace EvbeLio.PP.Web.Areas.Dotacion
{
    public class DotacionAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "Dotacion";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
        }
    }
}
