using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// One result row, with each Cod field paired with its display text. The codes are non-nullable
    /// and read 0 when absent; only FechaRadicado may be null.
    /// </summary>
    public class RespuestaAuxiliosFiltroItem
    {
        public DateTime? FechaSolicitud { get; set; }
        public string TipoDocumentoBeneficiario { get; set; }
        public string NroIdentificacion { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string NombreCompleto { get; set; }
        public string TipoSolicitud { get; set; }
        public string NomSubtipoPrestacion { get; set; }
        public string NomPrestacionResultado { get; set; }
        public string Estado { get; set; }
        public string NomAmbito { get; set; }
        public decimal? CODCatEmpresa { get; set; }
        public DateTime? FechaPagoFondo { get; set; }

        public decimal CodEntidad { get; set; }
        public decimal CodPrestacion { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
    }
}
