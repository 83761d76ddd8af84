namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Notificación de actos de pensión.
    /// </summary>
    public class ActoNotifPensionBD
    {
        /// <summary>
        /// Estados de notificación del acto de pensión (ACTONOTIFESTADO_TPE). No file shows these codes: they take the
        /// numbers after those of EnumActoNotifEstado (1 to 5).
        /// </summary>
        public enum EnumEAActoNotificacionEstado
        {
            NotificacionFallida = 6,
            AvisoNotificado = 7,
            ActoAprobado = 8,
            EDICTOVIGENTE = 9,
        }
    }
}
