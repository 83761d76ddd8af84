/*
 * A plain record of a decimal code and two strings, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
    public class ModuloEscalamiento_MTH
    {
        public decimal CODMODULOESC { get; set; }
        public string MODULO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
