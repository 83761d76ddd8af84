/*
 * Schedule state is active (1) or inactive (2); the default value 0 matches neither.
 */
namespace EVROLIN.HG.BD
{
    public enum enumCronogramaEstado
    {
        Activo = 1, Inactivo = 2
    }
}
