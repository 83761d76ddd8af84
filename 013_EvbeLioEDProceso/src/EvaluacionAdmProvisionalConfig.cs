/*
 * Named numeric codes kept in one enum. CodAtributoGrupoLaboral and CodTipoEvaluacionLaboral share
 * 6191, and the two Comportamental members share 6192, so each pair is equal once cast and
 * ToString may return either name.
 */
namespace EvbeLio.ED.Proceso
{
    public enum EvaluacionAdmProvisionalConfig
    {
        CodAtributoGrupoLaboral = 6191,
        CodAtributoGrupoComportamental = 6192,
        CodTipoEvaluacionLaboral = 6191,
        CodTipoEvaluacionComportamental = 6192,
        EvidenciasExtensionesPermitidas = 6194,
        CodClaseEvaluacionProvisionales = 6196,
        CodTipoEvaluacionProvisionales = 6197,
        CodClaseEvaluacionTemporalesProvisionales = 9440,
        CodTipoEvaluacionTemporalesProvisionales = 9441,
        CodAtributoGrupoLaboralTemporalesProvisionales = 9438,
        CodAtributoGrupoComportamentalTemporalesProvisionales = 9439,
        EvidenciasExtensionesPermitidasTemporalesProvisionales = 9450
    }
}
