namespace EvbeLio.HG.Modelo
{
    /// <summary>
    /// Quién entra como usuario externo: el empleado, o el pensionado cuando la configuración 6425 es "S".
    /// </summary>
    public enum EnumTipoEntidadUsuarioExterno
    {
        Empleado,
        Pensionado
    }
}
