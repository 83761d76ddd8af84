namespace FendaNo.Modelo.PE.PEParticular
{
    /// <summary>
    /// Tipo de usuario para acceso a usuarios externos
    /// </summary>
    public enum EnumTipoUsuarioExterno_TO
    {
        /// <summary>
        /// Same name and values as the HG.TO enum; qualify the namespace when both are in scope.
        /// </summary>
        Beneficiario = 1,
        Apoderado = 2
    }
}
