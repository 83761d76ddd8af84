using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Clase de interrumpidas para rptInterrumpidas
    /// </summary>
    public class VacacionesInterrumpidasE
    {
        /// <summary>
        /// Código de empleado
        /// </summary>
        public decimal CODEMPLEADO { get; set; }

        /// <summary>
        /// Código de vinculación
        /// </summary>
        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// Código de motivo
        /// </summary>
        public decimal? CODVACACIONESMOTIVO { get; set; }

        /// <summary>
        /// Descripción de la vinculación
        /// </summary>
        public string VINCULACION { get; set; }

        /// <summary>
        /// Nombras del empleado
        /// </summary>
        public string EMPLEADO { get; set; }

        /// <summary>
        /// Código del proceso de interrupción
        /// </summary>
        public decimal PROCESO { get; set; }

        /// <summary>
        /// Nombre del motivo
        /// </summary>
        public string MOTIVO { get; set; }

        /// <summary>
        /// Periodo de interrupción
        /// </summary>
        public decimal PERIODO { get; set; }

        /// <summary>
        /// Fecha de inicio de la interrupción
        /// </summary>
        public DateTime FECHAINI { get; set; }

        /// <summary>
        /// Fecha de fin de la interrupción
        /// </summary>
        public DateTime FECHAFIN { get; set; }

        /// <summary>
        /// Días interrumpidos
        /// </summary>
        public decimal DIAS { get; set; }

        /// <summary>
        /// Acto administrativo
        /// </summary>
        public string ACTOADMINISTRATIVO { get; set; }

        /// <summary>
        /// Ausencia Subtipo, Invapaces GALBEDEX
        /// </summary>
        public decimal? CODAUSENCIASUBTIPO { get; set; }

        /// <summary>
        /// Codigo del proceso de interrupción
        /// </summary>

        public decimal? PROCESOINTERRUPCION { get; set; }

        /// <summary>
        /// Fecha inicio interrupción
        /// </summary>
        public DateTime FECHAINIINTERRUPCION { get; set; }

        /// <summary>
        /// Fecha fin de la interrupcion 
        /// </summary>
        public DateTime FECHAFININTERRUPCION { get; set; }
    }
}
