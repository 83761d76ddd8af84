namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estados del proceso de una prestación de cesantías (CODESTADOPRESTACION de PROCESOPRESTACION) cuya fecha leen
    /// las funciones de fecha de la liquidación; códigos supuestos (siguientes libres después de EnumEstadoPrestacion).
    /// </summary>
    public enum PrestacionProcesoRegla
    {
        PresentoRecurso = 130,
        ResolucionSolicitud = 131,
        NotificaResolucion = 132
    }
}
