/*
 * Holds one prestacion record with its reference key: radicado and acto numbers and dates,
 * notification, status and effectividad dates with their mesada values, and prescription, payment
 * and resolution data. Every date and amount is nullable, so null means unset. CodPrestacion and
 * CodPrestacionRef default to zero instead.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionOTData_M_TO
    {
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
        /// The Ref-suffixed fields mirror the ones above them; this class never copies values
        /// between the two sets.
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
    }
}
