/*
 * Monthly amount from FechaIni; FechaFin is nullable, so a range may have no end date.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoMesada
    {
        public DateTime FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal Mesada { get; set; }
    }
}
