/*
 * Carries a process code and a confirmation flag for one deletion request.
 */
namespace EvbeLio.CL.Modelo
{
    public class EliminarProyeccion_E
    {
        public string CODPROYECCIONPROCESO { get; set; } = string.Empty;
        public bool ESELIMINACIONCONFIRMADA { get; set; }
    }
}
