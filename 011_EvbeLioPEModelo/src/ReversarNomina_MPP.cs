/*
 * Records a nomina reversal for a pensioner and a prestacion, with its vinculacion, observation,
 * date, review state, employee, module and user.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class ReversarNomina_MPP
    {
        public decimal CODREVERSONOMINA { get; set; }
        public decimal CODIGOPENSIONADO { get; set; }       
        public decimal NUMVINCULACION { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }       
        public string IDMM { get; set; }
        /// <summary>
        /// FECHAREVERSION is non-nullable and reads DateTime.MinValue when unset.
        /// </summary>
        public DateTime FECHAREVERSION { get; set; }
        public decimal ESTADOREVISION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string MODULO { get; set; }        
        public string USUARIOREVERSO { get; set; }
    }
}
