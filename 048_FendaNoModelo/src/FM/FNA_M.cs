/*
 * One FNA row in which every numeric member is a nullable decimal, plus two observation strings,
 * NombreEmpleado and Origen.
 */
namespace FendaNo.Modelo.FM
{
    public class FNA_M
    {
        /// <summary>
        /// All decimals here are nullable, so arithmetic among them, for example VrNeto minus
        /// Faltantes, gives null if either operand is unset.
        /// </summary>
        public decimal? CodFNA { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        /// <summary>
        /// NumeroDocumento is a decimal here, while EmbargoFiltro and DocumentoEmbargo_MFM hold a
        /// document number as a string.
        /// </summary>
        public decimal? NumeroDocumento { get; set; }
        public decimal? ValorTransferido { get; set; }
        public decimal? ReportesMedio { get; set; }
        public decimal? IntMedio { get; set; }
        public decimal? AnticiposFNA { get; set; }
        public decimal? Faltantes { get; set; }
        public decimal? VrNeto { get; set; }
        public decimal? Saldo { get; set; }
        public string ObservacionesFNA { get; set; }
        public string ObservacionesGalbedex { get; set; }
        public decimal? Periodo { get; set; }
        public string NombreEmpleado { get; set; }
        public decimal? CodEstadoFNA { get; set; }
        public decimal? ValorIntereses { get; set; }
        public string Origen {  get; set; }
        public decimal? CodEntidad { get; set; }
        public decimal? CodPrestacionEconomica { get; set; }
    }
}
