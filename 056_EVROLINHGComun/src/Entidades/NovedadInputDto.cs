/*
 * Holds an optional CUNENov reference and a Value, both as text with no required marks.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class NovedadInputDto
    {
        public string CUNENov { get; set; }
        public string Value { get; set; }

    }
}
