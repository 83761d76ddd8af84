namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Indica la carpeta en donde debe buscar la documentacion del fallo - #51900
    /// </summary>
    public enum EnumPEFalloCarpeta
    {
        /// <summary>
        /// Same numbering as EnumPEConciliacionCarpeta; unset values read as Legis.
        /// </summary>
        Legis = 0,
        Galbedex = 1,
        // folder of the ruling's documents (PE FalloController); read by name, next free number
        Documento = 2
    }
}
