namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Enum con los tipos de contexto para las certificaciones
    /// </summary>
    public enum EnumTipoContextoCertIngRet
    {
        /// <summary>
        /// Two contexts, 1 and 2; a default 0 maps to neither.
        /// </summary>
        NominaPensionado = 1,
        SED = 2,
        Entidad = 3
    }
}
