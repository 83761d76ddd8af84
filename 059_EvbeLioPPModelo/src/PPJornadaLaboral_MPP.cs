/*
 * JornadaLaboral_MPP holds one workday row: a name, an hour count, a state, a date range, creation
 * and modification dates, and the position-type, time-measure and workday-type codes.
 * JornadaLaboralFiltro repeats the mapped fields with nullable value types and keeps only
 * CARGOTIPO of the text fields. It adds OcultarCarceles, which has no counterpart in
 * JornadaLaboral_MPP.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class JornadaLaboral_MPP
    {
        public decimal CODJORNADALABORAL { get; set; }

        public string JORNADALABORAL { get; set; }

        public string CODCARGOTIPO { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal HORAS { get; set; }

        public string ESTADO { get; set; }

        /// <summary>
        /// FECHACREACION and FECHAMODIFICACION are not nullable here, unlike in CargoMatriz_MPP, so
        /// an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime FECHACREACION { get; set; }

        public DateTime FECHAMODIFICACION { get; set; }

        /// <summary>
        /// CARGOTIPO, MEDIDATIEMPOPH and TIPOJORNADA are [NotMapped], so they are neither loaded
        /// nor saved with the row.
        /// </summary>
        [NotMapped]
        public string CARGOTIPO { get; set; }

        public decimal CODMEDIDATIEMPOPH { get; set; }

        [NotMapped]
        public string MEDIDATIEMPOPH { get; set; }

        public decimal CODTIPOJORNADA { get; set; }

        [NotMapped]
        public string TIPOJORNADA { get; set; }
    }

    public class JornadaLaboralFiltro
    {
        public decimal? CODJORNADALABORAL { get; set; }

        public string JORNADALABORAL { get; set; }

        public string CODCARGOTIPO { get; set; }

        public DateTime? FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal? HORAS { get; set; }

        public string ESTADO { get; set; }

        public DateTime? FECHACREACION { get; set; }

        public DateTime? FECHAMODIFICACION { get; set; }

        public string CARGOTIPO { get; set; }

        public decimal? CODMEDIDATIEMPOPH { get; set; }

        public decimal? CODTIPOJORNADA { get; set; }

        /// <summary>
        /// OcultarCarceles is a string, not a bool, so any meaning of its values is set by the code
        /// that reads it.
        /// </summary>
        public string OcultarCarceles { get; set; }
    }
}
