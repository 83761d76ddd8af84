/*
 * Collects the setting codes as string constants. The lookup key is the string value, not the
 * member name, so renaming a member alone points at no new setting. Because these are const, their
 * values are compiled into every caller, and changing a value takes effect only when those callers
 * are rebuilt. ClasesGeneralesPrc.Configuracion returns the caller's default when a setting is not
 * found.
 */
namespace EvbeLio.VT.Proceso
{
    /// <summary>
    /// Codes of the travel-allowance (viáticos) settings that the screens read through ClasesGeneralesPrc.Configuracion.
    /// Each code is the setting's own name, looked up in CONFIGURACION2_TH (the settings table keyed by text).
    /// </summary>
    public static class Config
    {
        public const string ClaseRubroCertificadoPresupuestal = "ClaseRubroCertificadoPresupuestal";
        public const string ConsecutivoOtroObjetoGasto = "ConsecutivoOtroObjetoGasto";
        public const string ConsecutivoTipoRubroCDP = "ConsecutivoTipoRubroCDP";
        public const string ConsultarTipoRubroNavegadorViaticos = "ConsultarTipoRubroNavegadorViaticos";
        public const string EditarHistorico = "EditarHistorico";
        public const string FuncionalidadAdicionalGastosReconocidosActivo = "FuncionalidadAdicionalGastosReconocidosActivo";
        public const string GestionarDatosTrabajador = "GestionarDatosTrabajador";
        public const string GestionarNumeroMemorandoSolViajNavegadorEmpleado = "GestionarNumeroMemorandoSolViajNavegadorEmpleado";
        /// <summary>
        /// Read by ValidarDependenciaXTipo with default "1" and converted with Convert.ToDecimal,
        /// so its stored value must be numeric or that check throws before querying.
        /// </summary>
        public const string IdTipoDependenciaPrincipal = "IdTipoDependenciaPrincipal";
        public const string InformacionEmpleadoViaticoActivo = "InformacionEmpleadoViaticoActivo";
        public const string ObjetoGastoOtro = "ObjetoGastoOtro";
        public const string RubroHonorarios = "RubroHonorarios";
        public const string SolicitudesMismoDia = "SolicitudesMismoDia";
        public const string SolicitudesValorViaticoCero = "SolicitudesValorViaticoCero";
        public const string TipoRubroViaticoActivo = "TipoRubroViaticoActivo";
        public const string VTSolicitudPiden = "VTSolicitudPiden";
        public const string ValorInicialObjetoGastoSolicitud = "ValorInicialObjetoGastoSolicitud";
        public const string ValorPorDefectoObjetoGasto = "ValorPorDefectoObjetoGasto";
        public const string ValorViatico = "ValorViatico";
        public const string VerInfoEmpVTSolicitud = "VerInfoEmpVTSolicitud";
        public const string VerReintegroEmpresa = "VerReintegroEmpresa";
        public const string VerReintegroLegalizacion = "VerReintegroLegalizacion";
        public const string ViaticoGastoPregunta = "ViaticoGastoPregunta";
        public const string ViaticoMemoPregunta = "ViaticoMemoPregunta";
        public const string ViaticosMostrarDatosGastoAsignado = "ViaticosMostrarDatosGastoAsignado";
        public const string ViaticosObjetoGasto = "ViaticosObjetoGasto";
        public const string ViaticosObjetoGasto2 = "ViaticosObjetoGasto2";
        public const string ViaticosSolicitudViaticoFltModificarSolicitarAdicionSoloSolicitudEnProceso = "ViaticosSolicitudViaticoFltModificarSolicitarAdicionSoloSolicitudEnProceso";
        public const string VlrDiaIgualVlrTotal = "VlrDiaIgualVlrTotal";
    }
}
