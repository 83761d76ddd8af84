namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Role objects the TO CertificacionPrc looks handlers up by (ToString() is the object name).
    /// </summary>
    public enum EnumRolObjeto_MC
    {
        GestionarCertificadoLaboral,
        GestionarCertificadoSalarial
    }
}
