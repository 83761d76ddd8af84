namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Explicit values start at 0, so an unset TipoDato reads as Fecha.
    /// </summary>
    public enum TipoDato
    {
        /// <summary>
        /// enum TipoDato.Indica el tipo de datoFecha.
        /// </summary>
        Fecha = 0,
        /// <summary>
        /// Tipo de dato entero
        /// </summary>
        Numerico = 1,
        /// <summary>
        /// Tipo de dato Caracter
        /// </summary>
        Caracter = 2,
        /// <summary>
        /// Tipo de dato booleano
        /// </summary>
        Boolean = 3
    }
}
