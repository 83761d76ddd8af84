/*
 * Links an encryption configuration code to a report code.
 */
namespace EvbeLio.HG.Modelo
{
    public class ConfiguracionEncReporte_MH
    {
        public decimal CODCONFIGURACIONENCRIPTACION { get; set; }
        public decimal CODREPORTE { get; set; }
    }
}
