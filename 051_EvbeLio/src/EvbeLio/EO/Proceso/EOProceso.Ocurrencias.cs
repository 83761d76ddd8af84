/*
 * Declares three integer-backed enums that label an occurrence's change reason, its source and its
 * state.
 */
namespace EvbeLio.EO.Proceso
{
    /// <summary>
    /// Each value is a distinct power of two, so a bitwise OR such as Ingreso|Reserva = 5 still
    /// splits back into its parts.
    /// </summary>
    public enum EnumMotivoCambio
    {
        Ingreso = 1,
        Modificacion = 2,
        Reserva = 4,
        Eliminacion = 8,
        Quitar_Reserva = 16,
        ReservaOcurrencia = 32,
        FinalizarReservaOcurrencia = 64,
    }

    public enum EnumOrigenOcurrencia
    {
        Cargo_Dependencia_Ocurrencia = 1,
        Vinculacion_Detalle = 2,
        Vinculacion = 3,
        Ausencias = 4,
        Vacaciones = 5,
    }

    public enum EnumEstadoOcurrencia
    {
        Vacante_Definitiva = 1,
        Vacante_Temporal = 2,
        Ocupada = 3,
        Ocupada_Vacante_Temporal = 4,
        Ocupada_Vacante_Definitiva = 5,
        /// <summary>
        /// No member has the value 6, so casting 6 gives an unnamed value.
        /// </summary>
        Eliminada = 7,
        Traslado_Dependencia = 8
    }
}
