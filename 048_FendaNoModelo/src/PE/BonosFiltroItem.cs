/*
 * One result row of the bono listing filter, carrying identifiers, display names, state, term text
 * and assigned user.
 */
namespace FendaNo.Modelo.PE
{
    public class BonosFiltroItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }      
        public string TipoBono { get; set; }
        public string SubTipoBono { get; set; }
        public string TipoTramite { get; set; }
        /// <summary>
        /// CodEstadoPrestacion is nullable, so a row can carry no state; CodEntidad is not, and
        /// reads 0 when unset.
        /// </summary>
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string Termino { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
