/*
 * Two FM process codes, 1 and 2; zero is not a member.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumProcesoFM
    {
        CargaIndicadores = 1,
        CargaAlertas = 2
    }
}
