namespace EvbeLio.PE.Modelo
{
    /// <summary>Códigos de acción que PrestacionOTPrc valida con ValidarEstadoEfecto (el código es el propio nombre).</summary>
    public static class AccionesPE
    {
        public const string ACCHLSOL = "ACCHLSOL";
    }
}
