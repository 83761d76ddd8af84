/*
 * Plain data holder with four text properties, CodNomina, Fuente, RegistroPresupuestal and
 * Posicion, and two decimal amounts, Valor and SaldoPorDistribuir.
 */
namespace EvbeLio.Rpt.CL
{
    public class DistribucionPresupuesto_M
    {
        #region Atributos
        public string CodNomina { get; set; }
        public string Fuente { get; set; }
        public string RegistroPresupuestal { get; set; }
        public string Posicion { get; set; }
        public decimal Valor { get; set; }
        public decimal SaldoPorDistribuir { get; set; }
        #endregion
    }
}
