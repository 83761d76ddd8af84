/*
 * Three procedure kinds 1 to 3; Ajuste is 3 here but 5 in EnumTipoTramite, so a cast between the
 * two changes its meaning.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumTipoTramiteEscalamiento
    {
        TramiteNormal = 1,
        Fallo = 2,
        Ajuste = 3
    }
}
