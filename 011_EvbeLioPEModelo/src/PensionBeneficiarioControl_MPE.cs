/*
 * Holds one control row: COMBINACION text, CONSECUTIVO, parentesco texts, REPETIBLE text, an
 * optional EDADLIMITE and an ORDEN value.
 */
namespace EvbeLio.PE.Modelo;

public class PensionBeneficiarioControl_MPE {
    public string COMBINACION { get; set; }
    public decimal CONSECUTIVO { get; set; }
    public string PARENTESCO { get; set; }
    public string PARENTESCOLISTA { get; set; }
    public string REPETIBLE { get; set; }
    public decimal? EDADLIMITE { get; set; }
    public decimal ORDEN { get; set; }
}
