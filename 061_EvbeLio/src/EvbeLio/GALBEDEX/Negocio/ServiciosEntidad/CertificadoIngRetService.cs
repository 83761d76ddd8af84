/*
 * Exposes certificate request operations for the entity context, each wrapped in the injected
 * response object. Every method creates a new PeticionPrc or CertificadoIngRetPrc over the shared
 * _motor per call: one inserts a report request, one lists certificate requests, and one loads the
 * files for given requests of an entity. On success the response gets Estado true with the data
 * and a count. Any exception, including one caused by a null input, is converted by the exception
 * handler into an error message with Estado false, so callers read failures from the response
 * rather than catching them.
 */
using System;
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.FM;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;

public class CertificadoIngRetService : ICertificadoIngRetService
{
    private readonly FendaNo.BD.Motor _motor;
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public CertificadoIngRetService(
        FendaNo.BD.Motor motor,
        IResponseService responseService,
        IExceptionHandler exceptionHandler
        )
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<IResponseService> GenerarPeticionReporte(Peticion_MH request)
    {
        try
        {
            var PeticionPrc = new PeticionPrc(_motor);
            // Only this insert is awaited in the class; the returned request is reported with a
            // fixed count of 1.
            var peticion = await PeticionPrc.InsertarAFM(request);

            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, peticion, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> ObtenerPeticiones()
    {
        try
        {
            var certificadoIngRetPrc = new CertificadoIngRetPrc(_motor);
            // The query runs synchronously and is always scoped to the Entidad context; a null
            // result yields a count of 0.
            var peticiones = certificadoIngRetPrc.ObtenerPeticionesCertificado(EnumTipoContextoCertIngRet.Entidad);

            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, peticiones, peticiones?.Count ?? 0);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> ObtenerPeticionArchivos(PeticionArchivoConsultaApi modelo)
    {
        try
        {
            var certificadoIngRetPrc = new CertificadoIngRetPrc(_motor);
            // A null modelo throws a NullReferenceException here, which the catch block turns into
            // an error response.
            var peticionesArchivo = certificadoIngRetPrc.CargarPeticionesArchivo(modelo.Peticiones, modelo.CodEntidad);

            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, peticionesArchivo, peticionesArchivo?.Count ?? 0);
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
