namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades del Tipo Afiliado <see cref="TipoAfiliado_MFM"/>.
    /// </summary>
    public class TipoAfiliado_MFM
    {
        /// <summary>
        /// Obtiene o define el código del Tipo de Afiliado.
        /// </summary>
        public decimal CodTipoAfiliado { get; set; }

        /// <summary>
        /// Obtiene o define el Tipo de Afiliado.
        /// </summary>
        public string TipoAfiliado { get; set; }
    }
}
