/*
 * Two shapes of attribute data: EvaCalAtributo_MED is an upper-case record with texts, a date
 * range, a weight and ratings for one CODATRIBUTO, and AtributoCalificacion is a code and name
 * pair with two rating strings.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaCalAtributo_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }

        public decimal SECUENCIA { get; set; }
        public decimal CODATRIBUTO { get; set; }
        public decimal CODATRIBUTOTIPO { get; set; }
        public string CALIFICACIONCUALITATIVA1 { get; set; }
        public string CALIFICACIONCUALITATIVA2 { get; set; }
        public string OBJETIVOS { get; set; }
        public string COMPROMISOS { get; set; }
        public string INDICADOR { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? PESO { get; set; }
        /// <summary>
        /// APLICA is non-nullable, unlike PESO and the rating fields, so it always holds a number
        /// and defaults to 0.
        /// </summary>
        public decimal APLICA { get; set; }
        public decimal? CALIFICACIONPROGRAMADA1 { get; set; }
        public decimal? CALIFICACIONPROGRAMADA2 { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal? CALIFICACION1 { get; set; }
    }

    /// <summary>
    /// Ratings here are strings, unlike the decimal ratings in EvaCalAtributo_MED, so any number
    /// must be formatted as text by whoever fills this type.
    /// </summary>
    public class AtributoCalificacion
    {
        public decimal CodAtributo { get; set; }
        public string Atributo { get; set; }
        public string Calificacion1 { get; set; }
        public string Calificacion2 { get; set; }
    }
}
