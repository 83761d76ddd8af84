/*
 * Numbers the auxilio API methods 1 to 16, skipping 9, then adds aliases that reuse those numbers
 * so the same method can be named in other ways. An alias equals its target, so a dispatch keyed
 * on the value reaches one method whichever name the caller used. A switch may list only one name
 * per value, and ToString on a shared value may print either name.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumAuxilioApiMetodo
    {
        GuardarDocumentoCriterio = 1,

        CargarDocumentosAuxilio = 2,

        GestionarSolicitudYLiquidacion = 3,

        BuscarDocumento = 4,

        GestionarActoAdministrativo = 5,

        SeleccionarAuxilioActo = 6,

        CargarObservaciones = 7,

        InsertarObservaciones = 8,

        /// <summary>
        /// Code 9 is skipped, so a cast from 9 yields an unnamed value.
        /// </summary>
        CargarFiltroReparto = 10,

        ActualizarUsuarioAsignadoAuxilio = 11,

        ObtenerNotificacionActo = 12,

        CargarObservacionPE = 13,

        InsertarObservacionPE = 14,

        CargarPrestacionReconocida = 15,

        SeleccionarAuxilioRecurso = 16,

        // names 002 PrestacionAuxilioPrc asks the same methods by
        CargarDocumentosAuxilios = CargarDocumentosAuxilio,

        /// <summary>
        /// BuscarDocumento now has three names, 4 under each; all compare equal.
        /// </summary>
        BuscarDocumentoAuxilio = BuscarDocumento,

        GuardarDocumentoCriterioAuxilio = GuardarDocumentoCriterio,

        GestionarSolicitudYLiquidacionAuxilio = GestionarSolicitudYLiquidacion,

        GestionarActoAdministrativoAuxilio = GestionarActoAdministrativo,

        ObtenerNotificacionActoAuxilio = ObtenerNotificacionActo,

        // names 061 ExpedienteService dispatches the same methods by
        GuardarDocumentoCriterioAux = GuardarDocumentoCriterio,

        GestionarSolicitudYLiquidacionAux = GestionarSolicitudYLiquidacion,

        BuscarDocumentoAux = BuscarDocumento,

        GestionarActoAdministrativoAux = GestionarActoAdministrativo,

        CargarObservacionesAux = CargarObservaciones,

        InsertarObservacionesAux = InsertarObservaciones,

        CargarFiltroRepartoAux = CargarFiltroReparto,

        /// <summary>
        /// Points at ActualizarUsuarioAsignadoAuxilio, 11, whose own name already carries the
        /// Auxilio suffix.
        /// </summary>
        ActualizarUsuarioAsignadoAux = ActualizarUsuarioAsignadoAuxilio,

        ObtenerNotificacionActoAux = ObtenerNotificacionActo,

        CargarObservacionPEAux = CargarObservacionPE,

        InsertarObservacionPEAux = InsertarObservacionPE,
    }
}
