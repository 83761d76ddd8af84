/*
 * Affiliate types coded 1 to 8, each name with its own number.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMTipoAfiliado
    {
        Cotizante = 1, Beneficiario = 2, PadreCotizante = 3,       Pensionado = 4, SustitutoPensional=5,
       CotizanteFallecido = 6,
        EstudianteDependienteSup = 7, BeneficiarioPensionado = 8,
    }
}
