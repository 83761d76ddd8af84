using System;

namespace EvbeLio.PE.Modelo;

/// <summary>
/// Same columns as PensionMesada_MPE, but ORIGEN replaces FECHASTATUS and FECHAEFECTIVIDAD.
/// </summary>
public class PensionSustitucion_MPE {
    public decimal CODPRESTACION { get; set; }
	/// <summary>
	/// NUMVINCULACION may be null for a substitution without a link number.
	/// </summary>
	public decimal? NUMVINCULACION { get; set; }
    public decimal CODVINCULACIONTIPO { get; set; }
    public string VINCULACIONTIPO { get; set; }
    public decimal CODTIPOPRESTACION { get; set; }
    public string TIPOPRESTACION { get; set; }
    public string NUMERORESOLUCION { get; set; }
    public DateTime? FECHARESOLUCION { get; set; }     // No se utiliza para mostrar información, la fecha proviene de la llamada externa
    public decimal? IDENTIFICADOR { get; set; }
    public string ORIGEN { get; set; }
}
