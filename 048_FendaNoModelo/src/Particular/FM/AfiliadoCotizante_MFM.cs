/*
 * Flat record for a contributing affiliate. It groups company and cost-centre location codes,
 * identity and name fields, appointment and possession data, GRADO, the severance and pension
 * regime fields, and the linkage identifiers CODVINCULACIONNOVEDAD and NUMVINCULACION. Department
 * codes are decimals, but the matching city codes are strings. Comparing or joining a city against
 * a decimal department value therefore needs a conversion.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    public class AfiliadoCotizante_MFM
    {
        /// <summary>
        /// Has no initializer, so it defaults to 0 until it is populated.
        /// </summary>
        public decimal SECUENCIA { get; set; } // PK
        public string CODCIUDADEMPRESA { get; set; }
        public decimal CODDEPARTAMENTOCC { get; set; }
        public string CODCIUDADCC { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// These document and name fields are declared nullable. The null! initializer only sets
        /// their starting value to null.
        /// </summary>
        public string? CODTIPODOCUMENTO { get; set; } = null!;
        public string? NUMDOCUMENTO { get; set; } = null!;
        public string? NOMBRE1 { get; set; } = null!;
        public string? NOMBRE2 { get; set; } = null!;
        public string? APELLIDO1 { get; set; } = null!;
        public string? APELLIDO2 { get; set; } = null!;
        public string? CODNIVELCONTRATACION { get; set; } = null!;
        public string? CODCARGOCLASE { get; set; } = null!;
        /// <summary>
        /// Non-nullable dates such as this one, FECHACREACION and FECHAINGRESOEMPRESA read
        /// DateTime.MinValue when they are never set. NOMBRAMIENTOFECHA, POSESIONFECHA and FECHAINI
        /// are nullable and stay null instead.
        /// </summary>
        public DateTime FECHANACIMIENTO { get; set; }
        public string SEXO { get; set; }
        public string CODESTADOCIVIL { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string GRADO { get; set; }
        public string REGIMENCESANTIAS { get; set; }
        /// <summary>
        /// CESANTIASPAGADAS and REGIMENPENSIONES are nullable decimals that start as null.
        /// REGIMENCESANTIAS and CONPASIVO are plain strings.
        /// </summary>
        public decimal? CESANTIASPAGADAS { get; set; }
        public string CONPASIVO { get; set; }
        public decimal? REGIMENPENSIONES { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODDEPARTAMENTOEMPRESA { get; set; }
    }
}
