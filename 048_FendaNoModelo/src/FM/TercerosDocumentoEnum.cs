namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Indica el tipo de insumo del proceso de terceros
    /// </summary>
    public enum TercerosDocumentoEnum : int
    {
        /// <summary>
        /// Two input kinds; int is already the default underlying type.
        /// </summary>
        CertificacionBancaria = 1,
        OrdenJudicial = 2
    }
}
