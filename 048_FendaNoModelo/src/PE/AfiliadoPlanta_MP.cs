namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Employer (plant) of an LQS affiliate, joined by NovedadBD.TraerCotizanteProtXDocumento.
    /// </summary>
    public class AfiliadoPlanta_MP
    {
        public decimal COD_EMPRESA { get; set; }
        public string NUM_NIT_EMPRESA { get; set; }
        public string RAZON_SOCIAL_EMPRESA { get; set; }
    }
}
