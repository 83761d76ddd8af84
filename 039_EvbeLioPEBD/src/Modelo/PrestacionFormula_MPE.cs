namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de LiquidacionPrestacionProcesoBD, PEPrestacionContexto.
    /// </summary>
    public class PrestacionFormula_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPOPRESTACIONLIQ { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODFACTOR { get; set; }
    }
}
