/*
 * Holds the optional FondoSP block: a percentage and deduction pair plus a Sub pair. All four are
 * text with no required marks.
 */
namespace EVROLIN.HG.Comun.Entidades
{
        public class FondoSPInputDto
        {
           public string Porcentaje { get; set; }
           public string Deduccion { get; set; }
           public string PorcentajeSub { get; set; }
           public string DeduccionSub { get; set; }
        }
}
