// Stand-in for RazorGenerator.Mvc's PrecompiledMvcEngine: the real engine serves views compiled into an assembly (and
// the physical file when UsePhysicalViewsIfNewer says so). No assembly here holds precompiled views, so every view
// is the physical .cshtml, served as RazorViewEngine serves it; as a virtual path factory it owns no path.
using System.Reflection;
using System.Web.Mvc;
using System.Web.WebPages;

namespace RazorGenerator.Mvc
{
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
