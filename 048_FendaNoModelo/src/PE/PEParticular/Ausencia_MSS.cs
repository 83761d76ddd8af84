/*
 * Holds an absence as codes and dates only, without the descriptive text that Ausencia_M keeps.
 * CODEMPLEADO, SECUENCIAAUSENCIA, NUMVINCULACION and VINCULACIONDET are non-nullable decimals, so
 * each reads 0 when unset. All the other numbers and dates are nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Ausencia_MSS
    {
        /// <summary>
        /// Non-nullable, so a record built without setting it carries employee 0 instead of null.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIAAUSENCIA { get; set; }
        public System.Nullable<decimal> CODAUSENCIATIPO { get; set; }
        public System.Nullable<decimal> CODAUSENCIASUBTIPO { get; set; }
        public System.Nullable<System.DateTime> FECHAINICIO { get; set; }
        public System.Nullable<System.DateTime> FECHAFIN { get; set; }
        public System.Nullable<decimal> DIASCALENDARIO { get; set; }
        public System.Nullable<decimal> DIASHABILES { get; set; }
        public System.Nullable<decimal> CODAUSENCIAESTADO { get; set; }
        public string ESPRORROGA { get; set; }
        public System.Nullable<decimal> PRORROGASECUENCIA { get; set; }

        public string REGISTROMEDICO { get; set; }

        public System.Nullable<System.DateTime> FECHASOLICITUDPERMISO { get; set; }

        public string MOTIVOPERMISO { get; set; }

        public System.Nullable<System.DateTime> FECHAACTOADMINISTRATIVO { get; set; }
        
        public string NUMEROACTOADMINISTRATIVO { get; set; }

        /// <summary>
        /// NUMVINCULACION and VINCULACIONDET are nullable in Ausencia_M. Copying from there needs a
        /// default, for example GetValueOrDefault(), which turns null into 0.
        /// </summary>
        public decimal NUMVINCULACION { get; set; }


        public decimal VINCULACIONDET { get; set; }

        public System.Nullable<System.DateTime> FECHACREACION { get; set; }

        public System.Nullable<System.DateTime> FECHALIQUIDACION { get; set; }

        public string USUARIO { get; set; }

        public Nullable<decimal> DIASCOSTO { get; set; }
 
        public Nullable<decimal> COSTODIARIO { get; set; }
        
        public string OBS { get; set; }

        public Nullable<decimal> NUMEROINCAPACIDAD { get; set; }

        /// <summary>
        /// Only the diagnosis code is kept here; the DIAGNOSTICOTIPO text and FECHAFINOCURRENCIA of
        /// Ausencia_M have no counterpart in this class.
        /// </summary>
        public string CODDIAGNOSTICOTIPO { get; set; }


        public Nullable<System.DateTime> FECHAOCURRENCIA { get; set; }

        public string ESTADO { get; set; }

        public Nullable<System.DateTime> FECHAMODIFICACION { get; set; }

        public Nullable<System.DateTime> FECHAMONITOREO { get; set; }

        public Nullable<decimal> CODAUSENCIAREF { get; set; }

        public System.Nullable<System.DateTime> FECHATRANSCRIPCION { get; set; }
    }
}
