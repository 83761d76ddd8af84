/*
 * Filter with a link number, a calendar code and a non-working date given as a string.
 */
namespace EvbeLio.PP.Modelo
{
    public class VinculacionFiltroH
    {
        public decimal? CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public string FECHANOHABIL { get; set; }
    }
}
