/*
 * Request carrying an affiliate code and whether UsarMotorPensionados applies.
 */
namespace EvbeLio.FM.Modelo
{
    public class ValidarAfiliacionRequest_M
    {
        public decimal CodAfiliado { get; set; }
        public bool UsarMotorPensionados { get; set; }
    }
}
