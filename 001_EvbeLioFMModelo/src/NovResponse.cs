namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Beneficiary change sent to the FM API: the NovedadViewModel as JSON text and the two flags
    /// of BeneficiarioNovedadPrc.NovedadBeneficiario.
    /// </summary>
    public class NovResponse
    {
        public string Novedad { get; set; }
        public bool Retiro { get; set; }
        public bool TpNov { get; set; }
    }
}
