/*
 * Stores one CONSIDERATIVA text for a benefit and result, numbered by CONSECUTIVO, with its user
 * and date.
 */
using System;

namespace EvbeLio.PE.Modelo;

public class PresEconomicaConside_MPE {
    public decimal   CODPRESTACION { get; set; }
    public decimal   CODRESULTADO { get; set; }
    public decimal   CONSECUTIVO { get; set; }
    public string  CONSIDERATIVA { get; set; }
    public string  USUARIO { get; set; }
    public DateTime FECHA { get; set; }
}
