namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Pairs a concept code with its class, both as plain text.
    /// </summary>
    public class ConceptoNoAplica
    {
        /// <summary>
        /// Código del concepto
        /// </summary>
        public string CodConcepto { get; set; }

        /// <summary>
        /// Propiedad que indica la clase del concepto
        /// </summary>
        public string ClaseConcepto { get; set; }
    }
}
