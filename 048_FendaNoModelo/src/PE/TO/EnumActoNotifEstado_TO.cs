namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Mirrors PE.EnumActoNotifEstado number for number. Adding a state to only one of them makes
    /// casts produce unnamed values.
    /// </summary>
    public enum EnumActoNotifEstado_TO
    {
        /// <summary>
        /// Mientras esta en proceso en el sistema
        /// </summary>
        AADisponible = 1,

        /// <summary>
        /// Cuando se aprueba por aviso
        /// </summary>
        AAPorAviso = 2,

        /// <summary>
        /// Cuando empieza la vigencia
        /// </summary>
        AAFijacionPorAviso = 3,

        /// <summary>
        /// Cuando expira la vigencia
        /// </summary>
        AAAprobadoPorAviso = 4,

        /// <summary>
        /// Cuando se carga en el sistema SEVINC
        /// </summary>
        AAAprobado = 5,
    }
}
