namespace EvbeLio.PE.Proceso.Helpers
{
    /// <summary>
    /// Schedule type that PagoOTPrc checks: the code of EvbeLio.FM.Modelo.EnumTipoCronogramaFM.OtrosTramites.
    /// </summary>
    public enum ETipoCronograma
    {
        OtrosTramites = 5
    }
}
