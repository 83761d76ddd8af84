/*
 * Declares an ASP.NET MVC area named HG whose RegisterArea leaves the context unchanged and maps
 * no routes.
 */
using System.Web.Mvc;

namespace EvbeLio.Web.Areas.HG
{
    public class HGAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "HG";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
        }
    }
}
