namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado de prestación con que ValidarDesitimientoTacitoSXMPrc busca las solicitudes de sanción por mora activas: código que ningún archivo muestra.
    /// </summary>
    public enum EstadoPrestacionEnum
    {
        Activa = 1
    }
}
