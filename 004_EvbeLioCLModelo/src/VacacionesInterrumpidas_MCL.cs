using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Base de datos Vacaciones interrumpidas
    /// </summary>
    public class VacacionesInterrumpidas_MCL
    {
        /// <summary>
        /// Número de vinculación
        /// </summary>
        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// Proceso de interrupción
        /// </summary>
        public decimal PROCESOINTERRUPCION { get; set; }

        /// <summary>
        /// Proceso de referencia
        /// </summary>
        public decimal PROCESOREF { get; set; }

        /// <summary>
        /// Código del acto administrativo
        /// </summary>
        public decimal? CODACTOADMINISTRATIVO  { get; set; }

        /// <summary>
        /// Fecha del acto administrativo 
        /// </summary>
        public DateTime? ACTOADMINISTRATIVOFECHA  { get; set; }

        /// <summary>
        /// Número del acto administrativo
        /// </summary>
        public string ACTOADMINISTRATIVONUMERO { get; set; }

        /// <summary>
        /// Código del motivo
        /// </summary>
        public decimal? CODVACACIONESMOTIVO { get; set; }

        /// <summary>
        /// Observaciones de la interrupción
        /// </summary>
        public string OBSERVACIONESINTERRUPCION { get; set; }

        /// <summary>
        /// Subtipo de causa de interrupción, invalidez GALBEDEX
        /// </summary>
        public decimal? CODAUSENCIASUBTIPO { get; set; }
    }
}
