//
using RazorGenerator.Mvc;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;

namespace EvbeLio.ED.Web
{
    public static class RazorGeneratorMvcStart
    {
        public static void Start()
        {
            // Views are served from the classes precompiled into this assembly. For local
            // requests, a physical view file newer than its compiled version is used instead.
            var engine = new PrecompiledMvcEngine(typeof(RazorGeneratorMvcStart).Assembly)
            {
                UsePhysicalViewsIfNewer = HttpContext.Current.Request.IsLocal
            };

            // Inserting at index 0 makes this engine the first one searched.
            ViewEngines.Engines.Insert(0, engine);

            // StartPage lookups are done by WebPages. 
            VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
        }
    }
}
