namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enumerador de tipos de bolsa de horas extra.
    /// </summary>
    public enum EnumTipoBolsaHoraExtra
    {
        /// <summary>
        /// Numbered from 1; 0 names no pool type.
        /// </summary>
        BolsaDeHoras = 1,
        SituacionesAdministrativas = 2,
        Proyectos = 3
    }
}
