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
    }
}
