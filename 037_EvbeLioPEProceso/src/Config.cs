/*
 * Names numeric configuration codes, each member's value being the code itself, so changing a
 * value changes the code it stands for; PrestacionReglaSolicitudEstados (6292) is listed before
 * PrestacionReglaSolicitudHabilita (6291).
 */
namespace EvbeLio.PE.Proceso
{
    public enum Config
    {
        CargueManualCamposSolicitud = 6010,
        ObligatoriosCamposNURF = 6011,
        TiempoServicioCampoFechaIngreso = 6012,
        SituacionesLaboralesAusencias = 6013,
        CantidadNominasHistoricas = 6014,
        TiposConceptoNominasHistoricas = 6015,
        CodFactorSalarioBase = 6153,
        EdadMinimaPension = 6179,
        TiempoLaborMinimoPension = 6180,
        PrestacionReglaSolicitudEstados = 6292,
        PrestacionReglaSolicitudHabilita = 6291,
        CodFactorValorPago = 6307

    }
}
