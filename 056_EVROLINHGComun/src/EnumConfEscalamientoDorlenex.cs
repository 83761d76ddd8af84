namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Members have no explicit values, so each number follows declaration order from 0 and default
    /// is ESC_API_DOCUMENTOS. Inserting or reordering members shifts the value of every later
    /// member.
    /// </summary>
    public enum EnumConfEscalamientoDorlenex
    {
        /// <summary>
        /// Url Endpoint Documentos Escalamiento Dorlenex
        /// </summary>
        ESC_API_DOCUMENTOS,
        /// <summary>
        /// Url Endpoint Filtro Usuario Escalamiento Dorlenex
        /// </summary>
        ESC_API_FILTRO,
        /// <summary>
        /// Url Endpoint EditarUsu Escalamiento Dorlenex
        /// </summary>
        ESC_API_EDITARPOST,
        /// <summary>
        /// Url Endpoint EditarUsu Escalamiento Dorlenex
        /// </summary>
        ESC_API_EDITARGET,
        /// <summary>
        /// Url Endpoint GetDocumento Escalamiento Dorlenex
        /// </summary>
        ESC_API_DOCGET,
        /// <summary>
        /// Url Endpoint DeleteDocumento Escalamiento Dorlenex
        /// </summary>
        ESC_API_DOCDEL,
        /// <summary>
        /// Url Endpoint postDocumento Escalamiento Dorlenex
        /// </summary>
        ESC_API_DOCPOST,
        /// <summary>
        /// Url Endpoint Asignación Usuario Escalamiento Dorlenex
        /// </summary>
        ESC_API_ASIGUSUARIO,
        /// <summary>
        /// Url Endpoint Validar credenciales Usuario Escalamiento Dorlenex
        /// </summary>
        ESC_API_VALIDARUSURIO


    }
}
