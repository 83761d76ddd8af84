/*
 * Holds, for one benefit type and procedure type pair, string switches for the liquidation,
 * response and act stages, each with a nullable start date, plus a separate ONTIEMPOS switch.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
    public class PresOTOnOffCtrl_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string ONLIQUIDACION { get; set; }
        public string ONRESPUESTA { get; set; }
        public string ONACTO { get; set; }
        /// <summary>
        /// The DESDE dates are nullable, so a switch may be present without a start date.
        /// </summary>
        public DateTime? ONLIQUIDACIONDESDE { get; set; }
        public DateTime? ONRESPUESTADESDE { get; set; }
        public DateTime? ONACTODESDE { get; set; }
        public string ONTIEMPOS { get; set; }
    }
}
