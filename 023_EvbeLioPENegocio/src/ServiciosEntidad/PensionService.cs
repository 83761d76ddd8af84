using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using UltimaAfiliacionRequest = FendaNo.Modelo.PE.TO.UltimaAfiliacionRequest_TO;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Clase que devuelve los servicios de pensiones
    /// </summary>
    public class PensionService : IPensionService
    {
        private readonly Contexto _contexto;
        private readonly IResponseService _responseService;
        /// <summary>
        /// One response object per instance, as in the schedule services. Estado and the payload
        /// are overwritten on each call, and errors are only appended.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public PensionService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }
        /// <summary>
        /// Selecciona la ultima afiliacion de una persona segun su tipo y numero de documento
        /// </summary>
        public async Task<IResponseService> UltimaAfiliacion(UltimaAfiliacionRequest request)
        {
            // Construction of the process object is inside the try, so its failures are reported
            // in the response as well.
            try
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_contexto.Motor))
                {
                    // The document type code goes through Int64, while the document number is used
                    // as given. The result type is fully qualified because this file does not
                    // import the FM model namespace.
                    EvbeLio.FM.Modelo.Afiliado_MFM respuesta = prestacionPensionPrc.SeleccionarUltimaAfiliacion(Convert.ToDecimal(Convert.ToInt64(request.CodTipoDocumento)), request.NumeroDocumento);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, respuesta);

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
        /// Realiza las operaciones dependiendo de la accion saneamiento o suspension de giro en las pensiones
        /// </summary>
        /// <param name="request">Objeto que contiene la accion correspondiente y los parametros obtenidos en el front</param>
        /// <returns>Retorna un mensaje correspondiente al suceso de la operacion</returns>
        public async Task<IResponseService> AccionEsquemaPensionados(AccionEsquemaPensionadosRequest request)
        {
            try
            {
                using (PensionadoPrc pensionadoPrc = new PensionadoPrc(_contexto.Motor))
                {
                    // The action and its parameters pass through as received. The process result
                    // is wrapped in a response object rather than returned directly.
                    AccionEsquemaPensionadosResult resultado = pensionadoPrc.AccionEsquemaPensionados(request.AccionEsquemaPensionados, request.Parametros);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new AccionEsquemaPensionadosResponse() { Resultado = resultado });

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
        /// Realiza la accion en la operacion de pasar a nomina según tipo de accion
        /// </summary>
        /// <param name="request">Recibe parametros mediante el request de PasoANominaRequest_M</param>
        /// <returns>Retorna un mensaje de confirmación o excepción correspondiente a la operación ejecutada</returns>
        public async Task<IResponseService> PasoANominaAccion(PasoANominaRequest_M request)
        {
            try
            {
                using (PasoANominaPensionadoPrc pasoANominaPensionadoPrc = new PasoANominaPensionadoPrc(_contexto.Motor))
                {
                    // The action is passed on its own and also inside the request, so both reach
                    // PasoANominaAccionLocal. The process response becomes the payload unchanged.
                    PasoANominaResponse_M response = pasoANominaPensionadoPrc.PasoANominaAccionLocal(request.Accion, request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, response);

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
        /// Consulta los pensionados de saneamiento según la accion
        /// </summary>
        /// <param name="request">Recibe parámetros mediante el request de PensionadoConsultaApiRequest_M</param>
        /// <returns>Retorna la información del pensionado según la acción consultada</returns>
        public async Task<IResponseService> PensionadoConsultaAccion(PensionadoConsultaApiRequest_M request)
        {
            try
            {
                using (PensionadoConsultaPrc pensionadoConsultaPrc = new PensionadoConsultaPrc(_contexto.Motor))
                {
                    // The engine for the query is obtained from the context's engine inside the
                    // try, so a failure here also comes back as an error response. The
                    // consultation process receives that engine as an argument.
                    var motorGeneral = PensionadoPrc.ObtenerMotorGeneral(_contexto.Motor);
                    var response = pensionadoConsultaPrc.PensionadoConsultaAccion(motorGeneral, request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, response);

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
