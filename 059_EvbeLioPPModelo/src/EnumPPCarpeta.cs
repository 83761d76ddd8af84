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
        CARPETA_RAIZ = 2
    }
}
