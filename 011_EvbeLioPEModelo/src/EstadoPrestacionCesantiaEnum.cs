namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado de la prestación de cesantías con que ValidarCierreSolicitudOTPrc cierra la solicitud: el SolicitudFinalizada de EnumEstadoPrestacion.
    /// </summary>
    public enum EstadoPrestacionCesantiaEnum
    {
        SolicitudFinalizada = 42
    }
}
