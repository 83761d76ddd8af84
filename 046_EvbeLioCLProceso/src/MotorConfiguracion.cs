namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Codigos de configuracion (Motor.LeerConfiguracion) que leen LiquidarRetroactivoPrc y LiquidarReliquidacionPrc.
    /// </summary>
    public enum MotorConfiguracion
    {
        LimiteDiferencia = 106,
        RangoMesesRetroactivoDefaultAtrasMaximo = 6506
    }
}
