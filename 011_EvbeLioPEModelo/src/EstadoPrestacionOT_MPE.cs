/*
 * Holds a decimal code, a state text and an optional ESESTADOFINAL text.
 */
namespace EvbeLio.PE.Modelo;

public class EstadoPrestacionOT_MPE {
    public decimal   CODESTADOPRESTACION { get; set; }
    public string  ESTADOPRESTACION { get; set; }
    public string? ESESTADOFINAL { get; set; }
}
