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
        // folders 002 ProcesoConciliacionPrc (sanction sheets) and 053 ConciliacionController name: the member's name is
        // the folder's; the numbers are the next free ones
        PlanillaSanciones = 2,
        Externa = 3
    }
}
