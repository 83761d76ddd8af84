/*
 * Provides two checks reported through the injected response. Validar exercises a configuration
 * read on the Motor, and EnviarCorreo sends a fixed subject and body to a given address through
 * MailService. Both report success with an Ok message and count 0, and both turn exceptions into
 * Errores entries with Estado false.
 */
using FendaNo.BD;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.Email;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
public class UtilService : IUtilService
{
    private readonly Motor _motor;
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public UtilService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<IResponseService> Validar ()
    {
        // The prefix is set before each stage so the catch can say which stage failed. A throw
        // from LeerConfiguracion2 is reported with the "Error EF: " prefix, and one thrown while
        // filling the response gets "Error Respuesta: ".
        string prefijoError = "";
        try
        {
            prefijoError = "Error EF: ";
            _motor.LeerConfiguracion2("ABC123", "");

            prefijoError = "Error Respuesta: ";
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 0);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(prefijoError + _exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> EnviarCorreo (string email)
    {
        try
        {
            // MailService is built on the same Motor, and the address is passed as given, with no
            // format check here.
            MailService mailService = new MailService(_motor);

            MailRequest mailRequest = new MailRequest()
            {
                ToEmail = email,
                Subject = "Test subject",
                Body = "Test body"
            };
            await mailService.SendEmailAsync(mailRequest);

            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 0);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }
}
