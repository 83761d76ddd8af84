namespace EvbeLio.FM.Modelo
{
    public enum EnumEstadoEnCronograma
    {
        /// <summary>
        /// SinAsignar is 0, so an unset field already reads as unassigned.
        /// </summary>
        SinAsignar = 0, 
        Asignado = 1, 
        Reportado = 2
    }
}
