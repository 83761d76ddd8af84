/*
 * Three consolidated ratings numbered one to three, so zero matches none.
 */
namespace EvbeLio.ED.Proceso
{
    public enum CalificacionConsolidada
    {
        PlenoCumplimiento = 1,
        CumplimientoParcial = 2,
        Incumplimiento = 3
    }
}
