namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador que contiene los tipos de novedad de acrecimiento que se puede seleccionar
    /// </summary>
    public enum EnumNovedadAcrecimientoTipo
    {
        /// <summary>
        /// Numbered from 1; 0 is not a valid novelty type.
        /// </summary>
        Normal = 1,
        Futuro = 2,
        Retroactivo = 3
    }
}
