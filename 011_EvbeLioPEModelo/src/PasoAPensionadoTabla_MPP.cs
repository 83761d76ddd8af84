/*
 * Pairs a TABLA name with a decimal TIPO code per entry.
 */
namespace EvbeLio.PE.Modelo;

public class PasoAPensionadoTabla_MPP {
    public string TABLA { get; set; }
    public decimal TIPO { get; set; }
}
