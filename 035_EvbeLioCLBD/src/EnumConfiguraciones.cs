namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Codigos de configuracion (Motor.LeerConfiguracion) que lee NovOcasionalBD.
    /// SituacionesLaboralesStrLoadData guarda la lista, separada por comas, de las situaciones laborales que se cruzan con las novedades.
    /// </summary>
    public enum EnumConfiguraciones
    {
        SituacionesLaboralesStrLoadData = 9451
    }
}
