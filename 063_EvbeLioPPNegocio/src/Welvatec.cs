/*
 * Loads every row of the EmpleadosActivosWelvatec_VPP view through a fresh PPContext and returns
 * it with its count in the shared response service; failures become an error message and a false
 * Estado.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Read-only access to the EmpleadosActivosWelvatec_VPP view, with results reported through the
    /// shared response service.
    /// </summary>
    public class Welvatec : iWelvatec
    {
        /// <summary>
        /// Supplies the engine used to open the PPContext; no permission check is made here.
        /// </summary>
        private readonly HumanoDbContext _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public Welvatec(HumanoDbContext contexto, IResponseService responseService,
                                IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            _responseService.Errores.Clear();
        }

        /// <summary>
        /// Returns every row with no filter or paging, so result size grows with the view.
        /// </summary>
        public async Task<IResponseService> ServidoresActivos()
        {
            try
            {
                using (PPContext db = new PPContext(_contexto.Motor))
                {
                    // The query runs synchronously here; Task.FromResult below only wraps the
                    // already loaded list.
                    List<EmpleadosActivosWelvatec_VPP> registros = db.EmpleadosActivosWelvatec_VPP.ToList();
                    _responseService.Estado = true;
                    // Count comes from the loaded list, so an empty view still gives Estado true
                    // with count 0.
                    _responseService.EstablecerRespuesta(true, await Task.FromResult(registros.ToList()), registros.Count());

                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                // Appended without clearing, so messages from earlier calls on this instance stay
                // in Errores.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
