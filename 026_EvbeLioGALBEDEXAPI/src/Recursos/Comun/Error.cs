namespace EvbeLio.GALBEDEX.Recursos.Comun
{
    /// <summary>
    /// Keys and message of the 400 replies; the same "Error", "InvalidModel" and "Modelo invalido"
    /// the other controllers write as text.
    /// </summary>
    public static class Error
    {
        public const string ERROR_T = "Error";
        public const string InvalidModel_T = "InvalidModel";
        public const string InvalidModel_M = "Modelo invalido";
    }
}
