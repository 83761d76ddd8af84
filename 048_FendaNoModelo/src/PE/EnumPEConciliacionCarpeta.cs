namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Indica la carpeta en donde debe buscar la documentacion de la conciliacion - #51900
    /// </summary>
    public enum EnumPEConciliacionCarpeta
    {
        /// <summary>
        /// Legis is 0 and so the default; Galbedex is 1 here.
        /// </summary>
        Legis = 0,
        Galbedex = 1,
        // folder of the documents sent from outside (PE ConciliacionController); read by name, next free number
        Externa = 2
    }
}
