namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Codigos de configuracion (Motor.LeerConfiguracion) que lee LiquidarRetroactivoPrc: AgruparValoresTablaTemporal ("S"/"N")
    /// agrupa los valores antes de guardarlos en la tabla temporal.
    /// </summary>
    public enum MotorConfiguracionPsg
    {
        AgruparValoresTablaTemporal = 9463
    }
}
