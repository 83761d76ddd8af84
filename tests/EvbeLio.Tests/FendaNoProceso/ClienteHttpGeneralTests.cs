/*
 * Runs ClienteHttpGeneral against a one-shot local HTTP listener that answers with a chosen status
 * code and body. Servidor starts the listener and returns it with its base URL. Each test builds
 * the client on that URL and makes one GET or POST to the "datos" path. The listener is disposed
 * when the test ends.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using FendaNo.Proceso.ClienteHttp;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    /// <summary>
    /// Las réplicas al API (usuarios, afiliados) y los clientes Hosvital distinguen los errores controlados
    /// del API ("Error API controlado:" pasa a ApplicationException "Error desde API:") de los demás.
    /// Un HttpListener en 127.0.0.1 hace de API.
    /// </summary>
    public class ClienteHttpGeneralTests
    {
        /// <summary>
        /// Its single Valor property matches the {"Valor":5} body and is also sent as the POST
        /// payload.
        /// </summary>
        public class Respuesta
        {
            public int Valor { get; set; }
        }

        private static (HttpListener, string) Servidor(int estado, string cuerpo)
        {
            // Binding to port 0 lets the system pick a free port, and the socket is then stopped
            // so HttpListener can claim that same port.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var puerto = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            var url = $"http://127.0.0.1:{puerto}/";
            var servidor = new HttpListener();
            servidor.Prefixes.Add(url);
            servidor.Start();
            // This task is not awaited: it serves exactly one request and ends, so each listener
            // answers only the test's single call.
            Task.Run(async () =>
            {
                var contexto = await servidor.GetContextAsync();
                contexto.Response.StatusCode = estado;
                var bytes = Encoding.UTF8.GetBytes(cuerpo);
                await contexto.Response.OutputStream.WriteAsync(bytes);
                contexto.Response.Close();
            });
            return (servidor, url);
        }

        [Fact]
        public async Task GetAsync_devuelve_el_cuerpo_deserializado_si_la_respuesta_es_correcta()
        {
            var (servidor, url) = Servidor(200, "{\"Valor\":5}");
            using (servidor)
            {
                var cliente = new ClienteHttpGeneral(url);
                var respuesta = await cliente.GetAsync<Respuesta>(cliente.CrearUriSolicitud("datos"));
                Assert.Equal(5, respuesta.Valor);
            }
        }

        /// <summary>
        /// In the first case the error that carries the "Error API controlado:" prefix comes back
        /// as "Error desde API: sin cupo". In the second case a 500 gives a plain Exception whose
        /// message holds the raw body after "Contenido:".
        /// </summary>
        [Theory]
        [InlineData(400, "{\"Datos\":{\"Model\":{\"Error\":{\"Errors\":[{\"ErrorMessage\":\"otro\"},{\"ErrorMessage\":\"Error API controlado: sin cupo\"}]}}}}", typeof(ApplicationException), "Error desde API: sin cupo")]
        [InlineData(500, "{\"Datos\":null}", typeof(Exception), "Contenido: {\"Datos\":null}")]
        public async Task PostAsync_traduce_el_error_controlado_y_deja_los_demas_con_el_contenido(int estado, string cuerpo, Type tipo, string mensaje)
        {
            var (servidor, url) = Servidor(estado, cuerpo);
            using (servidor)
            {
                var cliente = new ClienteHttpGeneral(url);
                var error = await Assert.ThrowsAnyAsync<Exception>(() => cliente.PostAsync<Respuesta, Respuesta>(cliente.CrearUriSolicitud("datos"), new Respuesta { Valor = 1 }));
                // The types must be equal, so a subclass such as ApplicationException would not
                // pass for typeof(Exception).
                Assert.Equal(tipo, error.GetType());
                Assert.Contains(mensaje, error.Message);
            }
        }
    }
}
