namespace EvbeLio.VT.Proceso
{
    /// <summary>Tasks of the travel-allowance flow (PROCESOTAREA_TVT): who may act on a request at each step.</summary>
    public enum TipoProcesoTarea
    {
        Solicitud = 1,
        ValidacionSolicitudViaticoRevision = 2,
        Legalizacion = 3
    }
}
