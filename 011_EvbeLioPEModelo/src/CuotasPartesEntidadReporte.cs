using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// La cuota parte de un fondo en una pensión y su gestión: estado, envío, entrega, radicado y observación
    /// (PrestacionPensionPrc/PrestacionOTPrc CuotaParte, ActualizarCoutaParte).
    /// </summary>
    public class CuotasPartesEntidadReporte
    {
        public decimal CodFondo { get; set; }
        public decimal CodPrestacion { get; set; }
        public CuotasPartesInfo CuotaParte { get; set; }
        public decimal? Estado { get; set; }
        public decimal? MetodoEnvio { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public string Radicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string Observacion { get; set; }
        public string Error { get; set; }
    }
}
