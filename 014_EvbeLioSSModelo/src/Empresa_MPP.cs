/*
 * Data class holding CODEMPRESA with its EMPRESA and NITEMPRESA text.
 */
namespace EvbeLio.SS.Modelo
{
    public class Empresa_MPP
    {
        public decimal CODEMPRESA { get; set; }
        public string EMPRESA { get; set; }
        public string NITEMPRESA { get; set; }
    }
}
