/*
 * Assigns fixed numeric codes to named settings. Every member has an explicit value, so the order
 * of declaration does not matter, but changing a number changes which entry the member refers to.
 */
namespace FendaNo.Proceso.PE.TO
{
    public enum Config_TO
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
