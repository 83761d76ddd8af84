/*
 * Composes traslado act data: TrasladoActo_M pairs an act with one detail, its notification and a
 * list of details, and each detail wraps a step row, its flow step, dates and signing state.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TrasladoActo_M
    {
        public TrasladoActo_MPE TrasladoActo { get; set; }
        public TrasladoActoDet_M TrasladoActoDet { get; set; }
        public ActoNotifiTraslado_MPE ActoNotificacion { get; set; }
        /// <summary>
        /// Not initialized, so the list is null until assigned.
        /// </summary>
        public List<TrasladoActoDet_M> TrasladoActoDetLista { get; set; }
    }

    public class TrasladoActoDet_M
    {
        public TrasladoActoDet_MPE TrasladoActoDet { get; set; }
        public TrasladoActoFlujo_MPE TrasladoActoFlujo { get; set; }
        public string Estado { get; set; }
        public System.DateTime? FechaIni { get; set; }
        public System.DateTime? FechaFin { get; set; }
        public TrasladoActoDet_MPE TrasladoActoDetActual { get; set; }
        public bool Firmar { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal CodTrasladoActo { get; set; }
        public decimal CodPrestacion { get; set; }
    }
}
