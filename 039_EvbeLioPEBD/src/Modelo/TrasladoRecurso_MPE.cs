namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto.Humano, TrasladoActoBD, TrasladoRespuestaBD.
    /// </summary>
    public class TrasladoRecurso_MPE
    {
        public decimal CODTRASLADOACTO { get; set; }
        public decimal CODTRASLADORECURSO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
