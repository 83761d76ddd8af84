/*
 * Records one reversal of a prestacion: its observation, the state, the user, the module and when
 * it happened.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionReverso_MPE
    {
        public decimal CODREVERSO { get; set; }
        public decimal CODPRESTACION { get; set; }       
        public string OBSERVACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        /// <summary>
        /// FECHAREVERSION is a non-nullable DateTime, so it reads DateTime.MinValue until it is
        /// set.
        /// </summary>
        public DateTime FECHAREVERSION { get; set; }
        public string USUARIOREVERSO { get; set; }
        public string MODULO { get; set; }
        public decimal ESTADOOBS { get; set; }
    }
}
