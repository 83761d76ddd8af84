/*
 * Encryption settings keyed by a decimal code: strings for the public and private key files, CLAVE
 * and FIRMAR.
 */
namespace EvbeLio.HG.Modelo
{
    public class ConfiguracionEncriptacion_MH
    {
        public decimal CODCONFIGURACIONENCRIPTACION { get; set; }
        public string ARCHIVOLLAVEPUBLICA { get; set; }
        public string ARCHIVOLLAVEPRIVADA { get; set; }
        public string CLAVE { get; set; }
        public string FIRMAR { get; set; }
    }
}
