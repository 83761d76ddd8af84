namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Incluir/Excluir del último valor de un concepto en la liquidación (LiquidacionPrestacionProcesoPrc.UltimoValor):
    /// 1 para incluir, 2 para excluir, 3 para excluir valor.
    /// </summary>
    public enum TipoIncluirExcluirUltimoValor
    {
        Incluir = 1,
        Excluir = 2,
        ExcluirValor = 3
    }
}
