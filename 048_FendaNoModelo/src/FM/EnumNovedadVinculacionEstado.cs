/*
 * Six states numbered 1 to 6 in unbroken order; zero names none.
 */
namespace FendaNo.Modelo.FM
{

    public enum EnumNovedadVinculacionEstado
    {
        NoConfirmado = 1,
        Asignado = 2,
        Rechazado = 3,
        Confirmado = 4,
        Vigente = 5,
        Retirado = 6
    }
}
