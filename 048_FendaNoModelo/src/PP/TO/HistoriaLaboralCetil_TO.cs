/*
 * One labor-history entry: an event type, a required start date and optional end, an optional Nit
 * and entity name, and optional interruption days.
 */
using System;

namespace FendaNo.Modelo.PP.TO
{
    public class HistoriaLaboralCetil_TO
    {
        public string TipoNovedad { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public long? Nit { get; set; }
        public string Entidad { get; set; }
        public long? DiasInterrupcion { get; set; }
    }
}
