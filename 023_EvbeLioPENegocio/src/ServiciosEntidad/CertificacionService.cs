/*
 * Exposes certification operations over labor and salary histories by handing each request to a
 * process object built on the database engine held by Contexto. Every method has the same shape:
 * it opens HistoriaLabConsolidadaPrc, HistoriaSalConsolidadaPrc or
 * ValidacionInformacionCertificacionPrc in a using block, calls one process method and writes the
 * outcome into the injected response object. Request codes are converted to Int64 and then to
 * decimal before the call, except in CargarHistoriaSalarial, which takes its decimal directly. On
 * success Estado is set true and EstablecerRespuesta gets a payload and a count. Any exception
 * becomes a message from the exception handler, is appended to Errores, and Estado is set false.
 * No method does real asynchronous work, so each runs to completion before its task is returned.
 */
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Provee metodos para atender peticiones sobre la certificación de historias laborales y salariales.
    /// </summary>
    public class CertificacionService : ICertificacionService
    {
        #region Constructores e Injección de Dependencias

        /// <summary>
        /// Supplies Motor, the database engine each process object is built on. Motor is null when
        /// Contexto's constructor caught a connection failure, and in that case Contexto.Error
        /// holds the message.
        /// </summary>
        private readonly Contexto _contexto;
        /// <summary>
        /// One response instance is shared by all methods of this service. Each call changes
        /// Estado, Errores or the payload on it and returns that same object rather than a new one.
        /// Failures append to Errores rather than replacing it.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Turns a caught exception into the message text stored in Errores. It is used only in the
        /// catch blocks.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// The three dependencies are stored as given, and the service holds no other state, so its
        /// behavior depends entirely on these objects.
        /// </summary>
        public CertificacionService(Contexto contexto,
                                  IResponseService responseService,
                                  IExceptionHandler exceptionHandler)
        {
            this._contexto = contexto;
            this._responseService = responseService;
            this._exceptionHandler = exceptionHandler;
        }
        #endregion

        /// <summary>
        /// Carga los filtros de busqueda
        /// </summary>
        /// <param name="request">Datos de filtro de búsqueda.</param>
        /// <returns></returns>
        public async Task<IResponseService> CargarFiltroRespuesta(CargarFiltroRespuestaCertRequest request)
        {
            // The try covers the conversions, the process construction, the call and the disposal.
            // A code that can't convert, a database error or a failure in Dispose all end in the
            // catch.
            try
            {
                // The process object is disposed when the block exits, which comes after
                // Task.FromResult has captured the response, so nothing uses the process once the
                // result is built.
                using (HistoriaLabConsolidadaPrc historiaLaboralPrc = new HistoriaLabConsolidadaPrc(_contexto.Motor))
                {
                    // CodEntidad goes through Int64 before decimal, so the process receives a
                    // whole number. A value that can't be converted to Int64 throws and ends in
                    // the catch. Filtro passes through unchanged.
                    var resultado = historiaLaboralPrc.CargarValidarFiltroItem(Convert.ToDecimal(Convert.ToInt64(request.CodEntidad)), request.Filtro);
                    _responseService.Estado = true;
                    // The count is the size of the returned collection, or 0 when the collection
                    // is null. For example, three matching items report 3, while a null result
                    // reports 0 with a null payload.
                    _responseService.EstablecerRespuesta(true, resultado, resultado != null ? resultado.Count : 0);
                    // Task.FromResult wraps an already finished value, so the await completes at
                    // once and the method runs synchronously on the caller's thread.
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                // No exception escapes this method: the handler's message is appended and the same
                // response object is returned with Estado false, so callers must check Estado
                // instead of catching.
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Carga los datos pertinentesa la edicion
        /// </summary>
        /// <param name="request">Datos a editar.</param>
        /// <returns></returns>
        public async Task<IResponseService> CargarEditarRespuesta(CargarEditarRespuestaCertRequest request)
        {
            try
            {
                // This is the only method that uses ValidacionInformacionCertificacionPrc; the
                // others go through the labor or salary consolidated history processes.
                using (ValidacionInformacionCertificacionPrc validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(_contexto.Motor))
                {
                    // The employee code and the current entity code are both narrowed through
                    // Int64. Usuario and the literal true are passed to the process as given.
                    var resultado = validacionInformacionCertificacionPrc.CargarEditarRespuesta(Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado)), Convert.ToDecimal(Convert.ToInt64(request.CodEntidadActual)), request.Usuario, true);
                    _responseService.Estado = true;
                    // Unlike the filter load, the count here is fixed at 1 whatever the result
                    // holds, even null.
                    _responseService.EstablecerRespuesta(true, resultado, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Ejecuta el proceso inicial de sugerencia de estados a la historia laboral
        /// </summary>
        /// <param name="request">Datos para ejecutar el proceso.</param>
        /// <returns></returns>
        public async Task<IResponseService> GestionarHistoriaLabSolicitud(GestionarHistoriaLabCertRequest request)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(_contexto.Motor))
                {
                    // Converts the consolidated labor history code and the current entity code,
                    // then returns whatever the process produces as the payload.
                    var resultado = historiaLabConsolidadaPrc.GestionarHistoriaLabSolicitud(Convert.ToDecimal(Convert.ToInt64(request.CodHistoriaLabConsolidada)), Convert.ToDecimal(Convert.ToInt64(request.CodEntidadActual)));
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, resultado, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Ejecuta el proceso inicial de sugerencia de estados a la historia salarial
        /// </summary>
        /// <param name="request">Datos para ejecutar el proceso.</param>
        /// <returns></returns>
        public async Task<IResponseService> GestionarHistoriaSalSolicitud(GestionarHistoriaSalCertRequest request)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(_contexto.Motor))
                {
                    // Salary counterpart of GestionarHistoriaLabSolicitud: it uses the same two
                    // conversions and the same fixed count of 1, but runs on
                    // HistoriaSalConsolidadaPrc.
                    var resultado = historiaSalConsolidadaPrc.GestionarHistoriaSalSolicitud(Convert.ToDecimal(Convert.ToInt64(request.CodHistoriaSalConsolidada)), Convert.ToDecimal(Convert.ToInt64(request.CodEntidadActual)));
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, resultado, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }


        /// <summary>
        /// Actualiza de forma masiva y automática la gestión de la historia laboral
        /// </summary>
        /// <param name="request">Datos para ejecutar el proceso.</param>
        /// <returns></returns>
        public async Task<IResponseService> ActualizarGestionMasivoAutomaticoLab(GestionMasivaLabCertRequest request)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(_contexto.Motor))
                {
                    // The list of labor histories is handed over as is, together with the user and
                    // the entity. The process returns nothing, so success means only that no
                    // exception was raised.
                    historiaLabConsolidadaPrc.ActualizarGestionMasivoAutomatico(request.HistoriasLaborales, Convert.ToDecimal(Convert.ToInt64(request.CodEntidadActual)), request.Usuario, request.Entidad);
                    _responseService.Estado = true;
                    // The payload is a new CertResponse with Mensaje set to Ok, because the
                    // process call yields no value.
                    _responseService.EstablecerRespuesta(true, new CertResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Actualiza de forma masiva y automática la gestión de la historia salarial
        /// </summary>
        /// <param name="request">Datos para ejecutar el proceso.</param>
        /// <returns></returns>
        public async Task<IResponseService> ActualizarGestionMasivoAutomaticoSal(GestionMasivaSalCertRequest request)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(_contexto.Motor))
                {
                    // Salary version of the bulk update: HistoriasSalariales takes the place of
                    // HistoriasLaborales, and everything else matches the labor method.
                    historiaSalConsolidadaPrc.ActualizarGestionMasivoAutomatico(request.HistoriasSalariales, Convert.ToDecimal(Convert.ToInt64(request.CodEntidadActual)), request.Usuario, request.Entidad);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new CertResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Actualiza la gestión de una historia a la historia laboral
        /// </summary>
        /// <param name="request">Datos de la gestión de la historia.</param>
        /// <returns></returns>
        public async Task<IResponseService> ActualizarGestionLab(ActualizarGestionLabCertRequest request)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(_contexto.Motor))
                {
                    // Four codes are converted the same way: history, state, reason and current
                    // entity. Observacion, Usuario and Entidad pass unchanged. Arguments are
                    // evaluated before the call, so one failing conversion throws before the
                    // process method runs.
                    var resultado = historiaLabConsolidadaPrc.ActualizarGestion(Convert.ToDecimal(Convert.ToInt64(request.CodHistoriaLabConsolidada)), Convert.ToDecimal(Convert.ToInt64(request.CodEstadoHistoriaLab)), Convert.ToDecimal(Convert.ToInt64(request.CodMotivoHistoriaLab)), request.Observacion, Convert.ToDecimal(Convert.ToInt64(request.CodEntidadActual)), request.Usuario, request.Entidad);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, resultado, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Actualiza la gestión de una historia a la historia salarial
        /// </summary>
        /// <param name="request">Datos de la gestión de la historia.</param>
        /// <returns></returns>
        public async Task<IResponseService> ActualizarGestionSal(ActualizarGestionSalCertRequest request)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(_contexto.Motor))
                {
                    // Mirrors ActualizarGestionLab, using the salary history, state and reason
                    // codes and the salary process.
                    var resultado = historiaSalConsolidadaPrc.ActualizarGestion(Convert.ToDecimal(Convert.ToInt64(request.CodHistoriaSalConsolidada)), Convert.ToDecimal(Convert.ToInt64(request.CodEstadoHistoriaSal)), Convert.ToDecimal(Convert.ToInt64(request.CodMotivoHistoriaSal)), request.Observacion, Convert.ToDecimal(Convert.ToInt64(request.CodEntidadActual)), request.Usuario, request.Entidad);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, resultado, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Actualiza el nombre físico de un archivo a la historia laboral
        /// </summary>
        /// <param name="request">Datos del archivo antiguo y nuevo.</param>
        /// <returns></returns>
        public async Task<IResponseService> ActualizarGestionArchivoLab(ActualizarGestionArchivoLabCertRequest request)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(_contexto.Motor))
                {
                    // Passes the management record code with the path, the current name and the
                    // new name. The process returns nothing, so the response carries only the Ok
                    // message.
                    historiaLabConsolidadaPrc.ActualizarGestionArchivo(Convert.ToDecimal(Convert.ToInt64(request.CodGestionHistoriaLab)), request.Ruta, request.NombreActual, request.NuevoNombre);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new CertResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Actualiza el nombre físico de un archivo a la historia salarial
        /// </summary>
        /// <param name="request">Datos del archivo antiguo y nuevo.</param>
        /// <returns></returns>
        public async Task<IResponseService> ActualizarGestionArchivoSal(ActualizarGestionArchivoSalCertRequest request)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(_contexto.Motor))
                {
                    // Salary version of the file rename; only the code field and the process class
                    // differ.
                    historiaSalConsolidadaPrc.ActualizarGestionArchivo(Convert.ToDecimal(Convert.ToInt64(request.CodGestionHistoriaSal)), request.Ruta, request.NombreActual, request.NuevoNombre);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new CertResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Elimina la historia salarial de una gestión de certificación determinada
        /// </summary>
        /// <param name="request">Datos de gestión y certificación.</param>
        /// <returns></returns>
        public async Task<IResponseService> EliminarHisoriaSalarial(EliminarSalCertRequest request)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(_contexto.Motor))
                {
                    // Removes by management code and certification code, both converted through
                    // Int64. The user and the literal true go to the process as given.
                    historiaSalConsolidadaPrc.EliminarHisoriaSalarial(Convert.ToDecimal(Convert.ToInt64(request.CodGestionHistoriaSal)), Convert.ToDecimal(Convert.ToInt64(request.CodCertificacion)),request.Usuario, true);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new CertResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Inserta la historia salarial que debe mostrarse en la gestion
        /// </summary>
        /// <param name="request">Datos de gestión, certificación y historias filtradas.</param>
        /// <returns></returns>
        public async Task<IResponseService> AgregarHistoriaSalarial(AgregarSalCertRequest request)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(_contexto.Motor))
                {
                    // Concepto, HistoriaLista and EsRespuesta pass unchanged; only the
                    // certification code is converted.
                    historiaSalConsolidadaPrc.AgregarHistoriaSalarial(request.Concepto, Convert.ToDecimal(Convert.ToInt64(request.CodCertificacion)), request.HistoriaLista, request.EsRespuesta, true);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new CertResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Lista la historia salarial
        /// </summary>
        /// <param name="codEmpleado">Código del empleado.</param>
        /// <returns></returns>
        public async Task<IResponseService> CargarHistoriaSalarial(decimal codEmpleado)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(_contexto.Motor))
                {
                    // codEmpleado arrives as a decimal, so no conversion step runs here. The list
                    // from the process is returned with a fixed count of 1.
                    var respuesta = historiaSalConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, respuesta, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
