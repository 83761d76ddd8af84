namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Codigos de configuracion (Motor.LeerConfiguracion) que lee VacacionesDerechoPrc.
    /// IncrementarVacaciones ("S"/"N"): con "S" la fecha de retorno es el dia habil siguiente al fin de las vacaciones.
    /// </summary>
    public enum OpParametros
    {
        IncrementarVacaciones = 9453
    }
}
