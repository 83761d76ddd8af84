/*
 * Consolidated salary history row: one concept value per employee, link and date range, with audit
 * fields and four unmapped working values.
 */
using System;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class HistoriaSalConsolidada_MPP
    {
        public decimal CODHISTORIASALCONSOLIDADA { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// Both dates are required here, unlike in HistoriaSalarial_MPP, where they are nullable.
        /// </summary>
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
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }

        /// <summary>
        /// EXTENDIDO and the three ORIGINAL values are NotMapped, so they are never saved and exist
        /// only while the object is in memory. They are 0 and DateTime.MinValue until set.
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
