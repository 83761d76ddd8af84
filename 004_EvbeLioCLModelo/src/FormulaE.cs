/*
 * Holds a concept's formula text with its group, type and two priority numbers.
 */
namespace EvbeLio.CL.Modelo
{
    public class FormulaE
    {
        public string CODCONCEPTOGRUPO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string FORMULA { get; set; }
        public decimal PRIORIDADDESCUENTO { get; set; }
        public string TIPOCONCEPTO { get; set; }
        public decimal PRIORIDAD { get; set; }
        public string TIPORETACT { get; set; }
    }
}
