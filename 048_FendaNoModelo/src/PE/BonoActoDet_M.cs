/*
 * Wraps two BonoActoDet_MPE instances, a BonoActoFlujo_MPE and a few loose fields into one mutable
 * object whose members are all public auto-properties with no logic.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class BonoActoDet_M
    {
        public BonoActoDet_MPE BonoActoDet { get; set; }
        public BonoActoFlujo_MPE BonoActoFlujo  { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// FechaIni and FechaFin are nullable, so callers must handle an open or missing range.
        /// </summary>
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public BonoActoDet_MPE BonoActoDetActual { get; set; }
        public bool Firmar { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal CodBonoActo { get; set; }
        public decimal CodPrestacion { get; set; }
    }
}
