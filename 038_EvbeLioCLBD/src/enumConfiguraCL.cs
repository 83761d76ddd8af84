namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Codigos de configuracion de liquidacion (Motor.LeerConfiguracion) que lee EvaluadorProPrc: prioridades de conceptos,
    /// estado vigente, liquidacion por fechas de la frecuencia, limites no deducibles, ingresos excluidos, anexos de negocio,
    /// concepto de deuda, base de porcentajes y diferencia por concepto de los retroactivos.
    /// </summary>
    public enum enumConfiguraCL
    {
        PrioridadesConceptos = 9454,
        ConIgualEstadoVigente = 9455,
        LiqPorFechasFrecuencia = 9456,
        EsLimiteNoDeducibleARecalculo = 9457,
        EsExcluirIngresos = 9458,
        LiquidacionNegocioAnexosDetallado = 9459,
        CodConceptoEsDeudaMalClientePago = 9460,
        LiquidarRetroActivoBasePorcentajes = 9461,
        LiquidarDiferenciaConcepto = 9462
    }
}
