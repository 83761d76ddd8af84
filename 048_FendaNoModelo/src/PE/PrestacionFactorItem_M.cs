namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Representa el modelo de los factores
    /// </summary>
    public class PrestacionFactorItem_M
    {
        /// <summary>
        /// Propiedad CodFactor
        /// </summary>
        public string CodFactor { get; set; }

        /// <summary>
        /// Propiedad Factor
        /// </summary>
        public string Factor { get; set; }
    }
}
