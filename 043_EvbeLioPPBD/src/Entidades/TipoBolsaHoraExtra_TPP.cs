/*
 * Type row with a code, a name and an integer OPCION.
 */
namespace EvbeLio.PP.BD.Entidades {
    public class TipoBolsaHoraExtra_TPP {
        public int CODTIPOHORA { get; set; }
        public string TIPOHORA { get; set; }
        public int OPCION { get; set; }
    }
}
