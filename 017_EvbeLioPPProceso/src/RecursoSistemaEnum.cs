namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Códigos de configuración (Motor.LeerConfiguracion) que lee ImportarColsanitasPrepagadaPrc.
    /// Ningún archivo muestra sus números: van los siguientes libres tras los que el código usa
    /// (9481), por confirmar.
    /// </summary>
    public enum RecursoSistemaEnum : long
    {
        CostoBeneficioIva = 9482,
        CantiLineaColsanitasPrepagada = 9483
    }
}
