/*
 * Plain data holder for a period from FechaIni to an optional FechaFin, with a labor situation
 * code, its name and a ValorMesada amount.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ActivacionSuspensionVinculacionDet_M
    {
        public DateTime FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal CodSituacionLaboral { get; set; }
        public string SituacionLaboral { get; set; }
        public decimal ValorMesada { get; set; }
    }
}
