/*
 * Runs each employee-level notification check listed by NotificacionELBD, limited by a next-run
 * date stored per employee and notification type. ProcesarNotificacionEL walks every type, skips
 * those whose next-run date is still in the future, sends known codes to their check method, and
 * then records the next run. When a check throws, it stores the exception text instead. A check
 * that finds something to report posts a linked notification through NotificacionPrc and blocks
 * until that async call ends. Both helpers are built in the constructor on the shared Motor and
 * released in Dispose.
 */
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using Util = EVROLIN.HG.Comun.Util;

namespace EVROLIN.HG.Proceso
{
    public class NotificacionELPrc : BasePrc
    {
        private NotificacionPrc _notificacionPrc;
        private NotificacionELBD _notificacionELBD;

        public NotificacionELPrc(Motor motorBD) : base(motorBD)
        {
            _notificacionPrc = new NotificacionPrc(Motor);
            _notificacionELBD = new NotificacionELBD(Motor);
        }

        /// <summary>
        /// The helpers are disposed only when disposing is true, but the fields are set to null in
        /// both cases, so the instance cannot be used after this runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _notificacionPrc.Dispose();
                _notificacionELBD.Dispose();
            }
            _notificacionPrc = null;
            _notificacionELBD = null;
            base.Dispose(disposing);
        }

        public void ProcesarNotificacionEL(decimal codEmpleado)
        {
            List<NotificacionEL_MH> lstNotificacionEL = _notificacionELBD.SeleccionarNotificacionEL();

            foreach (NotificacionEL_MH tipNEL in lstNotificacionEL)
            {
                // Each type gets its own try, so a failing check does not stop the remaining
                // types. The catch passes the same MINUTOSPROXIMAEJECUCION as the success path,
                // along with the message.
                try
                {
                    NotificacionELEmpleado_MH notEmpleado = _notificacionELBD.SeleccionarNotificacionELEmpleado(codEmpleado, tipNEL.CODNOTIFICACIONEL);
                    // The check runs when no row exists, when the row has no date, or when the
                    // date is at or before now. For example, a next run of 10:00 seen at 10:05
                    // runs; a next run of 10:30 is skipped and its row is left untouched.
                    if (notEmpleado == null || (!notEmpleado.FECHAPROXIMAEJECUCION.HasValue || notEmpleado.FECHAPROXIMAEJECUCION.Value <= DateTime.Now))
                    {
                        // Codes with no matching case still fall through to the update below, so
                        // their next-run date moves forward even though nothing ran.
                        switch ((EnumNotificacionEL)tipNEL.CODNOTIFICACIONEL)
                        {
                            case EnumNotificacionEL.NovedadBeneficiarioCertificadoDiscapacidad:
                                NovedadBeneficiarioCertificadoDiscapacidad(codEmpleado);
                                break;
                        }
                        //Actualiza la fecha de próxima ejecución
                        _notificacionELBD.ActualizarNotificacionELEmpleado(codEmpleado, tipNEL.CODNOTIFICACIONEL,tipNEL.MINUTOSPROXIMAEJECUCION, null);
                    }
                }
                catch (Exception ex)
                {
                    string msg = Util.ObtenerCadenaMensajeException(ex);
                    msg = string.Format("Código Notificación: {0}. Mensaje: {1}", tipNEL.CODNOTIFICACIONEL, msg);
                    //Actualiza la fecha de próxima ejecución
                    _notificacionELBD.ActualizarNotificacionELEmpleado(codEmpleado, tipNEL.CODNOTIFICACIONEL, tipNEL.MINUTOSPROXIMAEJECUCION, msg);
                }
            }
        }

        private void CrearNotificacionEL(decimal codEmpleado, string detOrigen, string descripcion, string url)
        {
            // The delegate runs on a thread-pool thread and GetResult blocks the caller until the
            // insert ends. Any exception from the insert is rethrown here unwrapped and reaches
            // the catch in ProcesarNotificacionEL.
            Task.Run(async () =>
            {
                // The employee is passed as both recipient and sender, with origin code 1.
                await _notificacionPrc.NotificacionInsertar(
                    codEmpleado,
                    codEmpleado,
                    (decimal)EnumCodNotificacion.NotificacionEL, 1,
                    descripcion,
                    detOrigen,
                    url,
                    null);
            }).GetAwaiter().GetResult();
        }

        #region NovedadBeneficiarioCertificadoDiscapacidad
        private void NovedadBeneficiarioCertificadoDiscapacidad(decimal codEmpleado)
        {
            // A notification is created only when the database check returns true. The relative
            // path below is appended to the UrlBaseHumanoEL setting by NotificacionInsertar.
            bool debeCrearNotificacion = _notificacionELBD.NovedadBeneficiarioCertificadoDiscapacidadVencido(codEmpleado);
            if (debeCrearNotificacion)
            {
                CrearNotificacionEL(codEmpleado, "NOVBENCERDIS",
                    "Ha pasado el tiempo máximo desde la última actualización del certificado de discapacidad de uno de sus beneficiarios",
                    "/GALBEDEX/ProcesoNovedad/Filtro");
            }
        }
        #endregion
    }
}
