/*
 * Tutela states 1 to 7; EnSustanciacionFinalizada is 7 though it is listed before Finalizada at 5,
 * so order states by value, not by declaration.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoTutela
    {
        Iniciada = 1,
        EnRadicacion = 2,
        EnValidacion = 3,
        EnSustanciacion = 4,
        EnSustanciacionFinalizada = 7,
        Finalizada = 5,
        Rechazada = 6,
    }
}
