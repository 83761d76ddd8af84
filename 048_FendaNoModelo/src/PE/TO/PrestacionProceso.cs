namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// OT claim states that the TO PreOTSancionMoraPrc reads for the late-payment penalty. Codes as its EvbeLio twin
    /// (EvbeLio.PE.Proceso.PreOTSancionMoraPrc) reads the same two checks: EnumEstadoPrestacion.EnspreA4 (131) and
    /// EnRevSancionMoraA3 (130), themselves guessed codes (next free numbers there).
    /// </summary>
    public enum PrestacionProceso
    {
        Liquidado = 130,
        PensionadoCalificando = 131
    }
}
