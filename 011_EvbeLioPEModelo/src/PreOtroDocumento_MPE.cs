using System;

namespace EvbeLio.PE.Modelo;

public class PreOtroDocumento_MPE {                 // Tabla: PREOTRODOCUMENTO  PRESTACIONECONOMICA
    /// <summary>
    /// CODPRESTACION and CONSECUTIVO together form the key, so CONSECUTIVO must be unique within
    /// one benefit.
    /// </summary>
    public decimal  CODPRESTACION { get; set; }	    // 0 - NOT NULL (Primary Key)
    public decimal  CONSECUTIVO { get; set; }       // 1 - NOT NULL (Primary Key)
    public decimal  CODTIPOPREOTRODOCUMENTO { get; set; }   // 2 - NOT NULL
    public string?  NOMBREORIGINAL { get; set; }    // 3 - NULL
    public string   NOMBRE { get; set; }            // 4 - NOT NULL
    public string   RUTA { get; set; }              // 5 - NOT NULL
    public string?  USUARIO { get; set; }           // 6 - NULL
    /// <summary>
    /// FECHA is NOT NULL. It holds DateTime.MinValue when unset, so set it before saving.
    /// </summary>
    public DateTime FECHA { get; set; }             // 7 - NOT NULL
}
