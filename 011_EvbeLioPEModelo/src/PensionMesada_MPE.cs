using System;

namespace EvbeLio.PE.Modelo;

/// <summary>
/// NUMVINCULACION may be null, while CODPRESTACION and the type codes always hold a value, 0 when
/// unset.
/// </summary>
public class PensionMesada_MPE {
    public decimal CODPRESTACION { get; set; }
	public decimal? NUMVINCULACION { get; set; }
    public decimal CODVINCULACIONTIPO { get; set; }
    public string VINCULACIONTIPO { get; set; }
    public decimal CODTIPOPRESTACION { get; set; }
    public string TIPOPRESTACION { get; set; }
    public string NUMERORESOLUCION { get; set; }
    public DateTime? FECHARESOLUCION { get; set; }     // No se utiliza para mostrar información, la fecha proviene de la llamada externa
    /// <summary>
    /// IDENTIFICADOR is nullable, so a benefit may lack one.
    /// </summary>
    public decimal? IDENTIFICADOR { get; set; }
    public DateTime? FECHASTATUS { get; set; }         // No se utiliza para mostrar información, la fecha proviene de la llamada externa
    public DateTime? FECHAEFECTIVIDAD { get; set; }    // No se utiliza para mostrar información, la fecha proviene de la llamada externa
}
