/*
 * Adds the filter inputs (linkage number, process, ID number) and the result-row display fields of
 * the pensioner schedule search to the partial filter and item classes.
 */
namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Filter fields that 030 Pensionado/CronogramaBD.CargarFiltro reads.
    /// </summary>
    public partial class CronogramaFiltro_M
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodProceso { get; set; }
        public string CodCedula { get; set; }
    }

    /// <summary>
    /// Row fields that 030 Pensionado/CronogramaBD.CargarFiltro fills.
    /// </summary>
    public partial class CronogramaItem_M
    {
        public string DesProceso { get; set; }
        public string NombreCompleto { get; set; }
        public string NumeroDocumento { get; set; }
        /// <summary>
        /// Nullable, so a row without a bank keeps null instead of 0, while its name stays text.
        /// </summary>
        public decimal? CodBanco { get; set; }
        public string NombreBanco { get; set; }
        public string CodCronoginaTexto { get; set; }
        public string EstadoEnCronograma { get; set; }
    }
}
