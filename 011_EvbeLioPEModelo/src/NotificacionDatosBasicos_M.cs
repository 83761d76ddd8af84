/*
 * Collects the values that fill a notification: a CodPrestacion, target email, template, and
 * display fields for two parties and a resolution. Every field except CodPrestacion is a string,
 * FechaResolucion included, so it holds text rather than a DateTime value.
 */
namespace EvbeLio.PE.Modelo
{
    public class NotificacionDatosBasicos_M
    {
        public decimal CodPrestacion { get; set; }
        public string EmailDestino { get; set; }
        public string CorreoPlantilla { get; set; }
        public string DocenteNombre { get; set; }
        public string DocenteTipoDocumento { get; set; }
        public string DocenteNumDocumento { get; set; }
        public string DocenteTelefono { get; set; }
        public string DocenteDireccion { get; set; }
        public string ApoderadoNombre { get; set; }
        public string ApoderadoTipoDocumento { get; set; }
        public string ApoderadoNumDocumento { get; set; }
        public string ApoderadoNumTarjetaPro { get; set; }
        public string ApoderadoTelefono { get; set; }
        public string ApoderadoDireccion { get; set; }
        public string NumResolucion { get; set; }
        public string FechaResolucion { get; set; }
        public string RespuestaAA { get; set; }
    }
}
