namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Codigos de configuracion que lee CargoDependenciaUC, los mismos que leen por numero EstructurasUC, EstructuraController
    /// y CargoPrc para las mismas reglas: Configuracion_TH (LeerConfiguracion), la principal (16) y la de seguridad (5).
    /// </summary>
    public enum enumParametrosConfiguracion
    {
        UsarCargosXDependencia = 1232,
        EstructuraOcurrenciaCargo = 6020,
        CodigosCargosDocentes = 6024,
        CodigosCargosAdministrativos = 6025,
        EOEstadosSoloLecturaOcurrencia = 6028,
        RestriccionTablaDependenciaVsCargo = 16,
        AprobadoPermitirExceder = 5
    }
}
