namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="TipoPago_MFM"/>.
    /// </summary>
    public class TipoPago_MFM
    {
        /// <summary>
        /// Obtiene o define el código del tipo de pago.
        /// </summary>
        public decimal CODTIPOPAGO { get; set; }

        /// <summary>
        /// Obtiene o define la descripción del tipo de pago.
        /// </summary>
        public string TIPOPAGO { get; set; }

        /// <summary>
        /// Obtiene o define los códigos de homologados.
        /// </summary>
        public string CODIGOSHOMOLOGADOS { get; set; }
    }
}
