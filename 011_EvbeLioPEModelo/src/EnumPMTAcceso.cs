namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Objetos de seguridad que PrestacionEconomicaPrc.ValidarPermiso pasa a Motor.Seguridad.Permiso (como "RespuestaPrestacion").
    /// </summary>
    public static class EnumPMTAcceso
    {
        public const string PrestacionActo = "PrestacionActo";
        public const string PrestacionRecurso = "PrestacionRecurso";
    }
}
