/*
 * Checks that configuration can be read through two data-access paths and that a response can be
 * built. It runs a read labelled ADO.NET and then one labelled EF, and on success returns an "Ok"
 * message.
 */
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Negocio.ServiciosEntidad
{
    public class UtilService : IUtilService
    {
        #region Local

        private readonly Contexto _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        #endregion

        #region Builder

        public UtilService(Contexto contexto
            , IResponseService responseService
            , IExceptionHandler exceptionHandler
            )
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        #endregion

        #region Publicos

        public async Task<IResponseService> Validar()
        {
            // Set before each stage so the catch block can name the stage that failed. For
            // example, an exception from LeerConfiguracion2EF is reported as "Error EF: " followed
            // by the handler's message.
            string prefijoError = "";

            try
            {
                prefijoError = "Error ADO.NET: ";
                _contexto.Motor.LeerConfiguracion2("ABC123", "");

                prefijoError = "Error EF: ";
                _contexto.Motor.LeerConfiguracion2EF("ABC123", "");

                prefijoError = "Error Repuesta: ";
                // Reaching this point means both reads succeeded; the response carries Mensaje
                // "Ok" and a count of 0.
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(estado: true, respuesta: new FendaNo.Modelo.PE.TO.AsignarPagoPrestacionResponse_TO()
                {
                    Mensaje = "Ok"
                }, totalElementosFiltrados: 0);

                return await Task.FromResult(_responseService); ;
            }
            catch (Exception ex)
            {
                // The stage prefix is prepended to the handler's message, and the entry is added
                // after any earlier ones in Errores.
                _responseService.Errores.Add($"{prefijoError}{_exceptionHandler.GetMessage(ex)}");
                _responseService.Estado = false;
                return _responseService;
            }
        }

        #endregion
    }
}
