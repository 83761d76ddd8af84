namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Estado de una certificación (CODESTADOCERTIFICACION). Los archivos usan 1, 2 y 100 (por tramitar) como números;
    /// Deshabilitada (017 ValidarCertificacionEstadoPrc) no la muestra ninguno: toma el siguiente número libre.
    /// </summary>
    public enum EnumEstadoCertificacion
    {
        Deshabilitada = 3,
        // CANCELADA e INACTIVADA (037 PrestacionPensionPrc.Reverso): ningún archivo las muestra, siguientes números libres.
        CANCELADA = 4,
        INACTIVADA = 5
    }
}
