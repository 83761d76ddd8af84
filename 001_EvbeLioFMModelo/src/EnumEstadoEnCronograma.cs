namespace EvbeLio.FM.Modelo
{
    public enum EnumEstadoEnCronograma
    {
        /// <summary>
        /// SinAsignar is 0, so an unset field already reads as unassigned.
        /// </summary>
        SinAsignar = 0, 
        Asignado = 1, 
        Reportado = 2,
        /// <summary>
        /// Letters stored by name (ToString) in ESTADOENCRONOGRAMA; their own numbers keep the names apart.
        /// </summary>
        A = 3,
        R = 4
    }
}
