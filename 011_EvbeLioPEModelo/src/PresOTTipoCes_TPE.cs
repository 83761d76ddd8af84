/*
 * Lookup row pairing a CES type code with its name.
 */
namespace EvbeLio.PE.Modelo
{
    public class PresOTTipoCes_TPE
    {
        public decimal CODTIPOCES { get; set; }
        public string TIPOCES { get; set; }
    }
}
