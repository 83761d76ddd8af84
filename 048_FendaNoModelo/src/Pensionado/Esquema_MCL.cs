namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla ESQUEMA
    /// </summary>
    public class Esquema_MCL
    {
        /// <summary>
        /// Código del esquema
        /// </summary>
        public decimal CODESQUEMA { get; set; }

        /// <summary>
        /// Descripción del esquema
        /// </summary>
        public string ESQUEMA { get; set; }
    }
}
