namespace EvbeLio.VT.Proceso
{
    /// <summary>Codes of the texts kept in ConfiguracionTexto_TH that the travel-allowance screens show.</summary>
    public enum TipoConfiguracionTexto
    {
        ViaticosSolicitudViaticoFltModificarMensajeConfirmacion = 1
    }
}
