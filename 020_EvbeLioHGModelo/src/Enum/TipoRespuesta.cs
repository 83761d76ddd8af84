namespace EvbeLio.HG.Modelo.Enum
{
    /// <summary>
    /// Resultado que las acciones JSON de las pantallas de prestaciones devuelven en "valido" (PrestacionSXMController).
    /// Ningún archivo muestra sus códigos: supuestos (0 no válido, 1 válido).
    /// </summary>
    public enum TipoRespuesta
    {
        Invalido = 0,
        Valido = 1
    }
}
