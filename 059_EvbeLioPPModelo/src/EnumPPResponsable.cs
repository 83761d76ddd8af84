namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador que contiene los tipos de responsable
    /// </summary>
    public enum EnumPPResponsable
    {
        /// <summary>
        /// Numbered from 1; 0 names no responsible party.
        /// </summary>
        Docente = 1,
        SE = 2,
        GALBEDEX = 3
    }
}
