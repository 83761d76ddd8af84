/*
 * Keeps one static integer shared by every caller in the process.
 */
namespace EvbeLio.CL.Modelo
{
    public static class EstadoProyeccion
    {
        public static int Progreso { get; set; }
    }
}
