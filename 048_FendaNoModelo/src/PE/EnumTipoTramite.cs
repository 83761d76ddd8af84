namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// No member has 4. Ajuste is 5 here but 3 in EnumTipoTramiteEscalamiento.
    /// </summary>
    public enum EnumTipoTramite
    {
        /// <summary>
        /// Cuando el tramite es normal
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Cuando el tramite es un Fallo
        /// </summary>
        Fallo = 2,

        /// <summary>
        /// Cuando el tramite es una Sancion por Mora
        /// </summary>
        SancionMora = 3,

        /// <summary>
        /// Cuando el tramite es el de Fallo - Valor Ajuste Anualidad
        /// </summary>
        Ajuste = 5,

        /// <summary>
        /// Tramite de radicación (TO PrestacionEconomicaPrc): code shown by no file, the free number 4
        /// </summary>
        Radicacion = 4
    }
}
