namespace EvbeLio.EL
{
    /// <summary>
    /// Access reason of an external user (USUARIO_TH CODMOTIVOACCESO, Session["MovitoAcceso"]): picks the menu and the
    /// authorised actions. Codes 1, 3, 4, 5 and 6 are those of FendaNo.Modelo.HG.TO.EnumMotivoAcceso_TO; the code
    /// holds no value for Mora, PrestPensionados and MedicoL, so they take the next codes in the order they are named.
    /// </summary>
    public enum EnumMotivoAcceso
    {
        Prestacion = 1,

        SolicitudCertificacion = 3,

        Pension = 4,

        Auxilio = 5,

        Bonos = 6,

        Mora = 7,

        PrestPensionados = 8,

        MedicoL = 9,
    }
}
