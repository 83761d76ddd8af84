namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Values 1 to 5 mirror EnumActoNotifEstado_TO, so keep both in step when adding a state.
    /// </summary>
    public enum EnumActoNotifEstado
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
