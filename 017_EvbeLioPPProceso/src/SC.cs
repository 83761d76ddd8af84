namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Objetos de seguridad de la certificación que CertificacionPrc pide a Motor.Seguridad (el nombre es el objeto).
    /// </summary>
    public static class SC
    {
        public const string GestionarCertificado = "GestionarCertificado";
        public const string GestionarCertificadoLaboral = "GestionarCertificadoLaboral";
        public const string GestionarCertificadoSalarial = "GestionarCertificadoSalarial";
    }
}
