/*
 * Collects the history shown for one prestación: labor periods, salary data, anticipos, and FNA
 * values with their interest. Every list and the HistoriaSalarialListas object are created empty
 * at construction, so readers can iterate without null checks. The three FNA totals are nullable
 * and stay null until set.
 */
namespace FendaNo.Modelo.PE
{
    public class HistoriaPrestacion
    {
        public decimal? ValoresReportadosFNA { get; set; }
        public decimal? AnticiposFNA { get; set; }
        public decimal? SaldoTotalFNA { get; set; }
        public bool ActivarFNASaldoInt { get; set; }

        public List<HistoriaLaboral> HistoriaLaboralLista { get; set; } = new List<HistoriaLaboral>();
        public List<HistoriaSalarial> HistoriaSalarialLista { get; set; } = new List<HistoriaSalarial>();
        public HistoriaSalarialListas HistoriaSalarialListas { get; set; } = new HistoriaSalarialListas();
        public List<Anticipo> AnticipoLista { get; set; } = new List<Anticipo>();
        public List<ValorInteresFNA_M> ValoresFNA { get; set; } = new List<ValorInteresFNA_M>();
    }

    public class ValorInteresFNA_M
    {
        /// <summary>
        /// One FNA line per Periodo, with its value, interest and period anticipo;
        /// PrestacionAnticipo is nullable and may be absent.
        /// </summary>
        public decimal Periodo { get; set; }
        public decimal ValorFNA { get; set; }
        public decimal ValorInteres { get; set; }
        public decimal AnticipoPeriodo { get; set; }
        public decimal? PrestacionAnticipo { get; set; }
    }

    public class HistoriaLaboral
    {
        public decimal CodHistoriaLaboral { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEntidad { get; set; }
        public string Novedad { get; set; }
        public string ActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        /// <summary>
        /// All four dates of a labor history row are nullable, so any of them may be missing.
        /// </summary>
        public DateTime? FechaActoAdministrativo { get; set; }
        public DateTime? PosesionFecha { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Entidad { get; set; }
    }
}
