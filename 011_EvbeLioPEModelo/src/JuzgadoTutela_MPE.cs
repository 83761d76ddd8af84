/*
 * Holds a decimal code, a JUZGADO text and an ACTIVO text.
 */
namespace EvbeLio.PE.Modelo;

public class JuzgadoTutela_MPE {
    public decimal CODJUZGADO { get; set; }
    public string JUZGADO { get; set; }
    public string ACTIVO { get; set; }
}
