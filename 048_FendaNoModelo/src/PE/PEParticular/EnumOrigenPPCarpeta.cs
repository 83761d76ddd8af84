namespace FendaNo.Modelo.PE.PEParticular
{
    /// <summary>
    /// Indica la carpeta donde se guarda los documentos - #51900
    /// </summary>
    public enum EnumOrigenPPCarpeta
    {
        /// <summary>
        /// Zero, so an unset value reads as Docente.
        /// </summary>
        Docente = 0,
        Entidad = 1,
        Origen = 2,
    }
}
