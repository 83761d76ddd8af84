/*
 * Distinguishes a pensioner from a beneficiary, coded 1 and 2.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumTipoPensionado
    {
        Pensionado = 1,
        Beneficiario = 2
    }
}
