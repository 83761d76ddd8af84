/*
 * Holds one private-fund period for a benefit: non-nullable start and end dates and day count,
 * optional weeks, salary and split days, plus display texts and a fallo flag.
 */
using System;

namespace EvbeLio.PE.Modelo;

public class HistoriaOTFondoPrivado_M {
    public decimal CodPensionFondoPrivado { get; set; }
    public decimal CodPrestacion { get; set; }
    public decimal CodFondoPrivado { get; set; }
    public DateTime FechaIni { get; set; }
    public DateTime FechaFin { get; set; }
    public decimal Dias { get; set; }

    public string FondoPrivado { get; set; }
    public decimal? Semanas { get; set; }
    public decimal? Salario { get; set; }
    public decimal? DiasDivididos { get; set; }
    /// <summary>
    /// Kept apart from the numeric Semanas, so the two can disagree unless both are set together.
    /// </summary>
    public string SemanasStr { get; set; }
    public string EsPrevio { get; set; }    // Previos=S, No Previos=N
    public bool OrdenadoPorFallo { get; set; }
}
