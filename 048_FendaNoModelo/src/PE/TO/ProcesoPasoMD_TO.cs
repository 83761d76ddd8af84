/*
 * Describes one process step: code, name, description, responsible code and role, user, step type
 * and URL. Existe is a bool, the prestación-process and step-state codes are nullable so they can
 * be absent, and Fecha is text rather than a DateTime.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPasoMD_TO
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
        public decimal? CodEstadoPaso { get; set; }
        public string Fecha { get; set; }
        public string EstadoPrestacion { get; set; }
    }
}
