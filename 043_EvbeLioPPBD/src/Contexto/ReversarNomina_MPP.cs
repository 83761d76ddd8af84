/*
 * A plain property bag for one payroll-reversal row; the reversal, pensioner and linkage codes are
 * required, while benefit, review state, employee and date are nullable.
 */
using System;

namespace EvbeLio.PP.BD.Contexto
{
    public class ReversarNomina_MPP
    {
        public decimal CODREVERSONOMINA { get; set; }
        public decimal CODIGOPENSIONADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal? CODPRESTACION  { get; set; }
        public string OBSERVACION { get; set; }
        public string IDMM { get; set; }
        public DateTime? FECHAREVERSION { get; set; }
        public decimal? ESTADOREVISION { get; set; }
        public decimal? CODEMPLEADO { get; set; }
    }
}
