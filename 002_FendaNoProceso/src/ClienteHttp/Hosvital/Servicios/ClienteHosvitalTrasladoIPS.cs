/*
 * Posts one TrasladoIPS to a relative route, wrapping it in a single-element list and running the
 * POST under the PollyConfig retry policy.
 */
using System.Globalization;
using FendaNo.Comun;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using Polly;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;

public class ClienteHosvitalTrasladoIPS
{
    private readonly ClienteHttpGeneral _clienteGeneralHttp;
    private readonly PollyConfig _pollyConfig;
    
    public ClienteHosvitalTrasladoIPS(string url,PollyConfig pollyConfig ,string token="")
    {
        _clienteGeneralHttp = new ClienteHttpGeneral(url, token, EnumModoConexionApi.Cuerpo);
        _pollyConfig = pollyConfig;
    }
    
    /// <summary>
    /// The URL and the list are prepared outside the retried lambda, so repeated attempts reuse
    /// them. Any brace in rutaRelativa is parsed by string.Format and must be escaped by doubling
    /// it.
    /// </summary>
    public async Task<RespuestaCliente<object>> NovedadTrasladoIPS(TrasladoIPS trasladoIPS, string rutaRelativa, Dictionary<string, string>? parametros = null)
    {
        var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
        
        var TrasladoIPSLista = new List<TrasladoIPS> { trasladoIPS };

        return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<TrasladoIPS>>(
                solicitudUrl, TrasladoIPSLista, parametros));
    }
}
