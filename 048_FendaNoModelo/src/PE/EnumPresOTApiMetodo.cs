/*
 * OT API method codes 1 to 6 and 10 to 12, with 7 to 9 unused, followed by OT-suffixed aliases
 * that carry the same values. An alias and its target are one constant, so a switch can hold only
 * one of them, and either name reaches the same method.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumPresOTApiMetodo
    {
        GuardarDocumentoCriterio = 1,

        CargarDocumentos = 2,

        GestionarSolicitudYLiquidacion = 3,

        BuscarDocumento = 4,

        GestionarActoAdministrativo = 5,

        SeleccionarActo = 6,

        /// <summary>
        /// Jumps from 6 to 10; 7 to 9 are unnamed here.
        /// </summary>
        CargarFiltroReparto = 10,

        ActualizarUsuarioAsignado = 11,

        ObtenerNotificacionActo = 12,

        // names 061 ExpedienteService dispatches the same methods by
        GuardarDocumentoOTCriterio = GuardarDocumentoCriterio,

        CargarDocumentosOT = CargarDocumentos,

        GestionarSolicitudYLiquidacionOT = GestionarSolicitudYLiquidacion,

        GestionarActoAdministrativoOT = GestionarActoAdministrativo,

        SeleccionarOTActo = SeleccionarActo,

        CargarFiltroRepartoOT = CargarFiltroReparto,

        ActualizarUsuarioAsignadoOT = ActualizarUsuarioAsignado,

        ObtenerNotificacionActoOT = ObtenerNotificacionActo,
    }
}
