namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Metodo En Envio
    /// </summary>
    public enum enumMetodoEnvio
    {
        /// <summary>
        /// The later members follow in order from 2 to 5, and zero names no member.
        /// </summary>
        DesdeBD = 1,
        ServerTransfer,
        ResponseRedirect,
        ResponseWriteFile,
        ResponseTransmitFile
    }
}
