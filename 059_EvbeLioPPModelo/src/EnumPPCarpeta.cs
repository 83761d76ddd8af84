namespace EvbeLio.PP.Modelo
{
    public enum EnumPPCarpeta
    {
        /// <summary>
        /// Values are implicit, 0 and 1; reordering the members changes them.
        /// </summary>
        Docente,
        Entidad,
        // carpeta de los documentos de una certificación del EL (CertificacionBaseController)
        CARPETA_RAIZ = 2,
        // folders of the certification screens of 054 (PE/ProcesoCertificacion, ValidacionInformacionCer/Pension): the root
        // folder under 054's name, and two history folders (codes guessed, next free)
        Principal = CARPETA_RAIZ,
        HISTORIA_GESTION = 3,
        HistoriaLaboral = 4,
        // names under which 055's certification screens (CertificacionBaseController, CertificacionController) read the same folders
        CERTIFICACION = CARPETA_RAIZ,
        LABORAL = HistoriaLaboral
    }
}
