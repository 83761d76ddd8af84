namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado de la prestación (CODESTADOPRESTACION) al que pasa la respuesta cuando aprueba en parte. Ningún archivo
    /// muestra su código: el siguiente número libre tras los de EnumEstadoPrestacion.
    /// </summary>
    public enum EnumEstadoPrestacionCambio
    {
        AprobadaParcialmente = 132
    }
}
