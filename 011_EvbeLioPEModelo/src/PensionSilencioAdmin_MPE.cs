/*
 * Links a benefit code and an optional request code to a file name and path.
 */
namespace EvbeLio.PE.Modelo;

public class PensionSilencioAdmin_MPE {
    public decimal CODPRESTACION { get; set; }
    public decimal? CODPETICION { get; set; }
    public string NOMBREARCHIVO { get; set; }
    public string RUTAARCHIVO { get; set; }
}
