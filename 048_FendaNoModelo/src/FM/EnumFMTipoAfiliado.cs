/*
 * Codes the six affiliate kinds 1 to 6; a default zero matches none of them.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumFMTipoAfiliado
    {
        Cotizante = 1,

        Beneficiario = 2,

        PadreCotizante = 3,

        Pensionado = 4,

        SustitutoPensional = 5,

        CotizanteFallecido = 6
    }
}
