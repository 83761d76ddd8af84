using EVROLIN.HG.BD;
using EVROLIN.NTF.MD;
using FendaNo.Modelo.Alerta;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Reads and writes notifications through the web service.
    /// </summary>
    public class NotificacionPrc : BasePrc
    {
        public NotificacionPrc(Motor motorBD) : base(motorBD)
        {
        }

        #region Servicios
        /// <summary>
        /// Busca las notificaciones del usuario. Las notificaciones no leídas se buscan ordenadas descendentemente por fechanotificacion,
        /// las leídas se buscan paginadas ordenadas descendentemente por fechanotificacion.
        /// </summary>
        /// <param name="codigoServicio"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task<List<NotificacionBuscarRespuestaMD>> Buscar(string codigoServicio, NotificacionBuscarMD modelo)
        {
            // This empty list is always replaced by the service response.
            List<NotificacionBuscarRespuestaMD> notificacionBuscarRespuestasMD = new List<NotificacionBuscarRespuestaMD>();
            using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
            {
                string parametros = SerializarObjetoUrl(modelo);
                string url = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + codigoServicio + "&" + parametros;
                notificacionBuscarRespuestasMD = await utilHGPrc.SolicitudApiAsync<List<NotificacionBuscarRespuestaMD>>(url, "GET", null);
            }
            return notificacionBuscarRespuestasMD;
        }

        /// <summary>
        /// Crea la notificación para el Empleado modelo.CodEmpleado
        /// </summary>
        /// <param name="codigoServicio"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task<Notificacion_MH> Crear(string codigoServicio, NotificacionIngresarMD modelo)
        {
            // Only the service code goes in the URL; the model travels as the POST body.
            Notificacion_MH notificacion_MH;
            using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
            {
                string url = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + codigoServicio;
                notificacion_MH = await utilHGPrc.SolicitudApiAsync<Notificacion_MH>(url, "POST", modelo);
            }
            return notificacion_MH;
        }

        /// <summary>
        /// Crear la notificación para el Empleado modelo.CodEmpleado, con enlace a Humano en Línea
        /// </summary>
        /// <param name="codigoServicio"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task<Notificacion_MH> CrearEL(string codigoServicio, NotificacionIngresarELMD modelo)
        {
            Notificacion_MH notificacion_MH;
            using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
            {
                string url = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + codigoServicio;
                notificacion_MH = await utilHGPrc.SolicitudApiAsync<Notificacion_MH>(url, "POST", modelo);
            }
            return notificacion_MH;
        }

        /// <summary>
        /// Edita estado leída (si es que la notificación estaba incompleta y no fue levantada para leerla)
        /// </summary>
        /// <param name="codigoServicio"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        public async Task Editar(string codigoServicio, NotificacionEditarMD modelo)
        {
            // Marks the notification as read. The service response is discarded.
            using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
            {
                string url = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + codigoServicio;
                await utilHGPrc.SolicitudApiAsync<Notificacion_MH>(url, "PUT", modelo);
            }
        }
        #endregion
        #region Nucleo
        /// <summary>
        /// Builds a notification with a link and posts it through CrearEL. Enlace is a relative
        /// path placed after the UrlBaseHumanoEL setting; for example,
        /// "/GALBEDEX/ProcesoNovedad/Filtro" is appended to that base.
        /// </summary>
        public async Task NotificacionInsertar(decimal CodEmpleado, decimal CodEmpleadoEmisor, decimal CodNotificacion, decimal CodNotificacionOrigen,
            string Descripcion, string DetOrigen, string Enlace, string Parametros = null)
        {
            NotificacionIngresarELMD NotificacionIngresar = new NotificacionIngresarELMD();
            NotificacionIngresar.CodEmpleado = CodEmpleado;
            NotificacionIngresar.CodEmpleadoEmisor = CodEmpleadoEmisor;
            NotificacionIngresar.CodNotificacion = CodNotificacion;
            NotificacionIngresar.CodNotificacionOrigen = CodNotificacionOrigen;
            NotificacionIngresar.Descripcion = Descripcion;
            NotificacionIngresar.DetOrigen = DetOrigen;
            NotificacionIngresar.Enlace = LeerAppSetting("UrlBaseHumanoEL") + Enlace;
            NotificacionIngresar.Parametros = Parametros;
            await CrearEL("8", NotificacionIngresar);
        }
        #endregion
    }
}
