/*
 * Three named levels numbered zero to two; the default value, zero, is Grupo.
 */
namespace EvbeLio.ED.Proceso
{
    public enum AtributoNivel
    {
        Grupo = 0,
        Tipo = 1,
        Atributo = 2
    }
}
