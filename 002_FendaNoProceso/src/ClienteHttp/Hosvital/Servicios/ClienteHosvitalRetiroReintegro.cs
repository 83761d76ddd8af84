/*
 * Posts one NovedadRetiroReintegro to a relative route of the configured base URL and retries
 * through the policy held by PollyConfig.
 */
using System.Globalization;
using FendaNo.Comun;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using Polly;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;

public class ClienteHosvitalRetiroReintegro
{
    private readonly ClienteHttpGeneral _clienteGeneralHttp;
    private readonly PollyConfig _pollyConfig;
    
    public ClienteHosvitalRetiroReintegro(string url,PollyConfig pollyConfig ,string token="")
    {
        _clienteGeneralHttp = new ClienteHttpGeneral(url, token, EnumModoConexionApi.Cuerpo);
        _pollyConfig = pollyConfig;
    }
    
    /// <summary>
    /// The record travels inside a one-element list. rutaRelativa goes through string.Format
    /// without arguments, so it must hold no unescaped braces. Both the URL and the list are built
    /// once, so every retry posts the same payload.
    /// </summary>
    public async Task<RespuestaCliente<object>> NovedadRetiroReintegro(NovedadRetiroReintegro novedadRetiroReintegro, string rutaRelativa, Dictionary<string, string>? parametros = null)
    {
        var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
        
        var novedadRetiroReintegroLista = new List<NovedadRetiroReintegro> { novedadRetiroReintegro };

        return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<NovedadRetiroReintegro>>(
                solicitudUrl, novedadRetiroReintegroLista, parametros));
    }
}
