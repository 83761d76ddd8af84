/*
 * Carries one pension record's radicado, acto, notification, status and efectividad data;
 * CodPension is the only non-nullable member and reads 0 when unset, while every other member can
 * be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class PensionadoOTDatos
    {
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumeroActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public DateTime? FechaStatus { get; set; }
        public decimal? ValorStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public decimal? ValorMesada { get; set; }
        public decimal? IdentificadorRef { get; set; }
        public decimal? NumVinculacionRef { get; set; }
        public decimal CodPension { get; set; }
        public decimal? CodTipoPension { get; set; }
    }
}
