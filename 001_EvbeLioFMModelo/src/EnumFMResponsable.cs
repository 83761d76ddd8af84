/*
 * Responsible-party codes 1 to 3; a default 0 matches no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMResponsable
    {
        Docente = 1, SE = 2, GALBEDEX = 3
    }
}
