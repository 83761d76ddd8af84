namespace EvbeLio.PP.Web.Areas.Portabilidad
{
    using System.Web.Mvc;

    /// <summary>
    /// Registro del área Portabilidad
    /// </summary>
    public class PortabilidadAreaRegistration : AreaRegistration 
    {
        /// <summary>
        /// Nombre del área
        /// </summary>
        public override string AreaName 
        {
            get 
            {
                // MVC registers the area under this name. RegisterArea maps no routes, so the area
                // adds nothing to the route table.
                return "Portabilidad";
            }
        }

        /// <summary>
        /// Registro de la ruta de área
        /// </summary>
        /// <param name="context">contexto de la ruta</param>
        public override void RegisterArea(AreaRegistrationContext context) 
        {
        }
    }
}
