/*
 * Carries a decimal code and four texts, among them TERMINODEFINIDO, VINCULACIONCLASE and ACTIVO,
 * for one NIVELCONTRATACION entry.
 */
namespace EvbeLio.PE.Modelo;

public class NivelContratacion_MPE {
    public decimal CODNIVELCONTRATACION { get; set; }
    public string NIVELCONTRATACION { get; set; }
    public string TERMINODEFINIDO { get; set; }
    public string VINCULACIONCLASE { get; set; }
    public string ACTIVO { get; set; }
}
