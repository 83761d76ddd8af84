/*
 * Declares an ASP.NET MVC area; MVC finds AreaRegistration subclasses by reflection and reads
 * AreaName during area registration.
 */
using System.Web.Mvc;

namespace EvbeLio.ED.Web.Areas.EvaluacionDesempeno
{
    public class EvaluacionAdmProvisionalAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                // Area route values and links must match this exact string.
                return "EvaluacionDesempeno";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
        }
    }
}
