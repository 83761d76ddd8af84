/*
 * One consolidated salary history line: entity, period and month, concept, value, dates and
 * states.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class HistoriaSalConsolidada_M
    {

        public decimal CodHistoriaSalarial { get; set; }
        public string Entidad { get; set; }

        /// <summary>
        /// Periodo and Mes are ints and MesLetras holds the month as text; nothing here keeps them
        /// consistent.
        /// </summary>
        public int Periodo { get; set; }

        public int Mes { get; set; }

        public string MesLetras { get; set; }

        /// <summary>
        /// CodConcepto is a string, not a decimal like the other codes.
        /// </summary>
        public string CodConcepto { get; set; }

        public string Concepto { get; set; }

        public decimal Valor { get; set; }

        public DateTime? FechaFin { get; set; }

        public DateTime? FechaIni { get; set; }

        public string TipoConcepto { get; set; }

        public string Estado { get; set; }

        public string EstadoTiempo { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }
}
