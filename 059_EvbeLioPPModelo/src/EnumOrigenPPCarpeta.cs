namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Almacena los tipos de los origenes de carpeta
    /// </summary>
    public enum EnumOrigenPPCarpeta
    {
        /// <summary>
        /// Docente and Entidad share numbers with EnumPPCarpeta; Origen, 2, has no counterpart
        /// there.
        /// </summary>
        Docente = 0,
        Entidad = 1,
        Origen = 2,
        // 055 OrigenVinculacionController: the folders of the scanned documents and of the uploads not yet confirmed (the name is the folder); codes guessed, next free
        FISICOS = 3,
        TEMPORAL = 4
    }
}
