namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla TipoPrestacion
    /// </summary>
    public class TipoPrestacion_MPP 
    {
        public decimal CODTIPOPRESTACION { get; set; }

        public string TIPOPRESTACION { get; set; }

        /// <summary>
        /// EDADMAXIMA cannot be null, so a missing limit has to be stored as a number.
        /// </summary>
        public decimal EDADMAXIMA { get; set; }
    }
}
