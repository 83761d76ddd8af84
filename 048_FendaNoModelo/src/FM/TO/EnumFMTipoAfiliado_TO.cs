/*
 * Same six codes 1 to 6 as EnumFMTipoAfiliado, so a cast by number maps one to the other.
 */
namespace FendaNo.Modelo.FM.TO
{
    public enum EnumFMTipoAfiliado_TO
    {
        Cotizante = 1,

        Beneficiario = 2,

        PadreCotizante = 3,

        Pensionado = 4,

        SustitutoPensional = 5,

        CotizanteFallecido = 6
    }
}
