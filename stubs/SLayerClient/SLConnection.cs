// Stand-in for SLayerClient.SLConnection, the client of the SAP Business One Service Layer (see SLayerClient.csproj).
// The first request signs in (POST Login with the company database, user and password; the server answers with the
// B1SESSION/ROUTEID cookies), then sends the JSON to the entity under the server's address and hands back the answer
// body as text; an error answer of the Service Layer ({"error":{"code":..,"message":{"lang":..,"value":..}}}) is
// handed back as it comes. With no server listening, the call throws HttpRequestException as an unreachable server does.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace SLayerClient
{
    public class SLConnection
    {
        private readonly string companyDB;
        private readonly string userName;
        private readonly string password;
        private readonly Uri servidor;
        private readonly CookieContainer sesion = new CookieContainer();
        private bool conectado;

        /// <param name="server">address of the Service Layer, e.g. https://servidor:50000/b1s/v1</param>
        public SLConnection(string companyDB, string userName, string password, string server)
        {
            this.companyDB = companyDB;
            this.userName = userName;
            this.password = password;
            servidor = new Uri(server.EndsWith("/") ? server : server + "/");
        }

        public string Request(string entity, string json, HttpMethod method)
        {
            using (var cliente = new HttpClient(new HttpClientHandler { CookieContainer = sesion }) { BaseAddress = servidor })
            {
                if (!conectado)
                {
                    string ingreso = JsonConvert.SerializeObject(new { CompanyDB = companyDB, UserName = userName, Password = password });
                    using (var respuesta = cliente.PostAsync("Login", new StringContent(ingreso, Encoding.UTF8, "application/json")).GetAwaiter().GetResult())
                    {
                        if (!respuesta.IsSuccessStatusCode)
                            return respuesta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        conectado = true;
                    }
                }
                var peticion = new HttpRequestMessage(method, entity);
                if (json != null)
                    peticion.Content = new StringContent(json, Encoding.UTF8, "application/json");
                using (var respuesta = cliente.SendAsync(peticion).GetAwaiter().GetResult())
                    return respuesta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
