/*
 * Disability kinds coded 1 to 6; the default value, 0, matches no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumDiscapacidad
    {
        Fisica = 1, Auditiva = 2, MentalPsiquica = 3, SinDiscapacidad = 4, SordoCeguera = 5, Visual = 6
    }
}
