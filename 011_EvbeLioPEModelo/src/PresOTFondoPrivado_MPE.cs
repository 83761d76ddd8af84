using System;

namespace EvbeLio.PE.Modelo;

public class PresOTFondoPrivado_MPE {                           // Tabla: PRESOTFONDOPRIVADO   PAGADURIA-PRESTACION
    public decimal  CODPENSIONFONDOPRIVADO { get; set; }        // 0 - NOT NULL (Primary Key)
    public decimal  CODPRESTACION { get; set; }                 // 1 - NOT NULL (Foreign Key)
    public decimal  CODFONDOPRIVADO { get; set; }               // 2 - NOT NULL
    /// <summary>
    /// FECHAINI, FECHAFIN and DIAS are NOT NULL. DIAS is stored, not computed from the dates here,
    /// so update it whenever either date changes.
    /// </summary>
    public DateTime FECHAINI { get; set; }                      // 3 - NOT NULL
    public DateTime FECHAFIN { get; set; }                      // 4 - NOT NULL
    public decimal  DIAS { get; set; }                          // 5 - NOT NULL
    public decimal? SEMANAS { get; set; }                       // 6 - NULL
    public decimal? SALARIO { get; set; }                       // 7 - NULL
    public decimal? DIASDIVIDIDOS { get; set; }                 // 8 - NULL
    /// <summary>
    /// Stored as S or N text, not as a bool.
    /// </summary>
    public string?  ESPREVIO { get; set; }                      // 9 - NULL Boleano, Previos=S, No Previos=N
    /// <summary>
    /// ORDENADOPORFALLO is text here but a bool in HistoriaOTFondoPrivado_M, so copying between
    /// them needs a conversion.
    /// </summary>
    public string?  ORDENADOPORFALLO { get; set; }             // 10 - NULL
}
