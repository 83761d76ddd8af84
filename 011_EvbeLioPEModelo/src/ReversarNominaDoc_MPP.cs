/*
 * Describes one document attached to a nomina reversal: its stored name, original name and path.
 */
namespace EvbeLio.PE.Modelo
{
    public class ReversarNominaDoc_MPP
    {
        public decimal CODREVERSONOMINADOC { get; set; }
        public decimal CODREVERSONOMINA { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
