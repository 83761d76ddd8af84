namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados de la solicitud de traslado con que TrasladoAportesBD.ObtenerFaseTraslado decide la fase; los que tienen par en EnumEstadoPrestacionTraslado llevan su código.
    /// </summary>
    public enum EnumEstadoPrestacionTraslado_EPE
    {
        Radicado = 1,
        EnSustanciacion = 3,
        SolicitudDevuelta = 4,
        SustanciacionDevuelta = 5,
        Inhabil = 101,
    }
}
