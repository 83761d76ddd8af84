/*
 * Holds the sequence fields CodigoTrabajador, Prefijo and Consecutivo as optional text.
 * Consecutivo is not numeric here.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class NumeroSecuenciaXMLInputDto
    {
        public string CodigoTrabajador { get; set; }
        public string Prefijo { get; set; }
        public string Consecutivo { get; set; }
    }
}
