/*
 * Holds one allowance entry as two text amounts, AuxilioS and AuxilioNS. Neither is marked
 * required.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class AuxilioInputDto
    {
        public string AuxilioS { get; set; }
        public string AuxilioNS { get; set; }
    }
}
