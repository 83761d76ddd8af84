/*
 * One document's type code, type name, number and Respuesta text; every member except the code is
 * a string.
 */
namespace FendaNo.Modelo.FM
{
    public class RegistraduriaMasivoRespuestaItem
    {
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Respuesta { get; set; }
    }
}
