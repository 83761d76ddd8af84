/*
 * Plain data holder for three strings: the alias code and its CodEntrada and CodSalida pair.
 */
namespace EvbeLio.Rpt.CL
{
    public class InfoContableAlias_M
    {
        #region Atributos
        public string CodInfoContableAlias { get; set; }
        public string CodEntrada { get; set; }
        public string CodSalida { get; set; }
        #endregion
    }
}
