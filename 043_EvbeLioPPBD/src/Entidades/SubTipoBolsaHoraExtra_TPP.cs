/*
 * Subtype row that refers to its parent type through CODTIPOHORA.
 */
namespace EvbeLio.PP.BD.Entidades {
    public class SubTipoBolsaHoraExtra_TPP {
        public int CODSUBTIPOHORA { get; set; }
        public int CODTIPOHORA { get; set; }
        public string SUBTIPOHORA { get; set; }
    }
}
