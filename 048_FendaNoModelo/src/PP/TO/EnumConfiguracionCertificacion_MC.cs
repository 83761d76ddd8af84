namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Certification settings the TO CertificacionPrc reads by name (ToString() is the setting key).
    /// </summary>
    public enum EnumConfiguracionCertificacion_MC
    {
        CERTMULTASIG
    }
}
