namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto, PrestacionOTBD, PrestacionPensionFalloBD.
    /// </summary>
    public class ProcesoPasoXTipo_MPE
    {
        public decimal CODPROCESOPASO { get; set; }
        public decimal ORDEN { get; set; }
    }
}
