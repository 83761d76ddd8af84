/*
 * A plain record whose three timestamps and minute count are nullable, so an unset value reads as
 * null rather than DateTime.MinValue or zero. The remaining fields are a decimal code and four
 * strings.
 */
using System;

namespace EvbeLio.HG.Modelo
{
   public class ProcesoContinuo_MH
    {
        public decimal CODPROCESOCONTINUO { get; set; }
        public string PROCESOCONTINUO { get; set; }
        public string ACTIVO { get; set; }
        public DateTime? FECHAULTIMAEJECUCION { get; set; }
        public DateTime? FECHAPROXIMAEJECUCION { get; set; }
        public decimal? MINUTOSPROXIMAEJECUCION { get; set; }
        public string ENSAMBLADO { get; set; }
        public string CLASE { get; set; }
        public DateTime? FECHAINIULTIMAEJECUCION { get; set; }
    }
}
