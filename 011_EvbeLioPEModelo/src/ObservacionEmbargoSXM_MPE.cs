using System;

namespace EvbeLio.PE.Modelo;

public class ObservacionEmbargoSXM_MPE { // Tabla: OBSERVACIONEMBARGOSXM
    public decimal  CODOBSERVACION { get; set; }            // 0 - NOT NULL (Primary Key)
    public decimal  CODPRESTACIONECONOMICA { get; set; }    // 1 - NOT NULL
    public string?  OBSERVACION { get; set; }               // 2 - NULL
    /// <summary>
    /// USUARIO and FECHA are NOT NULL. FECHA holds DateTime.MinValue when unset, so fill both
    /// before saving.
    /// </summary>
    public string   USUARIO { get; set; }                   // 3 - NOT NULL
    public DateTime FECHA { get; set; }                     // 4 - NOT NULL
}
