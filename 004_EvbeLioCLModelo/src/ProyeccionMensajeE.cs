/*
 * Same members as ProyeccionMensaje_MCL plus a decimal SECUENCIA.
 */
namespace EvbeLio.CL.Modelo
{
    public class ProyeccionMensajeE
    {
        public string CODPROYECCIONPROCESO { get; set; }
        public string CODCARGO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string GRADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public string MENSAJE { get; set; }
    }
}
