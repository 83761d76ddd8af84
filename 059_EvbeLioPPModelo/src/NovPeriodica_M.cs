/*
 * Describes a periodic novelty for a concept: start and optional end date, amount, origin, filing
 * date and the administrative act behind it. FechaIni, Valor, Origen, DetOrigen and
 * FechaRadicacion are non-nullable. The totals, the creation date and the act fields may be null.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class NovPeriodica_M
    {
        public DateTime FechaIni { get; set; }
        public string CodConcepto { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal Valor { get; set; }
        public decimal Origen { get; set; }
        public decimal DetOrigen { get; set; }
        public decimal? ValorTotal { get; set; }
        public decimal? ValorAcomulado { get; set; }
        public DateTime? FechaCreacion { get; set; }
        public string Estado { get; set; }
        public DateTime FechaRadicacion { get; set; }
        public decimal? CodActoAdministrativo { get; set; }
        public DateTime? ActoAdministrativoFecha { get; set; }
        public string ActoAdministrativoNumero { get; set; }
        public string Obs { get; set; }
        public string Intervenido { get; set; }
        public string CodigoProceso { get; set; }
        public decimal? CodTerceroIntervervencion { get; set; }
    }
}
