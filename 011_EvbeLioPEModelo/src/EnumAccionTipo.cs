namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Incluir o excluir un rango de fechas en los promedios de la liquidación (1=Incluir, 2=Excluir, como dicen
    /// los comentarios de LiquidacionPrestacionProcesoPrc).
    /// </summary>
    public enum EnumAccionTipo
    {
        Incluir = 1,
        Excluir = 2
    }
}
