/*
 * Holds a teacher's regime codes for one link without the descriptive texts of Docente_M, and adds
 * FECHAMIGRACIONREGCES, CODVINCULACIONTIPO and CODNORMAVINCULACION. Every number and the date are
 * nullable. EmpleadoEntidadActiva nests this class as InformacionDocente.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Docente_MPP
    {
        public System.Nullable<decimal> NUMVINCULACION { get; set; }
        public System.Nullable<decimal> CESANTIASPAGADAS { get; set; }
        public System.String CONPASIVO { get; set; }
        public System.Nullable<decimal> REGIMENPENSIONES { get; set; }        
        public System.Nullable<decimal> CODREGIMENPENSION { get; set; }        
        public System.Nullable<decimal> CODREGIMENCESANTIA { get; set; }
        public System.Nullable<decimal> CODSITUADOFISCAL { get; set; }
        /// <summary>
        /// CODREGIMENCESANTIASE appears only in this class; Docente_M has no field with that name.
        /// </summary>
        public System.Nullable<decimal> CODREGIMENCESANTIASE { get; set; }
        public System.Nullable<DateTime> FECHAMIGRACIONREGCES { get; set; }        
        public System.Nullable<decimal> CODVINCULACIONTIPO { get; set; }
        public System.Nullable<decimal> CODNORMAVINCULACION { get; set; }
        public System.Nullable<decimal> CODREGIMENCESANTIASFG { get; set; }
        public string CONPASIVOFMG { get; set; }

    }
}
