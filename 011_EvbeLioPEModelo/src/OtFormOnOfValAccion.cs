namespace EvbeLio.PE.Modelo
{
    /// <summary>Valor de un interruptor encendido de PresOTFormOnOff_MPE (banderas S/N).</summary>
    public static class OtFormOnOfValAccion
    {
        public const string VAL_S = "S";
    }
}
