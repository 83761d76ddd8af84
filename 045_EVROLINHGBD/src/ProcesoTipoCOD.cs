namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Codigos de tipo de proceso con que ProcesoEstadoBD.Insertar encola un proceso: LQ, la liquidacion de nomina
    /// (el que EvaluadorPrc y LiquidadorPrc crean y el que el ejecutor EP atiende con "LQ").
    /// </summary>
    public static class ProcesoTipoCOD
    {
        public const string LQ = "LQ";
    }
}
