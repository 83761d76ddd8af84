namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Clase que define las propiedades de la entidad <see cref="ReglasHosvital_MPP"/>.
    /// </summary>
    public class ReglasHosvital_MPP
    {
        /// <summary>
        /// Obtiene o define el código del tipo de novedad.
        /// </summary>
        public decimal CODTIPONOVEDAD { get; set; }

        /// <summary>
        /// Obtiene o define el código de la regla.
        /// </summary>
        public decimal CODREGLA { get; set; }

        /// <summary>
        /// Obtiene o define el valor de la regla.
        /// </summary>
        public string VALOR { get; set; }
    }
}
