/*
 * Input for validating a beneficiary's novelties: the current percentage and suspension state,
 * plus a collection of NovedadAcrecimientoInfo entries, each with its dates and its applied and
 * previous percentages.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class NovedadBeneficiarioValidacion
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal PorcentajeActual { get; set; }
        public bool EsSuspendido { get; set; }
        /// <summary>
        /// Novedades has no initializer and is null until assigned.
        /// </summary>
        public ICollection<NovedadAcrecimientoInfo> Novedades { get; set; }
    }

    public class NovedadAcrecimientoInfo
    {
        public decimal CodAcrecimiento { get; set; }
        public decimal CodNovedad { get; set; }
        public DateTime FechaIni { get; set; }
        /// <summary>
        /// FechaFin is nullable, so an entry may have no end date.
        /// </summary>
        public DateTime? FechaFin { get; set; }
        public decimal PorcentajeAplicado { get; set; }
        public decimal PorcentajeAnterior { get; set; }
    }
}
