// Stand-in for the generated SOAP client EvbeLio.WS.SyncDUE_V2Service of the outside DUE service (see SyncDUE.csproj).
using System.Net;
using System.Web.Services.Protocols;

namespace EvbeLio.WS
{
    public class securityHeader : SoapHeader
    {
        public string user { get; set; }
        public string psw { get; set; }
    }

    public class SyncDUE_V2Service : SoapHttpClientProtocol
    {
        /// <summary>
        /// Set by callers but never sent, as every operation throws before any request is made.
        /// </summary>
        public securityHeader security { get; set; }

        // No DUE server here: every operation fails as a call to an unreachable server does.
        private T Llamar<T>(string operacion)
        {
            // The exception is thrown before any network use, so Url is only read into the
            // message; a null Url just leaves that part of the message empty.
            throw new WebException("Servicio DUE no disponible (" + operacion + "): " + Url, WebExceptionStatus.ConnectFailure);
        }

        public confirmTransactionResponse confirmTransaction(confirmTransaction confirmTransaction) { return Llamar<confirmTransactionResponse>("confirmTransaction"); }
        public tryAgainTransactionResponse tryAgainTransaction(tryAgainTransaction tryAgainTransaction) { return Llamar<tryAgainTransactionResponse>("tryAgainTransaction"); }
        public getEstablecimientoByIDResponse getEstablecimientoByID(getEstablecimientoByID getEstablecimientoByID) { return Llamar<getEstablecimientoByIDResponse>("getEstablecimientoByID"); }
        public getEstablecimientosBySecretariaResponse getEstablecimientosBySecretaria(getEstablecimientosBySecretaria getEstablecimientosBySecretaria) { return Llamar<getEstablecimientosBySecretariaResponse>("getEstablecimientosBySecretaria"); }
        public getJerarquiaByIDResponse getJerarquiaByID(getJerarquiaByID getJerarquiaByID) { return Llamar<getJerarquiaByIDResponse>("getJerarquiaByID"); }
        public getSedeByIDResponse getSedeByID(getSedeByID getSedeByID) { return Llamar<getSedeByIDResponse>("getSedeByID"); }
        public nextTransactionResponse nextTransaction(nextTransaction nextTransaction) { return Llamar<nextTransactionResponse>("nextTransaction"); }
        public nextTransactionByIdResponse nextTransactionById(nextTransactionById nextTransactionById) { return Llamar<nextTransactionByIdResponse>("nextTransactionById"); }
    }

    public class confirmTransaction { public long idTransaccion { get; set; } public bool idTransaccionSpecified { get; set; } public bool confirmacion { get; set; } }
    public class confirmTransactionResponse { }
    public class tryAgainTransaction { public long idTransaccion { get; set; } public bool idTransaccionSpecified { get; set; } }
    public class tryAgainTransactionResponse { }
    public class getEstablecimientoByID { public int idEstablecimiento { get; set; } public bool idEstablecimientoSpecified { get; set; } }
    public class getEstablecimientoByIDResponse { }
    public class getEstablecimientosBySecretaria { public int idSecretaria { get; set; } public bool idSecretariaSpecified { get; set; } }
    public class getEstablecimientosBySecretariaResponse { }
    public class getJerarquiaByID { public long idJerarquia { get; set; } public bool idJerarquiaSpecified { get; set; } }
    public class getJerarquiaByIDResponse { }
    public class getSedeByID { public int idSede { get; set; } public bool idSedeSpecified { get; set; } }
    public class getSedeByIDResponse { }
    public class nextTransaction { }
    public class nextTransactionResponse { }
    public class nextTransactionById { public long idTransaccion { get; set; } public bool idTransaccionSpecified { get; set; } }
    public class nextTransactionByIdResponse { }
}
