/*
 * Stores an occurrence characteristic by codes only, with no display names. The four properties
 * marked NotMapped are left out of Entity Framework's table mapping and carry extra values beside
 * the row: a mode string, bool checkbox values for the two vacancy strings, and the acting
 * employee's code.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.EO.Modelo
{
    public class CaracteristicaOcurrencia_MEO
    {
        public decimal CODCARACTERISTICAOCURRENCIA { get; set; }
        public decimal CODOCURRENCIA { get; set; }
        public string VACANTEDEFINITIVACONTINUIDAD { get; set; }
        public string VACANTETEMPORALPRORROGA { get; set; }
        /// <summary>
        /// Non-nullable, so a new instance reports DateTime.MinValue until a caller sets it.
        /// </summary>
        public DateTime FECHAINICIAL { get; set; }
        public DateTime? FECHAFINAL { get; set; }
        public DateTime? FECHAACTUALIZACION { get; set; }
        public decimal CODEMPLEADOTITULAR { get; set; }
        public decimal CODEMPLEADOREFERENCIA { get; set; }
        public decimal NUMVINCULACIONENCARGADA { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal CODMOTIVOOCURRENCIA { get; set; }

        [NotMapped]
        public string Modo { get; set; }
        [NotMapped]
        public bool VACANTEDEFINITIVACONTINUIDADCHECK { get; set; }
        [NotMapped]
        public bool VACANTETEMPORALPRORROGACHECK { get; set; }
        [NotMapped]
        public decimal CODEMPLEADOENCARGADO { get; set; }
    }
}
