namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Claim types that PrestacionEconomicaPrc.SeleccionarPrestacionPagadaNormalLista filters on
    /// (CODTIPOPRESTACION). No file gives their codes: guessed, in the order the caller lists them.
    /// </summary>
    public enum TipoVinculacionEnum
    {
        CES_TPRestitucionCesantias = 1,
        PEN_TPPensionVejez = 2,
        PEN_TPPensionSustitutaMuerte = 3,
        PEN_TPDevolucionAporteOIB = 4,
        PEN_TPSustitucionPensional = 5,
        PEN_TPPensionInvalidezVejez = 6,
        PEN_TPPensionInvalidez = 7
    }
}
