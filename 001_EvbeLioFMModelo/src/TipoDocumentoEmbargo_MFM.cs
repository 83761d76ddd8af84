namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="TipoDocumentoEmbargo_MFM"/>.
    /// </summary>
    public class TipoDocumentoEmbargo_MFM
    {
        /// <summary>
        /// Obtiene o define el código del tipo de documento de un embargo.
        /// </summary>
        public decimal CODTIPODOCUMENTOEMBARGO { get; set; }

        /// <summary>
        /// Obtiene o define la descripción del tipo de documento de un embargo.
        /// </summary>
        public string TIPODOCUMENTOEMBARGO { get; set; }
    }
}
