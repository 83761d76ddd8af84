/*
 * A plain pair of a decimal code and a text value, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class TipoTramiteEscalamiento_MTH
    {
        public decimal CODTIPOTRAMITEESC { get; set; }
        public string TIPOTRAMITE { get; set; }
    }
}
