/*
 * Step states run 20 to 25, so zero and small numbers match nothing.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumPadreCotizanteEstadoPaso
    {
        EnProceso = 20,
        Resuelto = 21,
        Devuelto = 22,
        Rechazado = 23,
        Pendiente = 24,
        Cancelado = 25
    }
}
