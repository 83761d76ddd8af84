// Stand-in for System.Web.Optimization.BundleCollection (Microsoft.AspNet.Web.Optimization, not served here):
// the collection of script/style bundles that Humano.BundleConfig.RegisterBundles receives; the code adds no bundle to it.
namespace System.Web.Optimization
{
    public class BundleCollection
    {
    }
}
