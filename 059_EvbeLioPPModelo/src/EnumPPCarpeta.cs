namespace EvbeLio.PP.Modelo
{
    public enum EnumPPCarpeta
    {
        /// <summary>
        /// Values are implicit, 0 and 1; reordering the members changes them.
        /// </summary>
        Docente,
        Entidad,
        // folders of the certification screens of 054 (PE/ProcesoCertificacion, ValidacionInformacionCer/Pension); codes guessed
        Principal,
        HISTORIA_GESTION,
        HistoriaLaboral
    }
}
