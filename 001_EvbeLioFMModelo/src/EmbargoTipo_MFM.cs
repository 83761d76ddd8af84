/*
 * One decimal code and its EMBARGOTIPO name; no logic.
 */
namespace EvbeLio.FM.Modelo
{
    public class EmbargoTipo_MFM
    {
        public decimal CODEMBARGOTIPO { get; set; }
        public string EMBARGOTIPO { get; set; }
    }
}
