/*
 * Describes one absence row in a recovery search result. It holds the keys, the absence type and
 * subtype as code and name, the absence and occurrence date ranges, calendar and working day
 * counts, the extension and incapacity number, and whether the absence has a recovery.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class RecobroFiltroModelView
    {
        public decimal SecuenciaAusencia { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal? CodAusenciaTipo { get; set; }
        public string AusenciaTipo { get; set; }
        public decimal? CodAusenciaSubTipo { get; set; }
        public string AusenciaSubTipo { get; set; }
        public DateTime? FechaInicial { get; set; }
        public DateTime? FechaFinal { get; set; }
        public DateTime? FechaInicialOcurrencia { get; set; }
        public DateTime? FechaFinalOcurrencia { get; set; }
        public int? DiasCalendario { get; set; }
        public int? DiasHabiles { get; set; }
        public string Prorroga { get; set; }
        public decimal? NumeroIncapacidad { get; set; }
        public bool TieneRecobro { get; set; }
        public decimal CodEmpleado { get; set; }
    }
}
