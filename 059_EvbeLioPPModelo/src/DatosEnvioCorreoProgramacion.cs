/*
 * Bundles the data for one scheduling mail: employee and responsible-employee codes and names,
 * schedule and detail codes, execution state, confirmation date as text, address and URL.
 */
namespace EvbeLio.PP.Modelo
{
    public class DatosEnvioCorreoProgramacion
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODEMPLEADORESPONSABLE { get; set; }
        public string EMPLEADORESPONSABLE { get; set; }
        public decimal CODPROGRAMACION { get; set; }
        public decimal CODPROGRAMACIONDET { get; set; }
        public string ESTADOEJECUCIONHORA { get; set; }
        public string FECHACONFIRMACION { get; set; }
        public string EMAIL { get; set; }
        public string URL { get; set; }
    }
}
