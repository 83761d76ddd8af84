namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado de vencimiento de términos que guardan los procesos automáticos de cierre: NoTerminosVencidos toma el código de EnumEstadoTiempo.EnTerminos.
    /// </summary>
    public enum EstadoVencimientoTerminosEnum
    {
        NoTerminosVencidos = 1
    }
}
