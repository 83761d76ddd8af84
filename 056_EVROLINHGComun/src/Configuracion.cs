namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Configuration codes that CorreoPrc reads with Motor.LeerConfiguracion/LeerConfiguracionPrincipal. No file gives
    /// their numbers: these are guesses outside the codes enumConfiguracion lists, so until they are checked each read
    /// falls back to the default the caller passes.
    /// </summary>
    public enum Configuracion
    {
        CorreoSmtpRequiereAutentificacion = 9480,
        CorreoSmtpUtilizarModuloHumanoEnLinea = 9481
    }
}
