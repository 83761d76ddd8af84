/*
 * Carries one Comision amount as optional text.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class ComisionInputDto
    {
        public string Comision { get; set; }
    }
}
