namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Estado de la validación de información del empleado (CodDepuracionEstadoEmp) mientras la edita;
    /// 4 y 5 (reportada) están en EnumDepuracionEstadoEmpleado.
    /// </summary>
    public enum EnumDepuracionEstadoEmp
    {
        EnEdicion = 1,
    }
}
