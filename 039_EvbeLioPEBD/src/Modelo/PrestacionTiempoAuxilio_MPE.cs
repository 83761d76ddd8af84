namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de AuxiliosBD, PEPrestacionContexto.
    /// </summary>
    public class PrestacionTiempoAuxilio_MPE
    {
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODESTADOTIEMPO { get; set; }
        public decimal DIAS { get; set; }
    }
}
