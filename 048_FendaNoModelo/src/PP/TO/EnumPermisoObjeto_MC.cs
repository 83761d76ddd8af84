namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Permission on a role object as the TO processes (CertificacionPrc, PensionadoConsultaPrc) pass it by name:
    /// "U", the use permission (the EvbeLio twin passes "U" as CC.Usar).
    /// </summary>
    public enum EnumPermisoObjeto_MC
    {
        U
    }
}
