/*
 * Keys of one employee's link detail, with a position type and a non-nullable shift code.
 */
namespace EvbeLio.PP.Modelo
{
    public class VinculacionDetFiltroH
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string CODCARGOTIPO { get; set; }
        public decimal CODTURNO { get; set; }
    }
}
