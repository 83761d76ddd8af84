namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Enum con los tipos de persona para las certificaciones en el filtro
    /// </summary>
    public enum EnumTipoPersonaFiltroCertIngRet
    {
        /// <summary>
        /// Filter codes run 1 to 4; 0, the default, is not a member.
        /// </summary>
        Docente = 1,
        Pensionado = 2,
        Representante = 3,
        BeneficiarioSED =4
    }
}
