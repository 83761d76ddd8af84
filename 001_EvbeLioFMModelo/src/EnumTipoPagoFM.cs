/*
 * Payment types: Consignacion is 1, PagoVentanilla is 2; 0 has no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumTipoPagoFM
    {
        Consignacion = 1, PagoVentanilla = 2
    }
}
