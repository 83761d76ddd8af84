namespace EvbeLio.FM.Modelo
{
    public enum EnumNovedadCarpeta
    {
        /// <summary>
        /// Single member at 0, so an unset value selects it.
        /// </summary>
        Docente = 0,
        // soportes de una novedad que el empleado adjunta en el EL (NovedadBaseController)
        Soportes = 1

    }
}
