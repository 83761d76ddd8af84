/*
 * One consolidated labor history entry of an employee: entity, novelty, administrative act and
 * possession data, state and time state.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class HistoriaLabConsolidada_M
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        /// <summary>
        /// FechaIni and FechaCreacion are non-nullable, while the act and possession dates may be
        /// null.
        /// </summary>
        public DateTime FechaIni { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string Novedad { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        public DateTime? PosesionFecha { get; set; }
        public string PosesionNumero { get; set; }

        public string ActoAdministrativo { get; set; }
        public string Estado { get; set; }

        /// <summary>
        /// EsNovedadVinculacion is a string flag rather than a bool.
        /// </summary>
        public string EsNovedadVinculacion { get; set; }
        public string EstadoTiempo  { get; set; }

        public decimal CODEMPLEADO { get; set; }
    }
}
