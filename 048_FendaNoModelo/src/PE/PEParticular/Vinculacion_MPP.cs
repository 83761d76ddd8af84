/*
 * Holds the full stored row for one NUMVINCULACION of a CODEMPLEADO: entry dates, codes for
 * category, state, vacation method and calendar, nombramiento, posesion, continuity and retirement
 * data, origin codes, flags, and creation and change data. Unlike Vinculacion_M it holds no text
 * for its codes, and several of its codes are non-nullable.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Vinculacion_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// FECHAINGRESONOMINA and FECHAINGRESOEMPRESA are non-nullable here but nullable in
        /// Vinculacion_M; an unset value reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        /// <summary>
        /// These four codes are non-nullable, so an unset value reads as 0.
        /// </summary>
        public decimal CODVINCULACIONCATEGORIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public decimal? NOMBRAMIENTOCODACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        public string CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        /// <summary>
        /// FECHACREACION is non-nullable, while FECHAMODIFICACION and FECHAMONITOREO further down
        /// are nullable.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public decimal? ORIGEN { get; set; }
        /// <summary>
        /// RETIROCONFIRMADO and RETIRODESLIGAR are string flags, and no rule here ties them to
        /// RETIROFECHA or to each other.
        /// </summary>
        public string RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        /// <summary>
        /// CODEMPRESACONTINUIDAD and CODEMPRESATRASLADO are independent nullable codes, so either
        /// can be set alone.
        /// </summary>
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public string RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        /// <summary>
        /// Nullable and not linked by any rule here to the RETIRO fields.
        /// </summary>
        public DateTime? FECHAFALLECIMIENTO { get; set; }
    }
}
