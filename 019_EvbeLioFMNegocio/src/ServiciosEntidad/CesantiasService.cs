/*
 * Exposes the Cesantias operations as IResponseService results. Most methods open a process or
 * database object on _contexto.Motor inside a using block, make one call with fields taken from
 * the request, and pass the outcome to the injected _responseService through EstablecerRespuesta.
 * That response object is the only state the methods share: a successful call sets Estado and
 * hands over its payload, and a failing call appends a message from _exceptionHandler to Errores
 * and sets Estado to false. No work is really awaited, because each result is wrapped in
 * Task.FromResult, so every call finishes synchronously before it returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PE.Proceso;
using System.Linq;

namespace EvbeLio.FM.Negocio.ServiciosEntidad
{
    public class CesantiasService : ICesantiasService
    {
        private readonly Contexto _contexto;
        /// <summary>
        /// One response object serves every call on this instance. Nothing in this class clears
        /// Errores, so the object keeps whatever earlier calls on the same instance left in it.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// Stores the dependencies as given, with no null checks. A null contexto only shows up
        /// when a method reads _contexto.Motor inside its try block, and that call then ends as an
        /// error response.
        /// </summary>
        public CesantiasService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Passes the employee code and the entity list straight to
        /// InteresesCesantiasPrc.CargarVinculacionLista. The third argument of EstablecerRespuesta
        /// is the list size, and it is 0 both for an empty list and when the process returns null.
        /// </summary>
        public async Task<IResponseService> CargarVinculacionLista(CargarVinculacionListaRequest request)
        {
            try
            {
                // The using sits inside the try, so on an exception the process object is disposed
                // before the catch block runs, and on success it is disposed after the return
                // value is ready.
                using (var interesesCesantiasPrc = new InteresesCesantiasPrc(_contexto.Motor))
                {
                    var lista = interesesCesantiasPrc.CargarVinculacionLista(request.CodEmpleado, request.ListaEntidades);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);
                    // Task.FromResult yields a task that has already completed, so the await
                    // continues at once and the method never gives up the caller's thread.
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                // The failure is reported in the returned object and not rethrown. Callers must
                // therefore check Estado and Errores, because the method does not fault its task.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> SeleccionarCesantias(SeleccionarCesantiasRequest request)
        {
            try
            {
                using (var interesesCesantiasPrc = new InteresesCesantiasPrc(_contexto.Motor))
                {
                    var  modelo = new ConsultarCesantiasViewModel();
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

        /// <summary>
        /// Looks up the links of the given employee codes with a single entity through
        /// ListaVinculacionesXEntidad. The result is typed explicitly as
        /// List&lt;EmpleadoEntidadActiva&gt;, and its size becomes the count.
        /// </summary>
        public async Task<IResponseService> ListaUltimaVinculacion(RequestListaVinculaciones request)
        {
            try
            {
                using (var intCesantiasPrc = new InteresesCesantiasPrc(_contexto.Motor))
                {
                    List<EmpleadoEntidadActiva> lista = intCesantiasPrc.ListaVinculacionesXEntidad(request.ListaCodEmpleado, request.CodEntidad);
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

        /// <summary>
        /// Hands the whole request to the database class InteresesCesantiasBD instead of a process
        /// class, so the candidate query runs on whatever fields the request carries.
        /// </summary>
        public async Task<IResponseService> CargarCandidatos(RequestCandidatosAsigIntereses request)
        {
            try
            {
                using (var interesesCesantiasBD = new InteresesCesantiasBD(_contexto.Motor))
                {
                    var  listaCandidatos = interesesCesantiasBD.CargarCandidatos(request);
                    _responseService.EstablecerRespuesta(true, listaCandidatos, listaCandidatos != null ? listaCandidatos.Count : 0);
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

        /// <summary>
        /// Unlike the other methods here, this one uses ValidarMultientidadPrc from
        /// EvbeLio.CL.Proceso, named in full, and passes it the whole request rather than single
        /// fields.
        /// </summary>
        public async Task<IResponseService> ObtenerPagoCesantiasEmpleado(RequestPagoCesantias request)
        {
            try
            {
                using (var intCesantiasPrc = new EvbeLio.CL.Proceso.ValidarMultientidadPrc(_contexto.Motor))
                {
                    var listaRetorno = intCesantiasPrc.ObtenerPagoCensatiaEmpelados(request);
                  
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, listaRetorno, listaRetorno != null ? listaRetorno.Count : 0);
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

        public async Task<IResponseService> ObtenerValoresCesantiasEmpleado(RequestPagoCesantias request)
        {
            try
            {
                using (var intCesantiasPrc = new InteresesCesantiasPrc(_contexto.Motor))
                {
                    // Gets the stored values for the listed employees within one entity. A null
                    // list makes the GroupBy below throw, so that case ends in the catch block as
                    // an error.
                    var listaRetorno = intCesantiasPrc.ObtenerValoresCesantiasEmpleados(request.ListaCodEmpleado, request.CodEntidad);

                    // Keeps only the first row for each (CODENTIDAD, NUMVINCULACION, PERIODO) key,
                    // in source order. For example, rows A(1,1,2020), B(1,1,2020) and C(1,2,2020)
                    // reduce to A and C, and the count becomes 2.
                    listaRetorno = listaRetorno.GroupBy(x => new { x.CODENTIDAD, x.NUMVINCULACION, x.PERIODO }).Select(g => g.First()).ToList();

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, listaRetorno, listaRetorno != null ? listaRetorno.Count : 0);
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

        /// <summary>
        /// Runs the schedule assignment with false as the fourth argument and no entity code. The
        /// entity variant below is the same call with true and request.CodEntidad.
        /// </summary>
        public async Task<IResponseService> AsignarCronogramaIntCesantias(RequesAsignarCronogramaIntereses request)
        {
            try
            {
                using (var asignarIntCesantiasPrc =new AsignarIntCesantiasPrc(_contexto.Motor))
                {
                    // request.Periodo.Value throws InvalidOperationException when Periodo is null,
                    // and the catch turns that into an error response before anything is assigned.
                    var response = asignarIntCesantiasPrc.ProcesarAsignacionCronograma(request.ConsultarEnLinea, request.CodCronograma, request.Periodo.Value, false);
                    _responseService.Estado = true;
                    // Data is the tuple of successful and failed assignments. The count field
                    // is always 0 for this response.
                    _responseService.EstablecerRespuesta(true, (response.exitosos, response.fallidos), 0);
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

        public async Task<IResponseService> AsignarCronogramaEntidadIntCesantias(RequesAsignarCronogramaIntereses request)
        {
            try
            {
                using (var asignarIntCesantiasPrc = new AsignarIntCesantiasPrc(_contexto.Motor))
                {
                    // Same call as in AsignarCronogramaIntCesantias, except that the fourth
                    // argument is true and request.CodEntidad is passed along. The result is again
                    // the tuple of successful and failed assignments, sent with a count of 0.
                    var response = asignarIntCesantiasPrc.ProcesarAsignacionCronograma(request.ConsultarEnLinea, request.CodCronograma, request.Periodo.Value, true, request.CodEntidad);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, (response.exitosos, response.fallidos), 0);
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

        /// <summary>
        /// Fetches the records assigned to one entity for one period, using a one-item filter list
        /// that holds 4, and then removes them one at a time by CODASIGNADO.
        /// </summary>
        public async Task<IResponseService> RemoverCronogramaEntidadIntCesantias(RequesAsignarCronogramaIntereses request)
        {
            try
            {
                using (var intCesantiasBD =new InteresesCesantiasBD(_contexto.Motor))
                {
                    // Both CodEntidad.Value and Periodo.Value throw when the request field is
                    // null, so a request missing either ends as an error before any removal
                    // starts.
                    var asignadoLista = intCesantiasBD.SeleccionarAsignadosXEntidad(Convert.ToDecimal(request.CodEntidad.Value), request.Periodo.Value, new List<decimal> { 4  });

                    // Each record is removed with its own call. If a removal throws, the loop
                    // stops there and the method reports the error instead of a count.
                    foreach (var asignado in asignadoLista)
                    {
                        intCesantiasBD.RemoverIntCesantias(asignado.CODASIGNADO);
                    }

                    _responseService.Estado = true;
                    // The data sent back is the number of records found, not a list. For example,
                    // three matching records give 3, and the count argument stays 0.
                    _responseService.EstablecerRespuesta(true, asignadoLista.Any() ? asignadoLista.Count() : 0, 0);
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

        /// <summary>
        /// Processes the assigned records for the period through ProcesarAsignadosExt with false
        /// and no entity. Whatever that call returns goes out as data, with a count of 0.
        /// </summary>
        public async Task<IResponseService> LiquidarIntCesantias(RequesAsignarCronogramaIntereses request)
        {
            try
            {
                using (var liquidarIntCesantiasPrc = new LiquidarIntCesantiasPrc(_contexto.Motor))
                {                    
                    var response = liquidarIntCesantiasPrc.ProcesarAsignadosExt(false, request.Periodo.Value);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, response, 0);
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

        public async Task<IResponseService> LiquidarIntCesantiasEntidad(RequesAsignarCronogramaIntereses request)
        {
            try
            {
                using (var liquidarIntCesantiasPrc = new LiquidarIntCesantiasPrc(_contexto.Motor))
                {
                    // Same as LiquidarIntCesantias, except that the first argument is true and
                    // request.CodEntidad is passed in.
                    var response = liquidarIntCesantiasPrc.ProcesarAsignadosExt(true, request.Periodo.Value, request.CodEntidad);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, response, 0);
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

        /// <summary>
        /// Takes one assigned record as the request and gives it to LiquidarSaldoIntAsignado. The
        /// same request object is then returned as data, so the caller gets back the instance it
        /// sent once the call has not thrown.
        /// </summary>
        public async Task<IResponseService> LiquidarSaldoIntCesantias(AsignadoIntCesantias_MFM request)
        {
            try
            {
                using (var liquidarsaldoIntCesantiasPrc = new LiquidarSaldoIntCesantiaPrc(_contexto.Motor))
                {
                    liquidarsaldoIntCesantiasPrc.LiquidarSaldoIntAsignado(request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, request, 0);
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

        public async Task<IResponseService> ObtenerCandidatosIntCesantias(RequestCandidatosAsigIntereses request)
        {
            try
            {
                using (var interesesCesantiasBD = new InteresesCesantiasBD(_contexto.Motor))
                {
                    // Reads employees directly from InteresesCesantiasBD.ObtenerEmpleados, using
                    // the entity code, date and employee code from the request. Their number
                    // becomes the count.
                    var listaResultado = interesesCesantiasBD.ObtenerEmpleados(request.CodEntidad, request.Fecha, request.CodEmpleado);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, listaResultado, listaResultado != null ? listaResultado.Count : 0);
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
        /// <summary>
        /// The string request is passed unchanged to SeleccionarParaReportarLista. The records come
        /// back as AsignadoIntCesantias_MFM items, and their number is 0 when the result is null.
        /// </summary>
        public async Task<IResponseService> ArchivoPagoIntCes(string request)
        {
            try
            {
                using (var interesesCesantiasPrc = new InteresesCesantiasPrc(_contexto.Motor))
                {
                    List<AsignadoIntCesantias_MFM> listaResultado =
                        interesesCesantiasPrc.SeleccionarParaReportarLista(request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, listaResultado,
                        listaResultado != null ? listaResultado.Count : 0);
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

        public async Task<IResponseService> ActualizarEstadoReportado(AsignadoIntCesantias_MFM request)
        {
            try
            {
                using (var interesesCesantiasPrc = new InteresesCesantiasPrc(_contexto.Motor))
                {
                    // Marks the given record as reported through ActualizarAsignadoReportado, and
                    // then returns that same record with a count of 1. Success here only means the
                    // call did not throw.
                    interesesCesantiasPrc.ActualizarAsignadoReportado(request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, request, 1);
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

        public async Task<IResponseService> SeleccionarPagoPres(decimal request)
        {
            try
            {
                // PrestacionEconomicaPrc.SeleccionarPagoPrestacion hands on to PrestacionEconomicaBD, which is called directly.
                using (var prestacionEconomicaPrc = new EvbeLio.PE.BD.PrestacionEconomicaBD(_contexto.Motor))
                {
                    // The true second argument is passed as given. The count is 1 whenever the
                    // result is not null, whatever it holds, and 0 only for null.
                    var lista = prestacionEconomicaPrc.SeleccionarPagoPrestacion(request, true);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, lista, lista != null ? 1 : 0);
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

        public async Task<IResponseService> SelecBeneficiariosIntCes(RequesAsignarCronogramaIntereses request)
        {
            try
            {
                using (var interesesCesantiasPrc = new InteresesCesantiasPrc(_contexto.Motor))
                {
                    // Both CodEmpleado and CodEntidad are read through .Value, so either one being
                    // null throws InvalidOperationException and the call ends in the catch block.
                    var lista = interesesCesantiasPrc.ObtenerBeneficiariosAsignadoIntCes(request.CodEmpleado.Value, request.CodEntidad.Value);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, lista != null ? lista.Count : 0, 0);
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
