/*
 * Docente and Empleado share the value 1, so either name matches it.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumTipoSolicitante
    {
        Docente = 1,
        Empleado = Docente
    }
}
