/*
 * Pairs a prestación code with two string fields, ACTONOTIFESTADO and ACTOFLUJO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioActoDTO
    {
        /// <summary>
        /// Key with Column Order 1 makes CODPRESTACION the first key column for data-annotation
        /// mappers.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public decimal CODPRESTACION { get; set; }
        public string ACTONOTIFESTADO { get; set; }
        public string ACTOFLUJO { get; set; }
    }
}
