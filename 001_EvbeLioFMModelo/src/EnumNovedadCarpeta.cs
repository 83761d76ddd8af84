namespace EvbeLio.FM.Modelo
{
    public enum EnumNovedadCarpeta
    {
        /// <summary>
        /// Single member at 0, so an unset value selects it.
        /// </summary>
        Docente = 0

    }
}
