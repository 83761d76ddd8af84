/*
 * Holds the editable data for a fallo on a CODPRESTACIONECONOMICA: DTF and Comerciales switches,
 * type and subtype, four dates, Juzgado, process number and percentage, plus a list of factors.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionFalloEditarViewModel_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
        public bool DTF { get; set; }
        public bool Comerciales { get; set; }
        public decimal CodTipoFallo { get; set; }
        public decimal CodSubTipoFallo { get; set; }
        public DateTime FechaFallo { get; set; }
        public DateTime FechaEjecutoria { get; set; }
        public DateTime FechaAdmisionDemanda { get; set; }
        public DateTime FechaSolicitud { get; set; }
        public string Juzgado { get; set; }
        public string NumeroProceso { get; set; }
        /// <summary>
        /// PorcetajeResponsabilidad is a string, so it must be parsed before any arithmetic.
        /// </summary>
        public string PorcetajeResponsabilidad { get; set; }

        /// <summary>
        /// Created empty with the instance, so callers can add factors without a null check.
        /// </summary>
        public List<LiquidacionFactor_M_TO> LiquidacionFactor { get; set; } = new List<LiquidacionFactor_M_TO>();
    }
}
