namespace EvbeLio.TR.BD
{
    /// <summary>
    /// States of a request (CODTRAMITEESTADO of TRAMITE_TTR): 1 the request as filed (TramiteFltUC tests state 1 before a
    /// withdrawal), 7 its final rejection (the state 042's transfer follow-up report leaves out).
    /// </summary>
    public enum EnumTramiteEstado
    {
        Solicitud = 1,
        FinalRechazado = 7
    }
}
