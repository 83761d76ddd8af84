using System.Reflection;
using System.Web.Mvc;
using System.Web.WebPages;

namespace RazorGenerator.Mvc
{
    /// <summary>
    /// Stand-in for RazorGenerator's precompiled-views engine: no view is precompiled here, so it searches the
    /// physical views as the Razor engine does, and gives WebPages no precompiled page.
    /// </summary>
    public class PrecompiledMvcEngine : RazorViewEngine, IVirtualPathFactory
    {
        public PrecompiledMvcEngine(Assembly assembly)
        {
        }

        public bool UsePhysicalViewsIfNewer { get; set; }

        public bool Exists(string virtualPath)
        {
            return false;
        }

        public object CreateInstance(string virtualPath)
        {
            return null;
        }
    }
}
