/*
 * Holds two types. CentroCostoSecundario_MPP is one cost-center share for a link number, with a
 * percentage and a date range. CentroCosto_MPP pairs a cost-center code with its name.
 */
using EvbeLio.GE.Modelo;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class CentroCostoSecundario_MPP
    {
        public decimal NUMVINCULACION { get; set; }

        public string CODCENTROCOSTO { get; set; }

        public decimal PORCENTAJE { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        /// <summary>
        /// Modo is [NotMapped], so it is never read from or written to the table and exists only in
        /// memory.
        /// </summary>
        [NotMapped]
        public string Modo { get; set; }
    }

    public class CentroCosto_MPP
    {
        /// <summary>
        /// Reporta la informacion relacionado al centro de costo
        /// </summary>
        public System.String CODCENTROCOSTO { get; set; }

        public System.String CENTROCOSTO { get; set; }
    }
}
