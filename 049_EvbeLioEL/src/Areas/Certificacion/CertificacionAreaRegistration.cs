using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Certificacion
{
    /// <summary>
    /// Registers the Certificacion area and its routes.
    /// </summary>
    public class CertificacionAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Certificacion";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Controller is required. Action defaults to Index and id may be left out.
            context.MapRoute(
                "Certificacion_default",
                "Certificacion/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
