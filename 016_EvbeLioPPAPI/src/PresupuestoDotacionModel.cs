/*
 * Budget header with a decimal code, a name and a DateTime start and end.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class PresupuestoDotacionModel
    {
        public decimal CODPRESUPUESTO { get; set; }
        public string PRESUPUESTO { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an absent value becomes DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
    }
}
