/*
 * Grades 1 to 4, NingúnGradoDiscapacidad being 1; 0 matches no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumGradoDiscapacidad
    {
        NingúnGradoDiscapacidad = 1, Leve = 2, Moderada = 3, Severa = 4
    }
}
