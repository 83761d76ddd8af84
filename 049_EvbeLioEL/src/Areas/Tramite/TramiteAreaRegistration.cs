/*
 * Registers the Tramite MVC area with one route, Tramite/{controller}/{action}/{id}; action
 * defaults to Index and id may be omitted, so Tramite/Cesantias maps to controller Cesantias,
 * action Index.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Tramite
{
    public class TramiteAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Tramite";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Tramite_default",
                "Tramite/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
