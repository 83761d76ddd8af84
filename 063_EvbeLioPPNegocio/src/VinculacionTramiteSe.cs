using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EVROLIN.HG.Comun.Entidades;
using System.Security.Principal;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Starts with an empty error list on the injected response service, so errors recorded before
    /// construction never surface in this service's replies.
    /// </summary>
    public class VinculacionTramiteSe : IVinculacionTramiteSe
    {
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public VinculacionTramiteSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            _responseService.Errores.Clear();
        }
    }
}
