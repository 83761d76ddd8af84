/*
 * Concertation model for one manager attribute. It holds the attribute grade row, its activities,
 * follow-up filters, state and percentage values, the peer employee and int flags. The date
 * strings are derived from the row on each read.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class GerenteConcertacionViewModel
    {
        public EvaCalAtributo_MED EvaCalAtributo_MED { get; set; }
        public List<EvaCalAtributoActividad_MED> EvaCalAtributoActividadLista { get; set; }
        public List<FiltroSeguimiento> FiltroSeguimientoLista { get; set; }

        public bool NoAplica { get; set; }

        public decimal CodEvaluacionEstado { get; set; }
        public decimal CodAtributoPorcentajeAdicional { get; set; }

        /// <summary>
        /// PesoActual is a decimal, while PorcentajeConcertado and AvancePonderado are whole-number
        /// ints.
        /// </summary>
        public decimal PesoActual { get; set; }
        public int PorcentajeConcertado { get; set; }
        public int AvancePonderado { get; set; }
        public string ObservacionesEvaluador { get; set; }
        public string Respuesta { get; set; }

        public decimal CodEmpleadoPar { get; set; }
        public string EmpleadoPar { get; set; }

        /// <summary>
        /// EsConcertado, ExisteAtributo, ExisteCalificacionAnterior and Valido are int flags rather
        /// than bools.
        /// </summary>
        public int EsConcertado { get; set; }
        public int ExisteAtributo { get; set; }
        public int ExisteCalificacionAnterior { get; set; }

        public int Valido { get; set; }
        /// <summary>
        /// Shows FECHAINI as a current-culture short date. It returns an empty string when the row
        /// is null or FECHAINI has no value.
        /// </summary>
        public string FechaIni
        {
            get
            {
                if (this.EvaCalAtributo_MED != null && this.EvaCalAtributo_MED.FECHAINI.HasValue)
                    return this.EvaCalAtributo_MED.FECHAINI.Value.ToShortDateString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same checks as FechaIni, applied to FECHAFIN.
        /// </summary>
        public string FechaFin
        {
            get
            {
                if (this.EvaCalAtributo_MED != null && this.EvaCalAtributo_MED.FECHAFIN.HasValue)
                    return this.EvaCalAtributo_MED.FECHAFIN.Value.ToShortDateString();
                else
                    return string.Empty;
            }
        }
    }
}
