namespace FendaNo.BD
{
    /// <summary>
    /// States of the notifications of a pension act (ActoNotifPension_MPE.CODESTADO). No file gives the number:
    /// guessed code, to check.
    /// </summary>
    public static class ConstantesNotificacionesMpe
    {
        public const decimal CodNotifEstadoActoAdministrativoAprobado = 1;
    }
}
