using System.Web;
using System.Web.Optimization;

namespace EvbeLio.EL
{
    /// <summary>
    /// Empty: no script or style bundles are registered here.
    /// </summary>
    public class BundleConfig
    {
        // Para obtener más información sobre Bundling, visite http://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
        }
    }
}
