/*
 * Posts a change of affiliation type to a relative route under the PollyConfig retry policy. The
 * method first builds a fresh CambioTipoAfiliacion from the argument, normalizing only
 * FolioNumber. It then sends that single object rather than a list.
 */
using System.Globalization;
using FendaNo.Comun;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using Polly;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Servicios;

public class ClienteHosvitalCambioTipoAfiliacion
{
    private readonly ClienteHttpGeneral _clienteGeneralHttp;
    private readonly PollyConfig _pollyConfig;
    
    public ClienteHosvitalCambioTipoAfiliacion(string url,PollyConfig pollyConfig ,string token="")
    {
        _clienteGeneralHttp = new ClienteHttpGeneral(url, token,EnumModoConexionApi.Cuerpo);
        _pollyConfig = pollyConfig;
    }
    
    /// <summary>
    /// rutaRelativa is run through string.Format with no arguments, so literal braces must be
    /// doubled, and a placeholder throws.
    /// </summary>
    public async Task<RespuestaCliente<object>> NovedadCambioTipoAfiliacion(CambioTipoAfiliacion novedadCambioTipoAfiliacion, string rutaRelativa, Dictionary<string, string>? parametros = null)
    {
        var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
        
        // Each of the thirteen properties is copied as it is, except FolioNumber, which becomes an
        // empty string when it is null, empty or whitespace only. A null PossessionDate stays
        // null. The copy is built before the policy runs, so each retry sends the same values.
        var novedadCambioTipoAfiliacionLista = new CambioTipoAfiliacion
        {
            AffiliateType = novedadCambioTipoAfiliacion.AffiliateType, 
            DocumentNumber = novedadCambioTipoAfiliacion.DocumentNumber, 
            DocumentType= novedadCambioTipoAfiliacion.DocumentType, 
            NewAffiliateType = novedadCambioTipoAfiliacion.NewAffiliateType, 
            DocumentNumberCotCode = novedadCambioTipoAfiliacion.DocumentNumberCotCode,
            DocumentTypeCotCode = novedadCambioTipoAfiliacion.DocumentTypeCotCode,
            RelationshipCode = novedadCambioTipoAfiliacion.RelationshipCode,
            JudicialOrder = novedadCambioTipoAfiliacion.JudicialOrder,
            FolioNumber = string.IsNullOrWhiteSpace(novedadCambioTipoAfiliacion.FolioNumber) ? string.Empty : novedadCambioTipoAfiliacion.FolioNumber,
            EmmisionDate = novedadCambioTipoAfiliacion.EmmisionDate, 
            PossessionDate = novedadCambioTipoAfiliacion.PossessionDate, 
            TownWorksCode = novedadCambioTipoAfiliacion.TownWorksCode, 
            ScaleGradeCode = novedadCambioTipoAfiliacion.ScaleGradeCode
        };

        return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, CambioTipoAfiliacion>(
                solicitudUrl, novedadCambioTipoAfiliacionLista, parametros));
    }
}
