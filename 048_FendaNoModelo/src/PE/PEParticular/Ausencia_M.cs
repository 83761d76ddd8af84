/*
 * Carries one absence record in a readable shape. Beside most of its codes (type, subtype, state,
 * administrative act, diagnosis type) it keeps the matching text, and it names the employee
 * through the string EMPLEADO. Every numeric and date field except SECUENCIAAUSENCIA is nullable,
 * so a partly filled row still binds. Ausencia_MSS has most of the same fields but keeps codes
 * only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Ausencia_M
    {
        public string EMPLEADO { get; set; }
        /// <summary>
        /// SECUENCIAAUSENCIA is the only non-nullable number here, so an unset value reads 0, not
        /// null.
        /// </summary>
        public decimal SECUENCIAAUSENCIA { get; set; }

        public System.Nullable<decimal> CODAUSENCIATIPO { get; set; }
        public string AUSENCIATIPO { get; set; }
        public System.Nullable<decimal> CODAUSENCIASUBTIPO { get; set; }
        public string AUSENCIASUBTIPO { get; set; }
        public System.Nullable<System.DateTime> FECHAINICIO { get; set; }
        public System.Nullable<System.DateTime> FECHAFIN { get; set; }
        public System.Nullable<decimal> DIASCALENDARIO { get; set; }
        public System.Nullable<decimal> DIASHABILES { get; set; }
        public System.Nullable<decimal> CODAUSENCIAESTADO { get; set; }
        public string AUSENCIAESTADO { get; set; }
        /// <summary>
        /// ESPRORROGA is stored as text, not as a bool, so callers compare its string value;
        /// PRORROGASECUENCIA is a separate nullable number.
        /// </summary>
        public string ESPRORROGA { get; set; }
        public System.Nullable<decimal> PRORROGASECUENCIA { get; set; }
        

        public string REGISTROMEDICO { get; set; }

        public System.Nullable<System.DateTime> FECHASOLICITUDPERMISO { get; set; }

        public string MOTIVOPERMISO { get; set; }

        public System.Nullable<decimal> CODACTOADMINISTRATIVO { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }

        /// <summary>
        /// CODEMPLEADO is nullable here but not in Ausencia_MSS, so code that copies between the
        /// two must choose a value for a missing employee code.
        /// </summary>
        public System.Nullable<decimal> CODEMPLEADO { get; set; }

        public System.Nullable<System.DateTime> FECHAACTOADMINISTRATIVO { get; set; }
        
        public string NUMEROACTOADMINISTRATIVO { get; set; }

        public Nullable<decimal> NUMVINCULACION { get; set; }

        public System.Nullable<decimal> VINCULACIONDET { get; set; }

        public System.Nullable<System.DateTime> FECHACREACION { get; set; }

        public System.Nullable<System.DateTime> FECHALIQUIDACION { get; set; }

        public string USUARIO { get; set; }

        /// <summary>
        /// DIASCOSTO and COSTODIARIO are stored independently; this class derives no total from
        /// them.
        /// </summary>
        public Nullable<decimal> DIASCOSTO { get; set; }
 
        public Nullable<decimal> COSTODIARIO { get; set; }
        
        public string OBS { get; set; }

        public Nullable<decimal> NUMEROINCAPACIDAD { get; set; }

        public string CODDIAGNOSTICOTIPO { get; set; }

        public string DIAGNOSTICOTIPO { get; set; }

        public Nullable<System.DateTime> FECHAOCURRENCIA { get; set; }

        public Nullable<System.DateTime> FECHAFINOCURRENCIA { get; set; }

        public string ESTADO { get; set; }

        public Nullable<System.DateTime> FECHAMODIFICACION { get; set; }

        public Nullable<System.DateTime> FECHAMONITOREO { get; set; }


        public Nullable<decimal> CODAUSENCIAREF { get; set; }

        public System.Nullable<System.DateTime> FECHATRANSCRIPCION { get; set; }

    }
}
