using FendaNo.Modelo.PE;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo;

public class PreOTSancionMoraArchivo_MPE {                  // Tabla: PREOTSANCIONMORAARCHIVO  PRESTACIONECONOMICA
    /// <summary>
    /// CODPRESTACION and CODARCHIVO together form the key.
    /// </summary>
    public decimal CODPRESTACION { get; set; }              // 0 - NOT NULL (Primary Key)
    public decimal CODARCHIVO { get; set; }                 // 1 - NOT NULL (Primary Key)
    public decimal CODTIPOARCHIVO { get; set; }             // 2 - NOT NULL
    /// <summary>
    /// CODPETICION is nullable, so a file may exist without a petition.
    /// </summary>
    public decimal? CODPETICION { get; set; }               // 3 - NULL
    public string? NOMBREORIGINAL { get; set; }             // 4 - NULL
    public string NOMBRE { get; set; }                      // 5 - NOT NULL
    public string RUTA { get; set; }                        // 6 - NOT NULL
    public string? USUARIO { get; set; }                    // 7 - NULL
    public DateTime FECHA { get; set; }                     // 8 - NOT NULL

    /// <summary>
    /// NotMapped keeps this out of the table mapping, so it is never loaded or saved with the row
    /// and must be filled separately.
    /// </summary>
    [NotMapped]
    public PeticionArchivo_M PeticionArchivo { get; set; }
}
