/*
 * Employment linkage record for an employee, keyed by employee code and linkage number. It holds
 * payroll and company entry dates, category, state, vacation and calendar codes, and appointment
 * and possession act data. It also holds continuity and retirement details, origin fields, audit
 * date and user, and transfer and continuity company codes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.Pensionado
{
    public class Vinculacion_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// FECHAINGRESONOMINA, FECHAINGRESOEMPRESA and FECHACREACION are non-nullable and read
        /// DateTime.MinValue when unset. The other dates are nullable.
        /// </summary>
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
        /// <summary>
        /// CONTINUIDAD and RETIRODESLIGAR are non-nullable chars, so they default to the null
        /// character '\0'. RETIROCONFIRMADO is char? and can be null.
        /// </summary>
        public char CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        /// <summary>
        /// The retirement act number is a string, while its act code and date are nullable.
        /// </summary>
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// DETORIGEN, DETORIGEN2 and ORIGEN are nullable decimals with no initializer, so they
        /// start as null.
        /// </summary>
        public decimal? DETORIGEN {get;set;}
        public decimal? DETORIGEN2 {get;set;}
        public decimal? ORIGEN {get;set;} 
        public char? RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public char RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        /// <summary>
        /// FECHAMONITOREO and FECHAMODIFICACION are both nullable and independent of FECHACREACION.
        /// </summary>
        public DateTime? FECHAMONITOREO { get; set; }
            
    }
  
}
