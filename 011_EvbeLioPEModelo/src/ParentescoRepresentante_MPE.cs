/*
 * Holds a decimal code, a PARENTESCO text and a SEXO text.
 */
namespace EvbeLio.PE.Modelo;

public class ParentescoRepresentante_MPE {
	public decimal CODPARENTESCO { get; set; }
	public string PARENTESCO { get; set; }
	public string SEXO { get; set; }
}
