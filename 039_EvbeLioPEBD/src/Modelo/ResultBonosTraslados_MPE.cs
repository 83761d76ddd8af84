namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de BonoRespuestaBD, PEPrestacionContexto.2, TrasladoRespuestaBD.
    /// </summary>
    public class ResultBonosTraslados_MPE
    {
        public decimal CODRESULTBONOSTRASLADOS { get; set; }
        public string RESULTBONOSTRASLADOS { get; set; }
    }
}
