/*
 * Has the same five string members as ProyeccionMensaje_MCL, with no logic.
 */
namespace EvbeLio.CL.Modelo
{
    public class ErrorInfo
    {
        public string CODPROYECCIONPROCESO { get; set; }
        public string CODCARGO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string GRADO { get; set; }
        public string MENSAJE { get; set; }
    }
}
