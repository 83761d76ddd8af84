/*
 * Validates a request to notify an employee online, turns it into the notification model and posts
 * it to an HTTP service set in configuration. NotificacionELInsertar checks the input and fills
 * the model. CrearEL builds the request URL from settings, sends the POST and wraps any failure
 * with the URL it was sending to. The notification the service returns is not passed back to the
 * caller of NotificacionELInsertar.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.Alerta;
using FendaNo.Proceso.ClienteHttp;

namespace FendaNo.Proceso.Alerta
{
    public class AlertaHumanoELPrc : BasePrc
    {
        #region Constructor
        public AlertaHumanoELPrc(Motor motor) : base(motor) { }
        #endregion

        public async Task NotificacionELInsertar(NotificacionIngresarEL notificacionIngresarEL)
        {
            // Each check throws an ApplicationException naming the first invalid field, so nothing
            // is sent unless all five are present; a CODEMPLEADO of 0 or below counts as invalid.
            if (notificacionIngresarEL.CODEMPLEADO <= 0)
                throw new System.ApplicationException("Notificación humano en línea: El valor CODEMPLEADO no es válido");
            if (string.IsNullOrWhiteSpace(notificacionIngresarEL.DESCRIPCION))
                throw new System.ApplicationException("Notificación humano en línea: El valor DESCRIPCION no es válido");
            if (string.IsNullOrWhiteSpace(notificacionIngresarEL.DETORIGEN))
                throw new System.ApplicationException("Notificación humano en línea: El valor DETORIGEN no es válido");
            if (string.IsNullOrWhiteSpace(notificacionIngresarEL.ENLACE))
                throw new System.ApplicationException("Notificación humano en línea: El valor ENLACE no es válido");
            if (string.IsNullOrWhiteSpace(notificacionIngresarEL.ENTIDAD))
                throw new System.ApplicationException("Notificación humano en línea: El valor ENTIDAD no es válido");

            NotificacionIngresarELMD notificacionIngresarELMD = new NotificacionIngresarELMD();
            notificacionIngresarELMD.CodEmpleado = notificacionIngresarEL.CODEMPLEADO;
            // The same employee is used as both recipient and sender.
            notificacionIngresarELMD.CodEmpleadoEmisor = notificacionIngresarEL.CODEMPLEADO;
            notificacionIngresarELMD.CodNotificacion = 8;
            notificacionIngresarELMD.CodNotificacionOrigen = 1;
            notificacionIngresarELMD.Descripcion = notificacionIngresarEL.DESCRIPCION;
            notificacionIngresarELMD.DetOrigen = notificacionIngresarEL.DETORIGEN;
            // Plain concatenation: ENLACE is appended to the configured base URL with no separator
            // added or removed, so the two must join correctly on their own.
            notificacionIngresarELMD.Enlace = Motor.Settings.UrlBaseHumanoEL + notificacionIngresarEL.ENLACE;
            notificacionIngresarELMD.Parametros = null;

            await CrearEL(notificacionIngresarEL.ENTIDAD, "8", notificacionIngresarELMD);
        }

        private async Task<Notificacion_MH> CrearEL(string entidad, string codigoServicio, NotificacionIngresarELMD modelo)
        {
            string url = "";

            try
            {
                var cliente = new ClienteHttpGeneral(Motor.Settings.APIUrl, "", (EnumModoConexionApi)Convert.ToInt32(Motor.Settings.ModoConexionApi));
                // Both query values are concatenated into the query string as given, with entidad
                // sent as HGEntidad.
                var urlSolicitud = cliente.CrearUriSolicitud("api/servicios", "?CodigoServicio=" + codigoServicio + "&HGEntidad=" + entidad);
                url = urlSolicitud.AbsoluteUri;

                var notificacion_MH = await cliente.PostAsyncHumanoAPI<Notificacion_MH, NotificacionIngresarELMD>(urlSolicitud, modelo);

                return notificacion_MH;
            }
            catch (Exception ex)
            {
                // url is still empty when the failure happened before the request URI was built,
                // for example while creating the client; the original exception is kept as the
                // inner exception.
                throw new Exception($"Url de notificación: {url}", ex);
            }
        }
    }
}
