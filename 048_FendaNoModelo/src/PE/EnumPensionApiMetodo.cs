/*
 * Pension API method codes 1 to 14 without gaps, and no aliases. Codes 1 to 8 and 10 to 14 line up
 * with the matching EnumAuxilioApiMetodo methods; 9, ObtenerModeloHistoriaSalConsolidada, exists
 * only here.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumPensionApiMetodo
    {
        GuardarDocumentoCriterio = 1,

        CargarDocumentosPension = 2,

        GestionarSolicitudYLiquidacion = 3,

        BuscarDocumento = 4,

        GestionarActoAdministrativo = 5,

        SeleccionarPensionActo = 6,

        CargarObservaciones = 7,

        InsertarObservaciones = 8,

        ObtenerModeloHistoriaSalConsolidada = 9,

        CargarFiltroRepartoPension = 10,

        ActualizarUsuarioAsignadoPension = 11,

        ObtenerNotificacionActo = 12,

        CargarObservacionPE = 13,

        InsertarObservacionPE = 14,
    }
}
