using System.Web.Http;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Base de DocumentoSPController, con el nombre con que la nombra (se deja como está): un controlador de Web API
    /// (System.Web.Http), el que atiende la ruta api/{controller}/{id} de WebApiConfig con acciones que devuelven
    /// HttpResponseMessage.
    /// </summary>
    public abstract class ApdaldaReller : ApiController
    {
    }
}
