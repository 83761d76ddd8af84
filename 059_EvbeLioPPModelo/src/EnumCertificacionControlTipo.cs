namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Define los tipos de control que se pueden gestionar en una consulta de certificación especificando el tipo de histora a la que pertenece el control
    /// </summary>
    public enum EnumCertificacionControlTipo
    {
        /// <summary>
        /// Control de historia laboral
        /// </summary>
        Laboral = 1,

        /// <summary>
        /// Control de historia salarial
        /// </summary>
        Salarial = 2,

        /// <summary>
        /// Control de historia consolidada
        /// </summary>
        CargarHistoriaConsolidada = 3,

        // 017 HistoriaLabConsolidadaPrc (control of the mass history management): code shown by no file, next free number
        ProcesoMasivo = 4
    }
}
