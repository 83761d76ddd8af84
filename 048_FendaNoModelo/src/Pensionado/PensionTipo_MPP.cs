namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla PENSIONTIPO
    /// </summary>
    public class PensionTipo_MPP
    {
        public decimal CODPENSIONTIPO { get; set; }
        public string PENSIONTIPO { get; set; }
        /// <summary>
        /// The default requirements are a single string, not a list.
        /// </summary>
        public string REQUISITOSPORDEFECTO { get; set; }
    }
}
