namespace EvbeLio.PE.Modelo
{
    /// <summary>Valores S/N de las banderas de texto (REQ*, configuraciones) que compara PrestacionOTPrc.</summary>
    public static class ValidacionesGenericas
    {
        public const string SI = "S";
        public const string NO = "N";
    }
}
