namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto.
    /// </summary>
    public class RegimenCesantia_MPE
    {
        public decimal CODREGIMENCESANTIA { get; set; }
    }
}
