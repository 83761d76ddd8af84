namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Un beneficiario de la pensión con su inconsistencia, si la tiene (SolicitudPrestacionPensionBD.CargarPensionBeneficiarios,
    /// SolicitudPrestacionPensionPrc.BeneficiarioListaValidarInconsistencias).
    /// </summary>
    public class PensionBeneficiario_M
    {
        public PensionBeneficiario PensionBeneficiario { get; set; }
        public bool TieneInconsistencia { get; set; }
        public string Inconsistencia { get; set; }
    }
}
