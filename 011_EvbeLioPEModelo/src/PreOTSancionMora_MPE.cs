namespace EvbeLio.PE.Modelo;

/// <summary>
/// CODPRESTACION alone is the key, so each benefit holds at most one response code.
/// </summary>
public class PreOTSancionMora_MPE {                 // Tabla: PREOTSANCIONMORA  PRESTACIONECONOMICA
    public decimal CODPRESTACION { get; set; }	    // 0 - NOT NULL (Primary Key)
    public decimal CODSANCIONMORARESPUESTA { get; set; }    // 1 - NOT NULL
}
