namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Extensiones de texto: valor.EsNumero() es Validar.EsNumero(valor).
    /// </summary>
    public static class CadenaExtension
    {
        public static bool EsNumero(this string valor)
        {
            return Validar.EsNumero(valor);
        }
    }
}
