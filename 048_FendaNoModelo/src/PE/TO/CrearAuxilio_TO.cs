/*
 * Input for creating a benefit request: the employee's document and code, the chosen type, subtype
 * and procedure codes, and a second set of BUE document, name and reason fields. All codes are
 * non-nullable decimals, so unset ones arrive as 0.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CrearAuxilio_TO
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodEmpleado { get; set; }
        public string NombreEmpleado { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodTipoDocumentoBUE { get; set; }
        public string NumeroDocumentoBUE { get; set; }
        public string NombreEmpleadoBUE { get; set; }
        public decimal MotivoAccesoBUE { get; set; }
    }
}
