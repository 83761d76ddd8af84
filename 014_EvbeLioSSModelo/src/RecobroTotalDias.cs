namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// Clase que Contiene la información de Campos a utilizar en la consulta de Nomina
    /// </summary>
    public class RecobroTotalDias
    {
        /// <summary>
        /// This is decimal, so fractional day totals are kept.
        /// </summary>
        public decimal Dias { get; set; }
    }
}
