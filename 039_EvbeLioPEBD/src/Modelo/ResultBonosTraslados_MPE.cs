namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de BonoRespuestaBD, PEPrestacionContexto.BonoActos, TrasladoRespuestaBD.
    /// </summary>
    public class ResultBonosTraslados_MPE
    {
        public decimal CODRESULTBONOSTRASLADOS { get; set; }
        public string RESULTBONOSTRASLADOS { get; set; }
    }
}
