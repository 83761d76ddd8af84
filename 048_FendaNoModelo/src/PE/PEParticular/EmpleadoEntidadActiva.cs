/*
 * Describes one employee link at an entity: entry, start, possession and retirement dates, labour
 * situation, continuity data and calendar, with teacher details nested in InformacionDocente.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace FendaNo.Modelo.PE.PEParticular
{
    public class EmpleadoEntidadActiva
    {
        /// <summary>
        /// NUMVINCULACION, FECHAINGRESOEMPRESA, CODSITUACIONLABORAL, CODNIVELCONTRATACION and
        /// FECHAINI are non-nullable, so unset values read 0 or DateTime.MinValue rather than null.
        /// </summary>
        public System.Decimal NUMVINCULACION { get; set; }
        public System.DateTime FECHAINGRESOEMPRESA { get; set; }
        public System.Nullable<System.DateTime> RETIROFECHA { get; set; }
        public System.Nullable<decimal> CODENTIDAD { get; set; }
        public System.Decimal CODSITUACIONLABORAL { get; set; }
        public System.String ENTIDAD { get; set; }
        public System.Nullable<decimal> CODEMPLEADO { get; set; }
        public System.Nullable<decimal> CODCONTINUIDADMOTIVO { get; set; }
        public System.Nullable<DateTime> CONTINUIDADFECHA { get; set; }
        public System.String CONTINUIDADEMPRESA { get; set; }
        public System.Nullable<decimal> CODEMPRESACONTINUIDAD { get; set; }
        public decimal CODNIVELCONTRATACION { get; set; }

        public System.Nullable<System.DateTime> POSESIONFECHA { get; set; }
        public System.DateTime FECHAINI { get; set; }
        /// <summary>
        /// This property has no initializer, so InformacionDocente is null until it is assigned.
        /// Check it before reading its fields.
        /// </summary>
        public Docente_MPP InformacionDocente { get; set; }
        public string RETIROCONFIRMADO { get; set; }
        public System.Nullable<decimal> CODCALENDARIO { get; set; }
    }
}
