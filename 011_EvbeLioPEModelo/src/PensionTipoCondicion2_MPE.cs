/*
 * Holds one condition row linking CODTIPOPENSION to CODTIPOPENSIONELEGIDA, with an optional
 * effective date, capacity percentage and CODMOTIVOINVALIDEZ; the comparison type and flags are
 * kept as text.
 */
using System;

namespace EvbeLio.PE.Modelo;

public class PensionTipoCondicion2_MPE {
    public decimal CODPENSIONTIPOCONDICION { get; set; }
    public decimal CODTIPOPENSION { get; set; }
    public decimal CODTIPOPENSIONELEGIDA { get; set; }
    public DateTime? FECHAEFECTIVA { get; set; }
    public decimal? PORCENTAJECAPACIDADLABORAL { get; set; }
    public decimal? CODMOTIVOINVALIDEZ { get; set; }
    public string TIPOCOMPARACIONFECHA { get; set; }
    public string ESPENRECONOCIDA { get; set; }
    public string ACTIVO { get; set; }
}
