namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="TipoFallo_MFM"/>.
    /// </summary>
    public class TipoFallo_MFM
    {
        /// <summary>
        /// Obtiene o define el código del tipo de fallo.
        /// </summary>
        public decimal CODTIPOFALLO { get; set; }

        /// <summary>
        /// Obtiene o define la descripción del tipo de fallo.
        /// </summary>
        public string TIPOFALLO { get; set; }
    }
}
