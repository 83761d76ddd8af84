/*
 * Wraps a PensionBeneficiario_MPE with its Banco and CuentaTipo records, a TieneInconsistencia
 * flag and an Inconsistencia text set independently of it.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PensionBeneficiario_M_TO
    {
        public PensionBeneficiario_MPE PensionBeneficiario { get; set; }
        public Banco_MPE_TO Banco { get; set; }
        public CuentaTipo_MPE_TO CuentaTipo { get; set; }
        public bool TieneInconsistencia { get; set; }
        public string Inconsistencia { get; set; }
    }
}
