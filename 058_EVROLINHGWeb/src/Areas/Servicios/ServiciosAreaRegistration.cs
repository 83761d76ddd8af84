/*
 * Registers the MVC area named "Servicios"; RegisterArea maps no routes of its own.
 */
using System.Web.Mvc;

namespace  EVROLIN.HG.Web.Areas.Servicios
{
    public class ServiciosAreaRegistration: AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Servicios";
            }
        }
        
        public override void RegisterArea(AreaRegistrationContext context)
        {
        }
    }
}
