/*
 * Records a relative of an employee: document, name as one NOMBRE and as two given names and two
 * surnames, birth date and place, relationship, contact, subsidy and dependency flags, disability,
 * emergency contact and school calendar.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Familiar_TPP
    {
        /// <summary>
        /// CODEMPLEADO and CONSECUTIVO together form the key, so each relative of one
        /// employee counts as its own entity to the context.
        /// </summary>
        [Key, Column(Order = 0)]
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// Column Order makes CODEMPLEADO the first part of the composite key and CONSECUTIVO the
        /// second. A lookup by key therefore passes the employee code first, then the sequence.
        /// </summary>
        [Key, Column(Order = 1)]
        public decimal CONSECUTIVO { get; set; }
        public string NUMDOC { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public String NOMBRE { get; set; }
        /// <summary>
        /// Nullable here, unlike in Empleado_TPP, so a relative's birth date may be unknown.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }
        public String SUBSIDIO { get; set; }
        public String DEPENDENCIA { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public string TELEFONO { get; set; }
        public String DIRECCION { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        public String EMAIL { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public String APELLIDO1 { get; set; }
        public String APELLIDO2 { get; set; }
        public String CODCONCEPTOUPC { get; set; }
        public String CONTACTOEMERGENCIA { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        public decimal? CODTERCERO { get; set; }
        public decimal? CODGRADODISCAPACIDAD { get; set; }
        public String CONDICIONESPECIAL { get; set; }
        public decimal? CODCALENDARIOESCOLAR { get; set; }
    }
}
