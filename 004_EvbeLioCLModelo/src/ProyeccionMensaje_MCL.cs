/*
 * Holds one message tied to a process, position, concept and grade.
 */
namespace EvbeLio.CL.Modelo
{
    public class ProyeccionMensaje_MCL
    {
        public string CODPROYECCIONPROCESO { get; set; }
        public string CODCARGO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string GRADO { get; set; }
        public string MENSAJE { get; set; }
    }
}
