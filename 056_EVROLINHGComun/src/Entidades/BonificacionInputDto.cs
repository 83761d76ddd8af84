/*
 * Holds one bonus entry as two optional text amounts, BonificacionS and BonificacionNS.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class BonificacionInputDto
    {
        public string BonificacionS { get; set; }
        public string BonificacionNS { get; set; }
    }
}
