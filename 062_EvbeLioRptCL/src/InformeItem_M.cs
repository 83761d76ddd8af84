/*
 * Plain data holder with a DateTime FechaNomina, six string fields from CuentaMayor through
 * AplicaRegPre, and a decimal Valor; it does no validation or computation.
 */
using System;

namespace EvbeLio.Rpt.CL
{
    public class InformeItem_M
    {
        #region Atributos
        public DateTime FechaNomina { get; set; }
    public string CuentaMayor { get; set; }
        public string TipoCuenta { get; set; }
        public string CodEmpTer { get; set; }
        public string DescripcionTrx { get; set; }
        public string PosPre { get; set; }
        public string AplicaRegPre { get; set; }
        public decimal Valor { get; set; }
        #endregion
    }
}
