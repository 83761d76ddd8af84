/*
 * Carries one Anticipo amount as text. Both the accrual lists and the deduction lists reuse it.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class AnticipoInputDto
    {
        public string Anticipo { get; set; }
    }
}
