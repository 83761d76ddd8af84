/*
 * Offers the novelty process operations: filtering, creating and validating novelty processes,
 * cancelling a novelty, loading its general information, and two employee continuity checks. Each
 * method opens a disposable process object over the context's Motor, makes one synchronous call,
 * and writes the result into the single injected response object that all methods of the instance
 * share. Several methods first normalise their decimal codes by passing them through Int64, which
 * rounds away fractional parts. An overflow, or any other exception, ends in the common catch,
 * which records the handler's message in Errores and sets Estado to false.
 */
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PP.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.FM.Negocio.ServiciosEntidad
{
    public class ProcesoNovedadService : IProcesoNovedadService
    {
        #region Propiedades

        /// <summary>
        /// Only the Motor of this context is read, to build each process object.
        /// </summary>
        private readonly Contexto _contexto;
        /// <summary>
        /// Injected once and returned by every method, so each caller receives this same instance
        /// with whatever state earlier calls left in it.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        #endregion Propiedades

        public ProcesoNovedadService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        public async Task<IResponseService> CargarProcesoNovedadFiltro(ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
            try

            {
                using (ProcesoNovedadPrc _procesoNovedaPrc = new ProcesoNovedadPrc(_contexto.Motor))
                {
                    // Convert.ToInt64 on a decimal rounds to the nearest whole number, with halves
                    // going to the even neighbour, so 12.5 becomes 12 and 13.5 becomes 14. A code
                    // outside the Int64 range throws OverflowException, which is reported through
                    // the catch. The filter is modified in place, so the caller's object also sees
                    // the rounded codes.
                    procesoNovedadFiltro.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(procesoNovedadFiltro.CodEmpleado));
                    procesoNovedadFiltro.CodEntidad = Convert.ToDecimal(Convert.ToInt64(procesoNovedadFiltro.CodEntidad));
                    procesoNovedadFiltro.CodTipoDocumento = Convert.ToDecimal(Convert.ToInt64(procesoNovedadFiltro.CodTipoDocumento));
                    // CodTipoNovedad is optional in the filter: only a present value is rounded,
                    // and a null one is left untouched.
                    if (procesoNovedadFiltro.CodTipoNovedad.HasValue) procesoNovedadFiltro.CodTipoNovedad = Convert.ToDecimal(Convert.ToInt64(procesoNovedadFiltro.CodTipoNovedad));

                    var modelo = _procesoNovedaPrc.CargarProcesoNovedadFiltro(procesoNovedadFiltro);

                    _responseService.Estado = true;
                    // The count is 1 when the process returned a model and 0 when it returned
                    // null.
                    _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> CrearProcesoNovedad(CrearViewModel crearViewModel)
        {
            try

            {
                using (ProcesoNovedadPrc _procesoNovedaPrc = new ProcesoNovedadPrc(_contexto.Motor))
                {
                    crearViewModel.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(crearViewModel.CodEmpleado));
                    crearViewModel.CodEntidad = Convert.ToDecimal(Convert.ToInt64(crearViewModel.CodEntidad));
                    crearViewModel.CodTipoDocumento = Convert.ToDecimal(Convert.ToInt64(crearViewModel.CodTipoDocumento));
                    // Unlike the filter, CodTipoNovedad and CodProcesoPaso are rounded
                    // unconditionally here, alongside the three codes shared with the filter.
                    crearViewModel.CodTipoNovedad = Convert.ToDecimal(Convert.ToInt64(crearViewModel.CodTipoNovedad));
                    crearViewModel.CodProcesoPaso = Convert.ToDecimal(Convert.ToInt64(crearViewModel.CodProcesoPaso));

                    var modelo = _procesoNovedaPrc.CrearProcesoNovedad(crearViewModel);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> ValidarCrearProceso(CrearViewModel crearViewModel)
        {
            try

            {
                using (ProcesoNovedadPrc _procesoNovedaPrc = new ProcesoNovedadPrc(_contexto.Motor))
                {
                    // The validation process receives the codes exactly as supplied, whereas
                    // CrearProcesoNovedad rounds them in place before calling its process.
                    var modelo = _procesoNovedaPrc.ValidarCrearProcesoNovedad(crearViewModel);

                    _responseService.Estado = true;
                    // The count is fixed at 1 here, even when the model is null.
                    _responseService.EstablecerRespuesta(true, modelo, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> CancelarNovedad(decimal codNovedad)
        {
            try
            {
                // Cancelling and loading general information use NovedadPrc rather than
                // ProcesoNovedadPrc, and take the novelty code as a bare decimal.
                using (NovedadPrc _novedaPrc = new NovedadPrc(_contexto.Motor))
                {
                    // The code is rounded to a whole number the same way as the view model codes,
                    // so 7.5 would be sent as 8.
                    var modelo = _novedaPrc.Cancelar(Convert.ToDecimal(Convert.ToInt64(codNovedad)));

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> CargarInformacionGeneral(decimal codNovedad)
        {
            try

            {
                using (NovedadPrc _novedaPrc = new NovedadPrc(_contexto.Motor))
                {
                    var modelo = _novedaPrc.CargarInformacionGeneral(Convert.ToDecimal(Convert.ToInt64(codNovedad)));

                    _responseService.Estado = true;

                    _responseService.EstablecerRespuesta(true, modelo, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> ContinuidadConCesantias(decimal codEmpleado, bool traerInformacionDocente, string entidad)
        {
            try

            {
                // codEmpleado is forwarded unrounded here, unlike the codes in the methods above.
                using (ValidarContinuidadPrc validarContinuidadPrc = new ValidarContinuidadPrc(_contexto.Motor))
                {
                    var lista = validarContinuidadPrc.ContinuidadConCesantias(codEmpleado, traerInformacionDocente, entidad);

                    _responseService.Estado = true;
                    // The count is the number of entries in the returned list, or 0 when the
                    // process returns null.
                    _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> EmpleadoActivoListaEntidad(decimal codEmpleado, decimal numVinculacion, string entidad)
        {
            try

            {
                using (ValidarContinuidadPrc validarContinuidadPrc = new ValidarContinuidadPrc(_contexto.Motor))
                {
                    // numVinculacion and entidad are forwarded as given, and the count follows the
                    // same rule as in ContinuidadConCesantias.
                    var lista = validarContinuidadPrc.EmpleadoActivoListaEntidad(codEmpleado, numVinculacion, entidad);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }
    }
}
