/*
 * Posts one InformacionAfiliacion to a relative route of the configured base URL and runs the
 * request under the retry policy held by the supplied PollyConfig.
 */
using System.Globalization;
using FendaNo.Comun;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using Polly;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;

public class ClienteHosvitalAfiliacionMasiva
{
    private readonly ClienteHttpGeneral _clienteGeneralHttp;
    private readonly PollyConfig _pollyConfig;
    
    public ClienteHosvitalAfiliacionMasiva(string url,PollyConfig pollyConfig ,string token="")
    {
        _clienteGeneralHttp = new ClienteHttpGeneral(url, token, EnumModoConexionApi.Cuerpo);
        _pollyConfig = pollyConfig;
    }
    
    /// <summary>
    /// The route goes through string.Format with no arguments, so it must hold no unescaped braces.
    /// The record is wrapped in a one-element list. The URL and list are built once, outside the
    /// lambda, so every attempt posts the same data.
    /// </summary>
    public async Task<RespuestaCliente<object>> AfiliacionMasiva(InformacionAfiliacion informacionAfiliacion, string rutaRelativa, Dictionary<string, string>? parametros = null)
    {
        var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
        
        var informacionAfiliacionLista = new List<InformacionAfiliacion> { informacionAfiliacion };

        return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<InformacionAfiliacion>>(
                solicitudUrl, informacionAfiliacionLista, parametros));
    }
}
