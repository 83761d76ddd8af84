/*
 * Two date calculation modes, 1 and 2; zero names neither.
 */
namespace FendaNo.Modelo.PE.TO
{
    public enum EnumCalculoFecha_TO
    {
        CalculoXFechaStatus = 1,
        CalculoXFechaEfectividad = 2,
    }
}
