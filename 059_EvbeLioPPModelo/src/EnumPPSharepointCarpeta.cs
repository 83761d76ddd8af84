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
        CARPETA_RAIZ = 2
    }
}
