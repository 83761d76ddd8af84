/*
 * Records, per benefit, document type and criterion, the CUMPLE text and the FASE it applies to.
 */
namespace EvbeLio.PE.Modelo;

public class PresDocTutCriterio_MPE {
    public decimal CODPRESTACION { get; set; }
    public decimal CODTIPODOCUMENTOPRE { get; set; }
    public decimal CODCRITERIODOCUMENTO { get; set; }
    public string CUMPLE { get; set; }
    public decimal FASE { get; set; }
}
