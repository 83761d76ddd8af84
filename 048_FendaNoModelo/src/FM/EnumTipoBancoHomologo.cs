namespace FendaNo.Modelo.FM
{
    using System;

    /// <summary>
    /// Enum con los tipos de banco homologo
    /// </summary>
    public enum EnumTipoBancoHomologo
    {
        /// <summary>
        /// Only two banks; any other stored number has no name here.
        /// </summary>
        BancoBBVA = 1,
        BancoAgrario = 2
    }
}
