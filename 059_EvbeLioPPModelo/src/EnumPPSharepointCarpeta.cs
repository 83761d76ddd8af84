namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Almacena el tipo de clasificacion de la carpeta en el documento documental
    /// </summary>
    public enum EnumPPSharepointCarpeta
    {
        /// <summary>
        /// Same numbers as EnumPPCarpeta and the first two members of EnumOrigenPPCarpeta.
        /// </summary>
        Docente = 0,
        Entidad = 1,
        // carpeta de los documentos de una certificación del EL (CertificacionBaseController)
        CARPETA_RAIZ = 2,
        // libraries of the certification screens of 054: the root under 054's name, and the history library (codes guessed, next free)
        Principal = CARPETA_RAIZ,
        HISTORIA_LABORAL = 3,
        HL = HISTORIA_LABORAL,
        // name under which 055's CertificacionController reads the history library
        LABORAL = HISTORIA_LABORAL
    }
}
