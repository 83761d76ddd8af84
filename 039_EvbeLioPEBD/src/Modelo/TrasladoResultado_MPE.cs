namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto.Humano, TrasladoRespuestaBD.
    /// </summary>
    public class TrasladoResultado_MPE
    {
        public decimal CODRESULTBONOSTRASLADOS { get; set; }
        public decimal? CODREPORTE { get; set; }
        public string FINALIZAPROCESO { get; set; }
    }
}
