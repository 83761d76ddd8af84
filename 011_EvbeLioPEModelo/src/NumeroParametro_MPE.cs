/*
 * Pairs a function name with the int count of its parameters.
 */
namespace EvbeLio.PE.Modelo;

public class NumeroParametro_MPE {
    public string NOMBREFUNCION { get; set; }
    public int NUMPARAMETROS { get; set; }
}
