namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// Clase que Contiene la información de Campos a utilizar en la consulta de Nomina
    /// </summary>
    public class AusenciaValor
    {
        /// <summary>
        /// One payroll-concept row, giving its day value and payment value.
        /// </summary>
        public string CodNomina { get; set; }
        public string CodConcepto { get; set; }
        /// <summary>
        /// These are nullable, so a missing amount stays distinct from zero.
        /// </summary>
        public decimal? ValorDias { get; set; }
        public decimal? ValorPagos { get; set; }
    }
}
