namespace EvbeLio.PE.Modelo
{
    /// <summary>Tipos de trámite OT que PrestacionOTPrc distingue; el trámite 1 es el de fallo (PrestacionOTPrc.TiemposServicio: EsFallo = CODTIPOTRAMITE == 1).</summary>
    public enum TipoTramitePrestacionPE
    {
        Tutela = 1
    }
}
