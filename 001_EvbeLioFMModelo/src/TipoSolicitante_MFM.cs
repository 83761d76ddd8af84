namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="TipoSolicitante_MFM"/>.
    /// </summary>
    public class TipoSolicitante_MFM
    {
        /// <summary>
        /// Obtiene o define el código del tipo de solicitante.
        /// </summary>
        public decimal CODTIPOSOLICITANTE { get; set; }

        /// <summary>
        /// Obtiene o define nombre del tipo de solicitante.
        /// </summary>
        public string TIPOSOLICITANTE { get; set; }
    }
}
