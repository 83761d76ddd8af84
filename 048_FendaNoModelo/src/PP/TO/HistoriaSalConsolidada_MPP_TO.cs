/*
 * Holds one consolidated salary-history row: an employee, entity and link, a required date range,
 * a grade, a concept's code, name and value, base pay, type fields, state, and audit fields. Four
 * extra members exist only in memory.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class HistoriaSalConsolidada_MPP_TO
    {
        public decimal CODHISTORIASALCONSOLIDADA { get; set; }

        public decimal CODENTIDAD { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public string GRADO { get; set; }

        public string CODCONCEPTO { get; set; }

        public string CONCEPTO { get; set; }

        public decimal VALOR { get; set; }

        public decimal BASICO { get; set; }

        public string TIPOCONCEPTO { get; set; }

        public string TIPO { get; set; }

        public decimal CODESTADOHISTORIASAL { get; set; }

        public string USUARIOCREACION { get; set; }

        public string CODCONEXIONCREACION { get; set; }

        public string USUARIOMODIFICACION { get; set; }

        public string CODCONEXIONMODIFICACION { get; set; }

        /// <summary>
        /// Creation and modification dates are nullable here, while the consolidated labor row
        /// makes them required.
        /// </summary>
        public DateTime? FECHACREACION { get; set; }

        public DateTime? FECHAMODIFICACION { get; set; }

        /// <summary>
        /// These NotMapped members are not stored. The ORIGINAL fields have the same types as
        /// FECHAINI, FECHAFIN and VALOR, so they can hold those values alongside edited ones.
        /// </summary>
        [NotMapped]
        public int EXTENDIDO { get; set; }

        [NotMapped]
        public DateTime FECHAINIORIGINAL { get; set; }

        [NotMapped]
        public DateTime FECHAFINORIGINAL { get; set; }

        [NotMapped]
        public decimal VALORORIGINAL { get; set; }
    }
}
