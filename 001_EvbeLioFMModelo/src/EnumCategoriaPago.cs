namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Values start at 1, so a default 0 matches no category.
    /// </summary>
    public enum EnumCategoriaPago
    {
        /// <summary>
        /// Corresponde a los pensionados 
        /// </summary>
        Pensionados = 1,
        
        Embargos =2,
        Cooperativas=3
    }
}
