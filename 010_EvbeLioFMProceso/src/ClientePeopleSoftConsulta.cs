/*
 * Posts an input message to an HTTP endpoint and returns the deserialized reply, running each call
 * under a Polly retry policy that the constructor builds and stores on the supplied configuration.
 */
using System;
using System.Threading.Tasks;
using Polly;
using Polly.Retry;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.PE.Modelo.PeopleSoft;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;

namespace EvbeLio.FM.Proceso
{
  public class ClientePeopleSoftConsulta
  {
    #region ATRIBUTOS
    private readonly ClienteHttpGeneral _clienteGeneralHttp;
    private readonly PollyConfig _pollyConfig;
    #endregion ATRIBUTOS

    #region CONSTRUCTORES
    /// <summary>
    /// The new policy is written onto the passed PollyConfig instance itself, so every holder of
    /// that instance sees the replacement.
    /// </summary>
    public ClientePeopleSoftConsulta(string url, PollyConfig pollyConfig, string token = "")
    {
      _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
      _pollyConfig = pollyConfig;

      _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
      }
    #endregion CONSTRUCTORES

        public async Task<MensajeSalida> ConsultarPagosPrestacion(MensajeEntrada mensajeEntrada, string rutaRelativa, Dictionary<string, string> parametros = null)
    {
      // The URI is built once, outside the retried lambda, so each attempt posts to the same
      // address with the same body.
      var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa), string.Empty);

      return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
      {
        return await _clienteGeneralHttp.PostAsync<MensajeSalida, MensajeEntrada>(solicitudUrl, mensajeEntrada, parametros, string.Empty);
      });
    }


    #region FUNCIONES
    public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
    {
      // Any exception triggers a retry after a fixed delay; e.g. 3 and 2 allow up to four calls 2
      // seconds apart, then the last exception propagates.
      return Policy.Handle<Exception>().WaitAndRetryAsync(intentosMaximos,
          espera => TimeSpan.FromSeconds(tiempoEspera));
    }
    #endregion FUNCIONES
  }
}
