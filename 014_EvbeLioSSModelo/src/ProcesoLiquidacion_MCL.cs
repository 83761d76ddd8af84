/*
 * Data class pairing a text CODNOMINA with its text ESTADO.
 */
namespace EvbeLio.SS.Modelo
{
    public class ProcesoLiquidacion_MCL
    {
        public string CODNOMINA { get; set; }
        public string ESTADO { get; set; }
    }
}
