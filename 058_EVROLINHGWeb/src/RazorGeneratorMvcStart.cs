/*
 * Runs after application start and puts a view engine for the precompiled Razor views of this
 * assembly first in the MVC engine list. The same engine is also registered for WebPages path
 * lookups.
 */
using System.Web;
using System.Web.Mvc;
using RazorGenerator.Mvc;

[assembly: WebActivatorEx.PostApplicationStartMethod(typeof(EVROLIN.HG.Web.RazorGeneratorMvcStart), "Start")]

namespace EVROLIN.HG.Web
{
    public static class RazorGeneratorMvcStart
    {
        public static void Start()
        {
            var engine = new PrecompiledMvcEngine(typeof(RazorGeneratorMvcStart).Assembly)
            {
                UsePhysicalViewsIfNewer = HttpContext.Current.Request.IsLocal
            };

            // Index 0 puts this engine ahead of the default engines, so they only resolve view
            // names that this engine does not find.
            ViewEngines.Engines.Insert(0, engine);

            // StartPage lookups are done by WebPages. 
            System.Web.WebPages.VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
        }
    }
}
