/*
 * Holds one NUMVINCULACION of an employee. Coded items such as CODVINCULACIONCATEGORIA,
 * CODVINCULACIONESTADO, CODVACACIONESMETODO, CODCALENDARIO and CODCAUSARETIRO come with their
 * text, alongside nombramiento, posesion, continuity and retirement dates and act data. It has no
 * behaviour and keeps no code in step with its text.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Vinculacion_M
    {
        public decimal CODEMPLEADO { get; set; }

        public string EMPLEADO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public DateTime? FECHAINGRESONOMINA { get; set; }

        public DateTime? FECHAINGRESOEMPRESA { get; set; }

        /// <summary>
        /// Every code except CODEMPLEADO and NUMVINCULACION is nullable here. Vinculacion_MPP holds
        /// CODVINCULACIONCATEGORIA, CODVINCULACIONESTADO, CODVACACIONESMETODO and CODCALENDARIO as
        /// non-nullable, so copying into it needs a value for null.
        /// </summary>
        public decimal? CODVINCULACIONCATEGORIA { get; set; }

        public string VINCULACIONCATEGORIA { get; set; }

        public decimal? CODVINCULACIONESTADO { get; set; }

        public string VINCULACIONESTADO { get; set; }

        public decimal? CODVACACIONESMETODO { get; set; }

        public string VACACIONESMETODO { get; set; }

        public decimal? CODCALENDARIO { get; set; }

        public string CALENDARIO { get; set; }

        public decimal? NOMBRAMIENTOCODACTOADMIN { get; set; }

        public DateTime? NOMBRAMIENTOFECHA { get; set; }

        public string NOMBRAMIENTONUMERO { get; set; }

        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }

        public DateTime? POSESIONFECHA { get; set; }

        public string POSESIONNUMERO { get; set; }

        /// <summary>
        /// CONTINUIDAD and CONTINUIDADEMPRESA are strings, and CONTINUIDADMOTIVO is text where
        /// Vinculacion_MPP holds a nullable CODCONTINUIDADMOTIVO code.
        /// </summary>
        public string CONTINUIDAD { get; set; }

        public string CONTINUIDADEMPRESA { get; set; }

        public DateTime? CONTINUIDADFECHA { get; set; }

        /// <summary>
        /// RETIROFECHA and RETIROFECHALIQ are separate nullable dates, so either can be set without
        /// the other.
        /// </summary>
        public DateTime? RETIROFECHA { get; set; }

        public DateTime? RETIROFECHALIQ { get; set; }

        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }

        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }

        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }

        public decimal? CODCAUSARETIRO { get; set; }

        public string CAUSARETIRO { get; set; }

        public string CONTINUIDADMOTIVO { get; set; }
    }
}
