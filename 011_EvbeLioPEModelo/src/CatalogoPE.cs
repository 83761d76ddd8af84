namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Valores de texto de las columnas S/N y de los tipos de resolucion de pension (PE/PensionRespuesta): se comparan
    /// y se guardan por su nombre.
    /// </summary>
    public static class CatalogoPE
    {
        public enum LogicoSiNo
        {
            SI,
            NO
        }

        /// <summary>
        /// Resolucion, aclaratoria, revocatoria y recurso.
        /// </summary>
        public enum TipoResolucion
        {
            RES,
            ACL,
            REV,
            REC
        }
    }
}
