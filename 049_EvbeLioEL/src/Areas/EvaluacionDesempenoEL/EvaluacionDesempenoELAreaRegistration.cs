/*
 * Registers the EvaluacionDesempenoEL MVC area and maps its controllers under the URL prefix
 * ED/EvaluacionDesempenoEL.
 */
using System;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL
{
    public class EvaluacionDesempenoELAreaRegistration : AreaRegistration 
    {
        public override string AreaName
        {
            get {
                return "EvaluacionDesempenoEL";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Controller has no default, so URLs must name one; action defaults to Index and id is
            // optional.
            context.MapRoute(
                "EvaluacionDesempenoEL_default",
                "ED/EvaluacionDesempenoEL/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
