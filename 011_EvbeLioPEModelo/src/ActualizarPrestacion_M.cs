/*
 * Holds the input for updating a benefit's step: the benefit code, the new step state code, an
 * observation, and a flag that starts false.
 */
namespace EvbeLio.PE.Modelo
{
    public class ActualizarPrestacion_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPaso { get; set; }
        public string Observacion { get; set; }
        public bool actoAAA { get; set; } = false;
    }
}
