/*
 * Holds a teacher's regime data for one link in readable form. The pension, CESANTIA and
 * SITUADOFISCAL codes each sit beside their text, and the employee, link type and link norm are
 * also given as text. Every number is nullable, so an empty row binds without error. Docente_MPP
 * keeps the codes without these texts.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public	class Docente_M
	{
        public System.Nullable<decimal> NUMVINCULACION { get; set; }
        public System.Nullable<decimal> CESANTIASPAGADAS { get; set; }
        /// <summary>
        /// REGIMENCESANTIASFG and CODREGIMENCESANTIASFG are two separate nullable decimals; neither
        /// is derived from the other.
        /// </summary>
        public System.Nullable<decimal> REGIMENCESANTIASFG { get; set; }
        /// <summary>
        /// CONPASIVO and CONPASIVOFMG are strings, so callers compare text rather than booleans.
        /// </summary>
        public System.String CONPASIVO { get; set; }
        public System.Nullable<decimal> REGIMENPENSIONES { get; set; }
        public System.String REGIMENPENSION { get; set; }
        public System.Nullable<decimal> CODREGIMENPENSION { get; set; }
        public System.String DESCRIPCIONPENSION { get; set; }
        public System.Nullable<decimal> CODREGIMENCESANTIA { get; set; }
        public System.String DESCRIPCIONREGIMENCESANTIA { get; set; }

        public System.Nullable<decimal> CODSITUADOFISCAL { get; set; }

        public System.String SITUADOFISCAL { get; set; }

        public System.Nullable<decimal> CODEMPLEADO { get; set; }
        public System.String EMPLEADO { get; set; }

        public System.Nullable<decimal> CODREGIMENCESANTIASFG { get; set; }

        public System.String NORMAVINCULACION { get; set; }
        public System.String VINCULACIONTIPO { get; set; }
        public string CONPASIVOFMG { get; set; }

    }
}
