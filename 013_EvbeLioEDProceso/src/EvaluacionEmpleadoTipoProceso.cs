/*
 * Two process kinds, with Asignar at zero and therefore the default value.
 */
namespace EvbeLio.ED.Proceso
{
    public enum EvaluacionEmpleadoTipoProceso
    {
        Asignar = 0,
        Actualizar = 1
    }
}
