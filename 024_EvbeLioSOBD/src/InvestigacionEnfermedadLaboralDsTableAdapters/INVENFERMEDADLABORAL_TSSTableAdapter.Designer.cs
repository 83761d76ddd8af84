#pragma warning disable 1591

namespace EvbeLio.SO.BD.InvestigacionEnfermedadLaboralDsTableAdapters {
    
    
    public class INVENFERMEDADLABORAL_TSSTableAdapter {
        public INVENFERMEDADLABORAL_TSSTableAdapter() {
        }
    }
}

#pragma warning restore 1591
