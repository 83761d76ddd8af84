/*
 * Wraps a pension act record with its notification, its recourse and a list of detail entries.
 * Each entry pairs a detail row with its flow step, a state and an optional date range.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class PensionActo_M
    {
        public PensionActo_MPE PensionActo { get; set; }
        public ActoNotifPension_MPE ActoNotificacion { get; set; }
        public PensionRecurso_MPE PensionRecurso { get; set; }
        /// <summary>
        /// PensionActoDetLista has no initializer and is null until assigned, so iterate it only
        /// after a null check.
        /// </summary>
        public List<PensionActoDet_M> PensionActoDetLista { get; set; }
        public string EstadoNotificacion { get; set; }
    }
    public class PensionActoDet_M
    {
        public PensionActoDet_MPE PensionActoDet { get; set; }
        public PensionActoFlujo_MPE PensionActoFlujo { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal CodPensionActo { get; set; }
        public decimal CodPrestacion { get; set; }
    }
}
