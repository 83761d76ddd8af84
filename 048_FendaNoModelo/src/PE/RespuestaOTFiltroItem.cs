using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// One OT claim waiting for the GALBEDEX answer (row of PrestacionOTPrc.CargarFiltroRespuestaAsyncAPI, also received from
    /// the remote API): each code with its display text.
    /// </summary>
    public class RespuestaOTFiltroItem
    {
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
