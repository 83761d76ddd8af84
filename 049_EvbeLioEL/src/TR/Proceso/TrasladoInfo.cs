/*
 * Carries a transfer as plain settable properties with no logic: the request code, the employee,
 * the filing number, the transfer type, the appointment detail of the post being moved, and up to
 * three destinations.
 */
namespace EvbeLio.TR.Proceso
{
    /// <summary>The transfer row and the employee's current post that it moves.</summary>
    public class TrasladoInfo
    {
        public decimal CodTramite { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string RadicadoNumero { get; set; }
        /// <summary>
        /// This is nullable, unlike the other decimal codes here, so it can hold no type at all.
        /// </summary>
        public decimal? CodTrasladoTipo { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public string CentroCosto { get; set; }
        public string EstablecimientoDestino { get; set; }
        public string EstablecimientoDestino2 { get; set; }
        public string EstablecimientoDestino3 { get; set; }
        public string NumDocumentoConyuge { get; set; }
    }
}
