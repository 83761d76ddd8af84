/*
 * Holds the inputs for creating a request as a flat set of properties: decimal codes for document
 * type, employee, parent and child prestación type, trámite type and process step, a parallel
 * group of fields suffixed BUE, and four employee details kept only as strings. Any decimal code
 * left unset reads 0.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CrearViewModel_TO
    {
        public decimal CodTipoDocumento { get; set; }

        public string NumeroDocumento { get; set; }

        public decimal CodEmpleado { get; set; }

        public string NombreEmpleado { get; set; }

        public decimal CodTipoPrestacionPadre { get; set; }

        public decimal CodTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }

        public decimal CodProcesoPaso { get; set; }

        public decimal CodTipoDocumentoBUE { get; set; }

        public string NumeroDocumentoBUE { get; set; }

        public string NombreEmpleadoBUE { get; set; }

        public decimal MotivoAccesoBUE { get; set; }

        public string RadicadoPorOficio { get; set; }
        public string IdentificacionEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }
        public string TipoIdentificacionEmpleado { get; set; }
    }
}
