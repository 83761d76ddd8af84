/*
 * Holds an int EsValido and an optional Mensaje; ValoresXCiudad_M inherits both.
 */
namespace FendaNo.Modelo.FM
{
    public class RespuestaPadreCotizante_M
    {
        public int EsValido { get; set; }
        public string? Mensaje { get; set; }
    }
}
