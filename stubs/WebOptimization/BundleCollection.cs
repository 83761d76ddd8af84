// Stand-in for System.Web.Optimization (Microsoft.AspNet.Web.Optimization, not served here): BundleTable.Bundles, the
// collection of script/style bundles that the BundleConfig.RegisterBundles of EvbeLio.Web and EvbeLio.EL receive; the code adds no bundle to it.
namespace System.Web.Optimization
{
    public class BundleCollection
    {
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
    }
}
