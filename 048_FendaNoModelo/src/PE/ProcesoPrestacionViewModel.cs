/*
 * Describes the process view of one prestación: permission flags, the employee's identification
 * text, a state message, and its list of ProcesoPasoMD steps, which starts empty.
 * DetalleExpedienteViewModel uses the same step class.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoPrestacionViewModel
    {
        public decimal CodPrestacionEconomica { get; set; }
        public bool PuedeDesistir { get; set; }
        public bool AprobarActoAdministrativo { get; set; }
        public List<ProcesoPasoMD> ProcesoPasos { get; set; } = new List<ProcesoPasoMD>();
        /// <summary>
        /// TO is resolved through the enclosing namespaces, starting from FendaNo.Modelo.PE.
        /// </summary>
        public TO.InformacionGeneral_TO InformacionGeneral { get; set; }
        public string MensajeEstado { get; set; }
        public string IdentificacionEmpleado { get; set; }
        public string NombreEmpleado { get; set; }
        public string SecretariaEmpleado { get; set; }
    }

    public class ProcesoPasoMD
    {
        public decimal CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public string Descripcion { get; set; }
        public decimal CodResponsable { get; set; }
        public string Rol { get; set; }
        public string Usuario { get; set; }
        public decimal CodTipoPaso { get; set; }
        public string UrlPaso { get; set; }
        public bool Existe { get; set; }
        public decimal? CodProcesoPrestacion { get; set; }
        /// <summary>
        /// CodEstadoPaso and Fecha are strings rather than a code and a date, and
        /// CodProcesoPrestacion is nullable.
        /// </summary>
        public string CodEstadoPaso { get; set; }
        public string Fecha { get; set; }
        public string EstadoPrestacion { get; set; }
    }
}
