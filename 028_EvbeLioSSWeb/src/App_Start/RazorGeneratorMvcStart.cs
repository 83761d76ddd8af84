/*
 * Serves Razor views precompiled into this assembly.
 */
using RazorGenerator.Mvc;
using System.Web.Mvc;
using System.Web.WebPages;

namespace EvbeLio.SS.Web.App_Start
{
    public static class RazorGeneratorMvcStart
    {
        public static void Start()
        {
            var engine = new PrecompiledMvcEngine(typeof(RazorGeneratorMvcStart).Assembly)
            {
                UsePhysicalViewsIfNewer = System.Web.HttpContext.Current.Request.IsLocal
            };

            // Index 0 makes this engine searched before the registered default engines; on local
            // requests, newer physical view files take precedence.
            ViewEngines.Engines.Insert(0, engine);
            VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
        }
    }
}
