/*
 * Entity keyed by NUMVINCULACION that records one vinculacion for the employee in CODEMPLEADO: its
 * entry dates, category, state, vacation-method and calendar codes, appointment and possession
 * acts, continuity, retirement data and audit fields. Entry dates and codes are required values,
 * while the act, continuity and retirement groups are all nullable and may stay empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using EvbeLio.PP;


/*INICIO METADADOS*/
namespace EvbeLio.PP.Entidades

{
    public class Vinculacion_TPP
    {
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// CODEMPLEADO is not part of the key, so a context tracks one instance per NUMVINCULACION
        /// whatever the employee.
        /// </summary>
        [Key]
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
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
        /// <summary>
        /// RETIROFECHA and the retirement columns after it are nullable, so where they are unset an
        /// instance holds null rather than DateTime.MinValue or 0.
        /// </summary>
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public decimal? ORIGEN { get; set; }
        public string RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public string RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }

    }

}

/*FIN METADADOS*/
