namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="Reglas_MPP"/>.
    /// </summary>
    public class Reglas_MPP
    {
        /// <summary>
        /// Obtiene o define el código de la regla.
        /// </summary>
        public decimal CODREGLA { get; set; }

        /// <summary>
        /// Obtiene o define el detalle de la regla.
        /// </summary>
        public string DETALLE { get; set; }
    }
}
