/*
 * Registers an ASP.NET MVC area named "AH" whose registration adds no routes.
 */
#pragma warning disable 1591

namespace EvbeLio.Web.Areas.AH
{
    using System.Web.Mvc;
    
    public class AHAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "AH";
            }
        }
        
        /// <summary>
        /// Nothing is mapped on the context here, so no URL routes belong to this area.
        /// </summary>
        public override void RegisterArea(AreaRegistrationContext context) 
        {
        }
    }
}
