/*
 * Three escalation procedure kinds numbered 1 to 3, the same codes as PE's
 * EnumTipoTramiteEscalamiento.
 */
namespace FendaNo.Modelo.HG.TO
{
    public enum EnumTipoTramiteEscalamiento_TO
    {
        TramiteNormal = 1,
        Fallo = 2,
        Ajuste = 3
    }
}
