namespace EvbeLio.PE.Modelo;

public class PresOTCesMotivo_TPE {          // Tabla: PRESOTCESMOTIVO   PAGADURIA-PARAMETRO
    public decimal  CODMOTIVOCES { get; set; }  // 0 - NOT NULL (Primary Key)
    public string   MOTIVO { get; set; }        // 1 - NOT NULL
    /// <summary>
    /// FASE is a required number that groups the cessation reasons.
    /// </summary>
    public decimal  FASE { get; set; }          // 2 - NOT NULL
}
