namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Conversión de un código entero de enumeración al decimal de las columnas de estado (TrasladoAportePrc).
    /// </summary>
    public static class EnteroExtensiones
    {
        public static decimal ToDecimal(this int valor)
        {
            return valor;
        }
    }
}
