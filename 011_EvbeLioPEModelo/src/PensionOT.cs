/*
 * Holds a pension's dates, resolution, monthly values and capacity percentages, several of them
 * paired with a Ref-suffixed counterpart. Every date and amount is nullable, so an unset value
 * reads as null rather than a default.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PensionOT
    {
        public DateTime? FECHAPENSIONADO { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public string NUMRESOLUCION { get; set; }
        /// <summary>
        /// Plain flags set by whoever fills the object; nothing in this class derives them from the
        /// fallecimiento or estructuración dates.
        /// </summary>
        public bool EsInvalidez { get; set; }
        public bool EsFallecimiento { get; set; }
        public DateTime? FECHAESTRUCTURACION { get; set; }
        public DateTime? FECHAFALLECIMIENTO { get; set; }
        /// <summary>
        /// Each percentage is kept twice, as text and as a nullable decimal. This class keeps the
        /// two independent, so callers must keep them in step.
        /// </summary>
        public string TxtPorcentajeCapacidadLaboral { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        public DateTime? FECHADICTAMEN { get; set; }
        public string TxtPorcentajeCapacidadLaboralRef { get; set; }
        public decimal? PorcentajeCapacidadLaboralRef { get; set; }
        public DateTime? FECHADICTAMENREF { get; set; }
        public DateTime? FECHAESTRUCTURACIONREF { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public decimal? VALORMESADASTATUS { get; set; }
        public DateTime? FECHAEFECTIVIDAD { get; set; }
        public decimal? VALORMESADAEFECTIVIDAD { get; set; }
        public DateTime? FECHAPRESCRIPCION { get; set; }
        public DateTime? FECHASTATUSREF { get; set; }
        public decimal? VALORMESADASTATUSREF { get; set; }
        public DateTime? FECHAEFECTIVIDADREF { get; set; }
        public decimal? VALORMESADAEFECTIVIDADREF { get; set; }
        public DateTime? FECHAPRESCRIPCIONREF { get; set; }
    }
}
