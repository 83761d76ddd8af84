/*
 * Panels are numbered 1 to 9, so a default Panel of 0 matches none.
 */
namespace EvbeLio.PE.Proceso
{
    public enum Panel
    {
        Tiempo_Servicio = 1,
        Factores_Salariales = 2,
        Descuentos = 3,
        Perdida_Capacidad_Laboral = 4,
        Motivo = 5,
        Edad_Fecha_Status = 6,
        Fecha_Corte = 7,
        Total_Semanas = 8,
        Totales_Cesantias = 9

    }
}
