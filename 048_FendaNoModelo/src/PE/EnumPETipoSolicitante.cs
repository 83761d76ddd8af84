namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Requester kinds 1 to 4; 0, the default, matches none of them.
    /// </summary>
    public enum EnumPETipoSolicitante
    {
        /// <summary>
        /// Afiliado o cotizante
        /// </summary>
        Afiliado = 1,

        /// <summary>
        /// Familiar
        /// </summary>
        Familiar = 2,

        /// <summary>
        /// Tercero
        /// </summary>
        Tercero = 3,

        /// <summary>
        /// Beneficiario
        /// </summary>
        Beneficiario = 4
    }
}
