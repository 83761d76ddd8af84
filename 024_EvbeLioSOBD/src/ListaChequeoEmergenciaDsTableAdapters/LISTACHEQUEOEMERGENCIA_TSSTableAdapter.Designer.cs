#pragma warning disable 1591

namespace EvbeLio.SO.BD.ListaChequeoEmergenciaDsTableAdapters {
    
    
    public class LISTACHEQUEOEMERGENCIA_TSSTableAdapter {
        public LISTACHEQUEOEMERGENCIA_TSSTableAdapter() {
        }
    }
}

#pragma warning restore 1591
