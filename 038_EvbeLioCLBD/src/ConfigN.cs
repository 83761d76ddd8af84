namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Codigos de configuracion (Configuracion_TH) de la liquidacion que LiquidarProcesoUC lee con Motor.LeerConfiguracion:
    /// "S" liquida en un hilo del propio proceso (LiquidadorPrc), cualquier otro valor encola la liquidacion (ProcesoEstado LQ).
    /// Codigos supuestos (ningun archivo los muestra): dos libres tras los que el codigo y los demas supuestos usan (hasta 9462).
    /// </summary>
    public static class ConfigN
    {
        public const int CL_LiquidarEmpleados_usar_UtilProcesosCortosColas = 9470;
        public const int CL_LiquidarNominas_usar_UtilProcesosCortosColas = 9471;
    }
}
