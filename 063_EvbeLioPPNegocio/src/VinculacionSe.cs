/*
 * Holds the database context, response service and exception handler for employment operations,
 * and clears the response's error list on construction; it declares no operations of its own.
 */
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EVROLIN.HG.Comun.Entidades;

namespace EvbeLio.PP.Negocio
{
    public class VinculacionSe : IVinculacionSe
    {
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public VinculacionSe(HumanoDbContext contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            _responseService.Errores.Clear();
        }
    }
}
