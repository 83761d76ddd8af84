namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Estado final del empleado al reportar su validación de depuración (DepuracionEmpleadoPrc);
    /// las pantallas tratan 4 y 5 como información ya reportada.
    /// </summary>
    public enum EnumDepuracionEstadoEmpleado
    {
        Reportado_Con_Novedades = 4,
        Reportado_Sin_Novedades = 5
    }
}
