namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Codigos de configuracion (Motor.LeerConfiguracion) que lee LiquidarRetroactivoPrc; LiquidarReliquidacionPrc lee los mismos
    /// con su numero (6506 meses hacia atras, 106 limite de diferencia).
    /// </summary>
    public enum MotorConfiguracion
    {
        LimiteDiferencia = 106,
        RangoMesesRetroactivoDefaultAtrasMaximo = 6506
    }
}
