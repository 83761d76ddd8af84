namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de AuxiliosBD, PEPrestacionContexto.
    /// </summary>
    public class PrestacionTiempoAuxilio_MPE
    {
        public decimal CODESTADOPRESTACION { get; set; }
    }
}
