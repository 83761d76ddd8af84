/*
 * Declares the MVC area whose name is "Tramite"; its registration step maps no routes or other
 * settings.
 */
using System.Web.Mvc;

namespace EvbeLio.Web.Areas.Tramite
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

        }
    }
}
