namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de BonoActoBD, BonoRespuestaBD, PEPrestacionContexto.BonoActos.
    /// </summary>
    public class BonoRecurso_MPE
    {
        public decimal CODBONOACTO { get; set; }
        public decimal CODBONORECURSO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
