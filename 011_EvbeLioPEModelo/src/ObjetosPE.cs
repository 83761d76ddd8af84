namespace EvbeLio.PE.Modelo
{
    /// <summary>Objetos de seguridad de PE que PrestacionOTPrc pasa a PrestacionPrc.ValidarPermiso.</summary>
    public static class ObjetosPE
    {
        public const string PrestacionOT = "PrestacionOT";
    }
}
