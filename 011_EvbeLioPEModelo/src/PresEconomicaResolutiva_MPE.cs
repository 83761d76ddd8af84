/*
 * Stores one RESOLUTIVA text for a benefit and result, numbered by CONSECUTIVO, with its user and
 * date.
 */
using System;

namespace EvbeLio.PE.Modelo;

public class PresEconomicaResolutiva_MPE {
    public decimal   CODPRESTACION { get; set; }
    public decimal   CODRESULTADO { get; set; }
    public decimal   CONSECUTIVO { get; set; }
    public string  RESOLUTIVA { get; set; }
    public string  USUARIO { get; set; }
    public DateTime FECHA { get; set; }
}
