/*
 * Sends one ActualizarDatosBasicos model to a relative route as a single-element list and runs
 * each attempt through the retry policy from PollyConfig.
 */
using System.Globalization;
using FendaNo.Comun;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using Polly;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;

public class ClienteHosvitalBeneficiarioNovedad
{
    private readonly ClienteHttpGeneral _clienteGeneralHttp;
    private readonly PollyConfig _pollyConfig;
    
    public ClienteHosvitalBeneficiarioNovedad(string url,PollyConfig pollyConfig ,string token="")
    {
        _clienteGeneralHttp = new ClienteHttpGeneral(url, token, EnumModoConexionApi.Cuerpo);
        _pollyConfig = pollyConfig;
    }
    
    /// <summary>
    /// Braces in rutaRelativa are interpreted by string.Format, so a placeholder such as {0} throws
    /// FormatException because no arguments are given. The URL and list are created before the
    /// policy runs, so retries repost the same objects.
    /// </summary>
    public async Task<RespuestaCliente<object>> ActualizarDatosBasicos(ActualizarDatosBasicos beneficiarioNovedad, string rutaRelativa, Dictionary<string, string>? parametros = null)
    {
        var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
        
        var beneficiarioNovedadLista = new List<ActualizarDatosBasicos> { beneficiarioNovedad };

        return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<ActualizarDatosBasicos>>(
                solicitudUrl, beneficiarioNovedadLista, parametros));
    }
}
