/*
 * One message held by ExcepcionGeneral: optional field code, text, type, inner error text and a
 * handled flag.
 */
namespace EVROLIN.HG.Comun
{
    public class ExcepcionEntidad
    {
        public string Codigo { get; set; }
        public string Mensaje { get; set; }
        public ExcepcionTipo Tipo { get; set; }
        public string InnerException { get; set; }
        public bool ErrorManejado { get; set; }

        public ExcepcionEntidad()
        {
        }
    }
}
