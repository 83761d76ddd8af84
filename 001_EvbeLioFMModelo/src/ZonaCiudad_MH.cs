/*
 * A city zone: a numeric code paired with its text.
 */
namespace EvbeLio.FM.Modelo
{
    public class ZonaCiudad_MH
    {
        public decimal CODZONACIUDAD { get; set; }
        public string ZONACIUDAD { get; set; }
    }
}
