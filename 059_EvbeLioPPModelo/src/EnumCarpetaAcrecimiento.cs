/*
 * Holds one folder kind, Documentos, which is also the enum's default value 0.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumCarpetaAcrecimiento
    {
        Documentos = 0
    }
}
