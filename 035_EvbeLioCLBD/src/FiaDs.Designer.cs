namespace EvbeLio.CL.BD {
    public partial class FiaDs {
        public delegate void FIATOTALICBF_TCLRowChangeEventHandler(object sender, FIATOTALICBF_TCLRowChangeEvent e);
        public delegate void FIATOTALMEN_TCLRowChangeEventHandler(object sender, FIATOTALMEN_TCLRowChangeEvent e);
        public delegate void FIATOTAL_TCLRowChangeEventHandler(object sender, FIATOTAL_TCLRowChangeEvent e);
        public delegate void FIA_TCLRowChangeEventHandler(object sender, FIA_TCLRowChangeEvent e);
        public delegate void FiaAfiliacionModo_TCLRowChangeEventHandler(object sender, FiaAfiliacionModo_TCLRowChangeEvent e);
        public delegate void FiaDet_TCLRowChangeEventHandler(object sender, FiaDet_TCLRowChangeEvent e);
        public delegate void FiaTotalAfp_TCLRowChangeEventHandler(object sender, FiaTotalAfp_TCLRowChangeEvent e);
        public delegate void FiaTotalEps_TCLRowChangeEventHandler(object sender, FiaTotalEps_TCLRowChangeEvent e);
        public delegate void FiaTotalSena_TCLRowChangeEventHandler(object sender, FiaTotalSena_TCLRowChangeEvent e);
        public delegate void FondoEmpresaRowChangeEventHandler(object sender, FondoEmpresaRowChangeEvent e);
        public delegate void FondoxEmpleado_TPPRowChangeEventHandler(object sender, FondoxEmpleado_TPPRowChangeEvent e);
        public delegate void GrupoRiesgo_TPPRowChangeEventHandler(object sender, GrupoRiesgo_TPPRowChangeEvent e);
        public delegate void ModoTipoRowChangeEventHandler(object sender, ModoTipoRowChangeEvent e);
        public delegate void SecuenciaFormularioRowChangeEventHandler(object sender, SecuenciaFormularioRowChangeEvent e);
        public delegate void VariableEsquema_TCLRowChangeEventHandler(object sender, VariableEsquema_TCLRowChangeEvent e);
    }
}
