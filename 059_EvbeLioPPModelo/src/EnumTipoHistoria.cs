namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador para los tipos de historia
    /// </summary>
    public enum EnumTipoHistoria
    {
        /// <summary>
        /// Implicit values 0 and 1, unlike Laboral 1 and Salarial 2 in
        /// EnumCertificacionControlTipo.
        /// </summary>
        Laboral,
        Salarial,
        // names under which 054's certification screens read these same kinds
        LAB = Laboral,
        SAL = Salarial,
        HistoriaLaboral = Laboral,
        HistoriaSalarial = Salarial,
        // names under which 055's certification screens read them
        HisLaboral = Laboral,
        HisSalarial = Salarial,
        LABORAL = Laboral,
        SALARIAL = Salarial
    }
}
