/*
 * Holds one row of evaluation data as plain properties with no logic. FECHAINI, FECHAFIN and
 * FECHACIERRE are plain DateTime, so on an object built in code they read as DateTime.MinValue
 * until set. The concertation, follow-up and rating dates are DateTime?, so a stage with no date
 * reads as null.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de EVALUACION_TED (BDContextoEvaluacionDesempeno): una evaluacion con su periodo y sus fechas de etapa; las fechas de etapa pueden faltar.
    /// </summary>
    public class Evaluacion_MED
    {
        public decimal CODEVALUACION { get; set; }
        public string EVALUACION { get; set; }
        public decimal CODEVALUACIONTIPO { get; set; }
        public decimal CODEVALUACIONCLASE { get; set; }
        public decimal CODEVALUACIONINTERPRETACION { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public DateTime FECHACIERRE { get; set; }
        public string OBS { get; set; }
        public string ESTADO { get; set; }
        public string ESVERSIONANTERIOR { get; set; }
        public DateTime? FECHACONCERTACION { get; set; }
        /// <summary>
        /// There are four follow-up slots, FECHASEGUIMIENTO1 to FECHASEGUIMIENTO4, and each is
        /// nullable on its own; nothing here keeps them in date order or fills them in sequence.
        /// </summary>
        public DateTime? FECHASEGUIMIENTO1 { get; set; }
        public DateTime? FECHASEGUIMIENTO2 { get; set; }
        public DateTime? FECHASEGUIMIENTO3 { get; set; }
        public DateTime? FECHASEGUIMIENTO4 { get; set; }
        public DateTime? FECHACALIFICACION { get; set; }
        public DateTime? FECHACALIFICACION2 { get; set; }
    }
}
