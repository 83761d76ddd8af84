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
        ResponseTransmitFile,
        // read by 012's ReporteVer: SinLiCommandLine takes the older send (EnvioAnterior), and for an employee's digital
        // file is turned into Servicio, which EnvioArchivo sends as its default (WriteFile)
        SinLiCommandLine,
        Servicio
    }
}
