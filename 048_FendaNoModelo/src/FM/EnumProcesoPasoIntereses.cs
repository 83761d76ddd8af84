/*
 * Three interest process steps numbered 1 to 3; zero names none.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumProcesoPasoIntereses
    {
        Asignacion = 1,
        PagoReportado = 2,
        Reproceso = 3
    }
}
