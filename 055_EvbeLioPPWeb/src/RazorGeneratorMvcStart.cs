/*
 * Puts the precompiled Razor view engine first among view engines and registers it for WebPages
 * lookups. Local requests prefer a physical view file when it is newer.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;
using RazorGenerator.Mvc;

namespace EvbeLio.PP.Web
{
	public static class RazorGeneratorMvcStart 
	{
		public static void Start() 
		{
            var engine = new PrecompiledMvcEngine(typeof(RazorGeneratorMvcStart).Assembly)
            {
                UsePhysicalViewsIfNewer = HttpContext.Current.Request.IsLocal
            };

		    // Index 0 gives it precedence over the engines already registered.
		    ViewEngines.Engines.Insert(0, engine);
			
			// StartPage lookups are done by WebPages. 
			VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
		}
	}
}
