using System.Web;
using System.Web.Optimization;

namespace Humano
{
    /// <summary>
    /// No bundles are registered; the collection is returned to startup unchanged.
    /// </summary>
    public class BundleConfig
    {
        // For more information on bundling, visit http://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
        }
    }
}
