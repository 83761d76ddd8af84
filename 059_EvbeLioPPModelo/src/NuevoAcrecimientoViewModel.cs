/*
 * Input for creating an acrecimiento; AcrecimientoExtensions.ConvertirAModelo turns it into an
 * Acrecimientos_MPP.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class NuevoAcrecimientoViewModel
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodCausante { get; set; }
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// When left empty, the nullable percentages and FechaInicial become 0 and
        /// DateTime.MinValue in ConvertirAModelo, while FechaFinal passes through unchanged.
        /// </summary>
        public decimal? PorcentajeActual { get; set; }
        public decimal? PorcentajeAcrecentar { get; set; }
        public DateTime? FechaInicial { get; set; }
        public DateTime? FechaFinal { get; set; }
        public string Observaciones { get; set; }
        public decimal CodMotivoAcrecimiento { get; set; }
        public decimal CodNovedad { get; set; }
        public string UsuarioAsignado { get; set; }
    }
}
