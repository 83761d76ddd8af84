/*
 * Carries one PagoTercero amount as text. Both the accrual and deduction lists reuse it.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class PagoTerceroInputDto
    {
        public string PagoTercero { get; set; }
    }
}
