/*
 * Interest process steps coded 1 to 3; a default 0 matches no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumProcesoPasoIntereses
    {
        Asignacion = 1, PagoReportado=2, Reproceso =3
    }
}
