namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Beneficiario de un pensionado para una lista: nombre completo y numero (EmpleadoPrc.CargarBeneficiarioPensionados).
    /// </summary>
    public class PensionadoBeneficiarioList
    {
        public string NombreCompleto { get; set; }
        public string NumBeneficiario { get; set; }
    }
}
