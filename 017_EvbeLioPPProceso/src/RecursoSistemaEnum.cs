namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Códigos de configuración (Motor.LeerConfiguracion) que lee ImportarColsanitasPrepagadaPrc.
    /// Ningún archivo muestra sus números: van los siguientes libres tras los que el código usa
    /// (9450), por confirmar.
    /// </summary>
    public enum RecursoSistemaEnum : long
    {
        CostoBeneficioIva = 9451,
        CantiLineaColsanitasPrepagada = 9452
    }
}
