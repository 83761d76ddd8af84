/*
 * Records a past job of an employee: dates; position, unit and company as free text; occupation
 * and dedication codes; retirement cause; effective time with its measure unit; and the employer's
 * address and contact.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class HistoriaLaboral_TPP
    {
        /// <summary>
        /// The key is CODEMPLEADO together with CONSECUTIVO, so each history row of one
        /// employee has its own identity to the context.
        /// </summary>
        [Key, Column(Order = 0)]
        public decimal CODEMPLEADO { get; set; }
        [Key, Column(Order = 1)]
        public decimal CONSECUTIVO { get; set; }
        /// <summary>
        /// FECHAINI and CODCAUSARETIRO are non-nullable, so an unset start date is
        /// DateTime.MinValue and an unset cause is 0. FECHAFIN may stay null.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public String CARGO { get; set; }
        public String DEPENDENCIA { get; set; }
        public string EMPRESA { get; set; }
        public decimal CODOCUPACIONTIPO { get; set; }
        public decimal CODDEDICACIONLABORAL { get; set; }
        public decimal CODCAUSARETIRO { get; set; }
        public decimal? TIEMPOEFECTIVO { get; set; }
        public decimal? CODMEDIDATIEMPO { get; set; }
        public String EMPRESATIPO { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string DIRECCION { get; set; }
        public String EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public string NOMBRECONTACTO { get; set; }
        public string TELEFONOCONTACTO { get; set; }
        public String OBS { get; set; }

    }
}
