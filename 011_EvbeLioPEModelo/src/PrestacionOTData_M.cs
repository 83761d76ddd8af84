/*
 * Carries the core data of a prestación: radicado, acto and notification data, status and
 * efectividad values, payment, resolution and start and end dates, each group with Ref-suffixed
 * counterparts.
 */
using System;

namespace EvbeLio.PE.Modelo 
{

    public class PrestacionOTData_M
    {
        /// <summary>
        /// CodPrestacion and CodPrestacionRef are non-nullable and read 0 when unset, so an unset
        /// reference can't be told apart from a code of 0.
        /// </summary>
        public decimal CodPrestacion { get; set; }
        public decimal CodPrestacionRef { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumActo { get; set; }
        public DateTime? FechaActo { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public DateTime? FechaStatus { get; set; }
        public decimal? ValorMesadaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public decimal? ValorMesadaEfectividad { get; set; }
        public decimal? Identificador { get; set; }
        public DateTime? FechaPrescripcion { get; set; }

        /// <summary>
        /// Apart from casing, these names match PensionOT's FECHASTATUS through
        /// FECHAPRESCRIPCIONREF, and the date fields below match PrestacionCes.
        /// </summary>
        public DateTime? FechaStatusRef { get; set; }
        public decimal? ValorMesadaStatusRef { get; set; }
        public DateTime? FechaEfectividadRef { get; set; }
        public decimal? ValorMesadaEfectividadRef { get; set; }
        public DateTime? FechaPrescripcionRef { get; set; }

        public DateTime? FechaPago { get; set; }
        public decimal? ValorPago { get; set; }
        public string Tipo { get; set; }
        public DateTime? FechaResolucion { get; set; }
        public string NumResolucion { get; set; }
        public decimal? NumVinculacionRef { get; set; }

        public DateTime? FechaInicial { get; set; }
        public DateTime? FechaFinal { get; set; }
        public DateTime? FechaInicialRef { get; set; }
        public DateTime? FechaFinalRef { get; set; }
    }
}
