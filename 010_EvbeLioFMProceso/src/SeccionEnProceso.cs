/*
 * Distinguishes Encabezado from Detalle as the section being processed.
 */
namespace EvbeLio.FM.Proceso
{
    internal enum SeccionEnProceso
    {
        Encabezado,
        Detalle
    }
}
