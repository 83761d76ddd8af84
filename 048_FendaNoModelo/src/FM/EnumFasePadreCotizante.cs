/*
 * Four phases numbered 1 to 4, plus Defecto set apart at 99; zero names no phase.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumFasePadreCotizante
    {
        Afiliacion = 1,
        IngresoRecaudo = 2,
        PendientePagare = 3,
        MensualidadPago = 4,
        Defecto = 99
    }

}
