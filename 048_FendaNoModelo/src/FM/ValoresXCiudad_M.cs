/*
 * Extends the EsValido and Mensaje result with a ZonaCiudad_MH zone, a ValorUPC amount and a
 * TieneCapacidadEndeudamiento object that holds a bool and an available value.
 */
namespace FendaNo.Modelo.FM
{
    public class ValoresXCiudad_M : RespuestaPadreCotizante_M
    {
        public ZonaCiudad_MH ZonaCiudad { get; set; }
        public decimal ValorUPC { get; set; }
        /// <summary>
        /// This property shares its name with its type; like ZonaCiudad, it starts null.
        /// </summary>
        public TieneCapacidadEndeudamiento TieneCapacidadEndeudamiento { get; set; }
    }
    public class TieneCapacidadEndeudamiento
    {
        public bool TieneCapacidad { get; set; }
        public decimal ValorDispo { get; set; }
    }
    public class ZonaCiudad_MH
    {
        public decimal CODZONACIUDAD { get; set; }
        public string? ZONACIUDAD { get; set; }
    }
}
