namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto.
    /// </summary>
    public class ProcesoAccionSM_MPE
    {
        public decimal CODPROCESOPASOSTE { get; set; }
        public decimal CODESTADOPASOSTE { get; set; }
        public decimal CODESTADOPRESTACIONSTE { get; set; }
        // columnas del paso, estado de prestación y estado de paso de origen que SancionMoraPrc lee y filtra (supuestas)
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODESTADOPASO { get; set; }
    }
}
