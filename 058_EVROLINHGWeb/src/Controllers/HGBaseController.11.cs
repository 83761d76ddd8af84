using System.Web.Mvc;

namespace EVROLIN.HG.Web.Controllers
{
    public partial class HGBaseController : Controller
    {
    }
}
