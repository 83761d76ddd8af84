/*
 * Posts a beneficiary change to a relative route under the PollyConfig retry policy and sends the
 * model as one object rather than inside a list.
 */
using System.Globalization;
using FendaNo.Comun;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using Polly;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;

public class ClienteHosvitalCambioBeneficiario
{
    private readonly ClienteHttpGeneral _clienteGeneralHttp;
    private readonly PollyConfig _pollyConfig;
    
    public ClienteHosvitalCambioBeneficiario(string url,PollyConfig pollyConfig ,string token="")
    {
        _clienteGeneralHttp = new ClienteHttpGeneral(url, token, EnumModoConexionApi.Cuerpo);
        _pollyConfig = pollyConfig;
    }
    
    /// <summary>
    /// rutaRelativa passes through string.Format without arguments, so it must contain no unescaped
    /// braces.
    /// </summary>
    public async Task<RespuestaCliente<object>> NovedadCambioBeneficiario(CambioBeneficiario novedadCambioBeneficiario, string rutaRelativa, Dictionary<string, string>? parametros = null)
    {
        var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
        
        // Despite its name, this variable holds a single CambioBeneficiario, a copy of the
        // argument with all five properties. Changes the caller makes to its own object after the
        // call starts do not reach what each retry sends.
        var novedadCambioBeneficiarioLista = new CambioBeneficiario
        {
            DocumentNumber = novedadCambioBeneficiario.DocumentNumber, 
            DocumentType = novedadCambioBeneficiario.DocumentType, 
            DocumentNumberCotCode = novedadCambioBeneficiario.DocumentNumberCotCode, 
            DocumentTypeCotCode = novedadCambioBeneficiario.DocumentTypeCotCode,
            RelationshipCode = novedadCambioBeneficiario.RelationshipCode
        };

        return await _pollyConfig .PoliticaReintentos.ExecuteAsync(async () =>
            await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, CambioBeneficiario>(
                solicitudUrl, novedadCambioBeneficiarioLista, parametros));
    }
}
