namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Limpieza de los valores de texto que se leen de la configuración antes de convertirlos (PrestacionEconomicaBD.ValidarCantidadDigitosBanco).
    /// </summary>
    public static class ExtensionesCadena
    {
        /// <summary>
        /// El texto sin espacios a los lados; "0" cuando viene vacío.
        /// </summary>
        public static string Validar(this string valor)
        {
            return string.IsNullOrWhiteSpace(valor) ? "0" : valor.Trim();
        }
    }
}
