/*
 * Code, name and description row for a SUBMODULO, plus a decimal CODMODULOPADRE.
 */
namespace FendaNo.Modelo.PE
{
    public class SubmoduloEscalamiento_MTH
    {
        public decimal CODSUBMODULOESC { get; set; }
        public string SUBMODULO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal CODMODULOPADRE { get; set; }

    }
}
