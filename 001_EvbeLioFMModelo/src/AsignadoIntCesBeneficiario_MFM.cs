/*
 * Three decimal keys with a required PORCENTAJE and an optional VALOR; nothing bounds PORCENTAJE
 * or ties it to VALOR.
 */
namespace EvbeLio.FM.Modelo
{
    public class AsignadoIntCesBeneficiario_MFM
    {
        public decimal CODASIGNADO { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODBENEFICIARIO { get; set; }
        public decimal PORCENTAJE { get; set; }
        public decimal? VALOR { get; set; }
    }
}
